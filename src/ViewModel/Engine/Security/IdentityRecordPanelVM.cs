using ElviLor.Data.Identity;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security;

/// <summary>
/// A panel of an identity editor in the form of the scope panel: the grid of the records that
/// belong to the record in SelectedGuid, and an editor for one of them. AddButton opens the editor
/// on a new record, a row's edit button on that record, and its delete button deletes it.
/// </summary>
public abstract class IdentityRecordPanelVM<TGrid, TEdit, TRecord> : BaseVM
    where TGrid : IdentityRecordGridVM<TRecord>, new()
    where TEdit : IdentityRecordEditVM<TEdit, TRecord>, new()
    where TRecord : class, IIdentityOwnedRecord, new()
{
    public event Action OnChange = () => { };

    /// <summary>Raised when a record of the panel has been saved or deleted.</summary>
    public event Action OnStored = () => { };

    protected IdentityRecordPanelVM()
    {
        GridVM = new TGrid { Records = Records };
        GridVM.OnEdit += () =>
        {
            IsEdit = true;
            EditVM.SelectedGuid = GridVM.SelectedKey;
            OnChange();
        };
        GridVM.OnDelete += () =>
        {
            using (var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext())
            {
                Records(context).Remove(GridVM.SelectedKey);
                context.SaveChanges();
            }
            Saved();
        };
        EditVM = new TEdit { Records = Records };
        EditVM.OnCancel += () =>
        {
            IsEdit = false;
            OnChange();
        };
        EditVM.OnAddSuccess += Saved;
        EditVM.OnSaveSuccess += Saved;
        IsLoaded = true;
    }

    /// <summary>The repository of the panel's records in the unit of work.</summary>
    protected abstract IRepository<TRecord> Records(IIdentityDbContext context);

    /// <summary>Closes the editor and reloads the grid.</summary>
    private void Saved()
    {
        IsEdit = false;
        GridVM.Refresh = true;
        OnStored();
        OnChange();
    }

    public bool AddButton
    {
        get => Get<bool>();
        set
        {
            Set(value);
            IsEdit = true;
            EditVM.OwnerGuid = SelectedGuid;
            EditVM.AddEntity = string.Empty;
            OnChange();
        }
    }

    public GuidString SelectedGuid
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            GridVM.OwnerGuid = value;
            GridVM.Refresh = true;
            EditVM.OwnerGuid = value;
            OnChange();
        }
    }

    public TGrid GridVM
    {
        get => Get<TGrid>();
        set => Set(value);
    }

    public TEdit EditVM
    {
        get => Get<TEdit>();
        set => Set(value);
    }

    public bool IsEdit
    {
        get => Get<bool>();
        set => Set(value);
    }
}
