using ElviLor.Data.Directory;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

/// <summary>
/// The editor in a panel of an application's parts (host bindings, proxy routes, rewrite rules, IP
/// filters): it edits one part of the application in ApplicationGuid.
/// </summary>
public abstract class EngineApplicationPartEditVM<TModel, TEntity> : EditableEntityVM<TModel, TEntity>
    where TModel : BaseVM
    where TEntity : class, IEntity
{
    [Ignore, JsonIgnore]
    public EngineApplicationEditVM ParentVM { get; set; }

    public event Action OnCancel = () => { };

    public GuidString ApplicationGuid
    {
        get => Get<GuidString>();
        set => Set(value);
    }

    public override bool CancelEntity
    {
        get => base.CancelEntity;
        set
        {
            base.CancelEntity = value;
            OnCancel();
        }
    }

    /// <summary>What the part is called in messages.</summary>
    protected abstract string PartName { get; }

    protected abstract IRepository<TEntity> Repository(IDirectoryDbContext context);

    /// <summary>Copies the form onto the part.</summary>
    protected abstract void Write(TEntity entity);

    public override TEntity CreateEntity() => Repository(CurrentContext).Create();

    public override TEntity GetEntity(GuidString guid) => guid.IsEmpty ? null : Repository(CurrentContext).Find(guid);

    public override bool SaveRecord(TModel model = null)
    {
        using var context = CurrentContext;
        var repository = Repository(context);
        Write(Entity);
        if (IsAdd)
            repository.Add(Entity);
        else
            repository.Update(Entity);
        repository.Save();
        Guid = Entity.Guid;
        ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = $"{PartName} saved." });
        return true;
    }
}
