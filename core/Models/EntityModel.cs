using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.ViewModel;

namespace ElviLor.Models;

/// <summary>The model of a record that a screen shows: its Guid and the fields that subclasses copy.</summary>
public class EntityModel<TEntity> : Observable where TEntity : IEntity
{
    public GuidString Guid
    {
        get => Get<GuidString>();
        set => Set(value);
    }

    public virtual void ToModel(TEntity entity)
    {
        Guid = entity.Guid;
    }
}
