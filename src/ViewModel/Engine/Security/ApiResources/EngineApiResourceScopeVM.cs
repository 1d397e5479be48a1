/*
 * Coordinates the scope grid and scope editor inside an API resource editor, switching between
 * them with IsEdit. The constructor wires the grid's events: edit opens the editor on the selected
 * key, and delete removes that scope from the repository and saves. Grid reads and editor actions
 * call UpdateVM, which raises OnChange. After a delete, add or save, Stored rereads the parent's
 * entity. Setting SelectedGuid points both grid and editor at another resource and marks the grid
 * for refresh.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Core;
using ElviLor.Identity.Feature;
using ElviLor.Web.Events;
using ElviLor.Web.Util;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine.Util;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources;

public class EngineApiResourceScopeVM : BaseVM
{
    private EngineApiResourceEditVM _parentVM = null;
    
    public event Action OnChange = () =>
    {
    };

    protected GuidString _selectedGuid = GuidString.Empty;

    public EngineApiResourceScopeVM(EngineApiResourceEditVM parentVM)
    {
        _parentVM = parentVM;
        GridVM = new EngineApiResourceScopeGridVM();
        GridVM.ParentVM = parentVM;
        // Grid and editor start on the parent's selected resource; SelectedGuid keeps them in step
        // later.
        GridVM.ApiResourceGuid = _parentVM.SelectedGuid;
        GridVM.Refresh = true;
        GridVM.OnEdit += () =>
        {
            IsEdit = true;
            EditVM.ApiResourceGuid = GridVM.ApiResourceGuid;
            EditVM.SelectedGuid = GridVM.SelectedKey;
            UpdateVM();
        };
        GridVM.OnChanged += () =>
        {
            UpdateVM();
        };
        GridVM.OnDelete += () =>
        {
            var ctx = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ApiScopeRepository;
            var guid = GridVM.SelectedKey;
            // If the key no longer matches a scope, nothing is removed or reported, but the view
            // still updates.
            var scope = ctx.Find(guid);
            if (scope != null)
            {
                ctx.Remove(scope);
                ctx.Save();
                Stored();
                // The parent is notified only after a scope was actually removed and saved.
                _parentVM.ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() {Success = true, Message = "Scope deleted."});
            }
            
            UpdateVM();
        };

        EditVM = new EngineApiResourceScopeEditVM();
        EditVM.ParentVM = parentVM;
        EditVM.ApiResourceGuid = _parentVM.SelectedGuid;
        EditVM.OnCancel += () =>
        {
            IsEdit = false;
            UpdateVM();
        };
        EditVM.OnAddSuccess += Stored;
        EditVM.OnSaveSuccess += Stored;
        IsEdit = false;
        IsLoaded = true;

    }

    public bool AddButton
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // Whatever value is written, the setter opens the editor for a new scope of the grid's
            // resource.
            IsEdit = true;
            EditVM.ApiResourceGuid = GridVM.ApiResourceGuid;
            EditVM.AddEntity = String.Empty;
            UpdateVM();
        }
    }

    /// <summary>
    /// The editor's copy of the resource holds its scopes as they were read. It is read again, so
    /// saving the resource does not write back scopes changed or deleted here since.
    /// </summary>
    private void Stored() => _parentVM.Entity = _parentVM.GetEntity(SelectedGuid) ?? _parentVM.Entity;

    public void UpdateVM()
    {
        OnChange?.Invoke();
    }

    public GuidString SelectedGuid
    {
        get => _selectedGuid;
        set
        {
            _selectedGuid = value;
            GridVM.ApiResourceGuid = value;
            GridVM.Refresh = true;
            EditVM.ApiResourceGuid = value;
            Changed(() => SelectedGuid);
            UpdateVM();
        }
    }

    public EngineApiResourceScopeGridVM GridVM
    {
        get => Get<EngineApiResourceScopeGridVM>();
        set => Set(value);
    }

    public EngineApiResourceScopeEditVM EditVM
    {
        get => Get<EngineApiResourceScopeEditVM>();
        set => Set(value);
    }

    public bool IsEdit
    {
        get => Get<bool>();
        set => Set(value);
    }
}
