/*
 * Pairs a binding grid with an edit form for one application, and IsEdit chooses which one is
 * shown. The constructor wires the grid's events: edit opens the form on the selected binding, and
 * delete removes it from the repository, saves, and reports the result to the parent. Each state
 * change ends in UpdateVM, which raises OnChange so the view redraws. The grid and form first take
 * the parent's SelectedGuid; later application changes come through SelectedGuid, which passes the
 * new key to both.
 */
using System;
using System.Linq.Expressions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

public class EngineApplicationBindingVM : BaseVM
{
    private EngineApplicationEditVM _parentVM;

    protected GuidString _selectedGuid = GuidString.Empty;

    public event Action OnChange = () => { };
        
    public EngineApplicationBindingVM(EngineApplicationEditVM parentVM)
    {
        _parentVM = parentVM;
            
        GridVM = new EngineApplicationBindingGridVM();
        GridVM.ParentVM = parentVM;
        GridVM.ApplicationGuid = _parentVM.SelectedGuid;
        GridVM.Refresh = true;
        // EditVM is only assigned further down, but this handler runs only when the grid raises
        // OnEdit, after construction.
        GridVM.OnEdit += () =>
        {
            IsEdit = true;
            EditVM.ApplicationGuid = GridVM.ApplicationGuid;
            EditVM.SelectedGuid = GridVM.SelectedKey;
            UpdateVM();
        };
        GridVM.OnChanged += () =>
        {
            UpdateVM();
        };
        GridVM.OnDelete += () =>
        {
            var source = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>().GetContext()
                .ApplicationHostBindingRepository;
            // If the binding is no longer found, nothing is removed and no message is sent, but
            // the view is still updated.
            var entity = source.Find(GridVM.SelectedKey);
            if (entity != null)
            {
                source.Remove(entity);
                source.Save();
                
                // The parent is told of the deletion only after Save has run.
                _parentVM.ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Binding deleted."
                });
            }
                
            UpdateVM();
        };
            
        EditVM = new EngineApplicationBindingEditVM();
        EditVM.ParentVM = parentVM;
        EditVM.ApplicationGuid = _parentVM.SelectedGuid;
        // Cancelling the form returns to grid mode.
        EditVM.OnCancel += () =>
        {
            IsEdit = false;
            UpdateVM();
        };

        // Starts in grid mode.
        IsEdit = false;
            
        IsLoaded = true;
    }
        
    public void UpdateVM()
    {
        OnChange?.Invoke();
    }
        
    public bool AddButton
    {
        get => Get<bool>();
        set
        {
            Set(value);

            // Adding clears AddEntity and switches to the form for the grid's current application,
            // leaving SelectedGuid unchanged.
            IsEdit = true;
            EditVM.ApplicationGuid = GridVM.ApplicationGuid;
            EditVM.AddEntity = string.Empty;
                
            UpdateVM();
        }
    }

    public GuidString SelectedGuid
    {
        get => _selectedGuid;
        set
        {
            _selectedGuid = value;
            // The grid and form must share the application key, and Refresh makes the grid query
            // the new application's bindings.
            GridVM.ApplicationGuid = value;
            GridVM.Refresh = true;
            EditVM.ApplicationGuid = value;
                
            Changed(() => SelectedGuid);
                
            UpdateVM();
        }
    }

    public EngineApplicationBindingGridVM GridVM
    {
        get => Get<EngineApplicationBindingGridVM>();
        set => Set(value);
    }
        
    public EngineApplicationBindingEditVM EditVM
    {
        get => Get<EngineApplicationBindingEditVM>();
        set => Set(value);
    }
        
    public bool IsEdit
    {
        get => Get<bool>();
        set => Set(value);
    }
}
