/*
 * Generic editor for identity records that belong to an owner. Records picks the repository from
 * an identity context, and every load or save opens its own context through it. SaveRecord sets
 * OwnerGuid only on a new record, then lets the subclass copy its fields through UpdateEntity,
 * then adds or updates and saves. It copies the saved Guid back and reports "<RecordName> saved.".
 */
using ElviLor.Data.Identity;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security;

/// <summary>Edits one record of a panel; a new one is saved as belonging to the record in OwnerGuid.</summary>
public abstract class IdentityRecordEditVM<TModel, TRecord> : EditableEntityVM<TModel, TRecord>
    where TModel : IdentityRecordEditVM<TModel, TRecord>
    where TRecord : class, IIdentityOwnedRecord, new()
{
    public event Action OnCancel = () => { };

    [Ignore, JsonIgnore]
    public Func<IIdentityDbContext, IRepository<TRecord>> Records { get; set; }

    public GuidString OwnerGuid
    {
        get => Get<GuidString>();
        set => Set(value);
    }

    /// <summary>What the record is, for the message after a save.</summary>
    protected abstract string RecordName { get; }

    public override bool CancelEntity
    {
        get => base.CancelEntity;
        set
        {
            base.CancelEntity = value;
            OnCancel();
        }
    }

    public override TRecord CreateEntity() => new();

    public override TRecord GetEntity(GuidString guid)
    {
        using var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        return Records(context).Find(guid);
    }

    public override bool SaveRecord(TModel model = null)
    {
        using var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        // Only a new record takes OwnerGuid, so an edit never moves a record to another owner.
        if (IsAdd)
            Entity.OwnerGuid = OwnerGuid;
        // UpdateEntity runs after the owner is set, so a subclass may read or overwrite it.
        UpdateEntity();
        if (IsAdd)
            Records(context).Add(Entity);
        else
            Records(context).Update(Entity);
        context.SaveChanges();
        // The Guid is read back after SaveChanges, so an added record's key is known to the panel.
        Guid = Entity.Guid;
        ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = $"{RecordName} saved." });
        return true;
    }
}
