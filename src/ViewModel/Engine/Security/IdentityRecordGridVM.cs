/*
 * Paged grid of the identity records whose OwnerGuid matches this grid's OwnerGuid. Records picks
 * their repository. GetItems counts all matching rows and then returns one page. EditButton and
 * DeleteButton select a row by its Guid and raise OnEdit or OnDelete, so the owning panel can open
 * an editor or remove the record.
 */
using ElviLor.Data.Identity;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Security;

/// <summary>Grid of the records of a panel that belong to the record in OwnerGuid, keyed by their Guid.</summary>
public abstract class IdentityRecordGridVM<TRecord> : BaseGridVM<GuidString, TRecord>
    where TRecord : class, IIdentityOwnedRecord
{
    public event Action OnEdit = () => { };

    public event Action OnDelete = () => { };

    protected IdentityRecordGridVM()
    {
        // The grid starts paged and already counted as loaded, so it needs no separate load step
        // before GetItems.
        IsPaged = true;
        IsLoaded = true;
    }

    [Ignore, JsonIgnore]
    public Func<IIdentityDbContext, IRepository<TRecord>> Records { get; set; }

    public GuidString OwnerGuid { get; set; }

    public override TRecord GetItem(GuidString key)
    {
        using var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        return Records(context).Find(key);
    }

    public override IEnumerable<TRecord> GetItems()
    {
        using var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        // The rows are read into memory before paging, so Count is the total for the owner, not
        // the size of the page. For example, 12 matching rows give Count 12 even when a page shows
        // fewer.
        var rows = Records(context).Where(x => x.OwnerGuid == OwnerGuid).ToList();
        Count = rows.Count;
        return IsPaged ? Paginate(rows).ToList() : rows;
    }

    public GuidString EditButton
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // SelectedKey is set before OnEdit is raised, so a handler reads the row that was
            // clicked.
            SelectedKey = value;
            OnEdit();
        }
    }

    public GuidString DeleteButton
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // As with EditButton, the key is chosen first and OnDelete is raised second.
            SelectedKey = value;
            OnDelete();
        }
    }
}
