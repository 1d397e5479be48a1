/*
 * Coordinates the IP filter section of an application editor by building a filter grid and an edit
 * form. Both are bound to the parent's selected application, and IsEdit switches between them.
 * Edit and add requests open the form, cancelling returns to the grid, and a grid delete removes
 * the record through the filter repository and reports back to the parent. Each of these paths
 * ends in UpdateVM, which raises OnChange so the view can redraw.
 */
using System;
using ElviLor.Abstractions.Database;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Common.Middleware;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Directory.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Grid;
using Microsoft.AspNetCore.Components;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationFiltersVM : BaseVM
    {
        EngineApplicationEditVM _parentVM;


        public event Action OnChange = () => { };

        protected GuidString _selectedGuid = GuidString.Empty;
        
        public EngineApplicationFiltersVM(EngineApplicationEditVM parentVM)
        {
            _parentVM = parentVM;

            // GRID

            GridVM = new EngineApplicationFiltersGridVM();
            GridVM.ParentVM = parentVM;
            // The application key is copied from the parent when this is constructed; later
            // changes reach the grid and the form only through SelectedGuid.
            GridVM.ApplicationGuid = _parentVM.SelectedGuid;
            GridVM.Refresh = true;
            GridVM.OnEdit += () =>
            {
                IsEdit = true;
                // The form receives the application and the record key from the grid, whose
                // SelectedKey the edit button set just before raising this event.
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
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationIPFilterRepository;

                     
                // If the key finds no record, nothing is removed and no message goes to the
                // parent, but the view is still refreshed.
                var appFilter = repo.Find(GridVM.SelectedKey);

                if (appFilter != null)
                {
                    repo.Remove(appFilter);
                    // Save follows Remove so the deletion is persisted before the parent is told
                    // it succeeded.
                    repo.Save();
    
                    _parentVM.ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = "Filter deleted."
                    });
                }


                UpdateVM();
            };

            // EDIT

            EditVM = new EngineApplicationFiltersEditVM();
            EditVM.ParentVM = parentVM;
            EditVM.ApplicationGuid = _parentVM.SelectedGuid;
            // Cancelling only leaves edit mode; the grid keeps its current state.
            EditVM.OnCancel += () =>
            {
                IsEdit = false;

                UpdateVM();
            };

            IsEdit = false;
            IsLoaded = true;
        }

        public void UpdateVM()
        {
            OnChange?.Invoke();
        }



        /// <summary>
        /// Setting this opens the form for a new filter: AddEntity is cleared and the form is tied
        /// to the grid's current application.
        /// </summary>
        public bool AddButton
        {
            get => Get<bool>();
            set
            {
                Set(value);

                IsEdit = true;

                EditVM.ApplicationGuid = GridVM.ApplicationGuid;
                EditVM.AddEntity = string.Empty;

                UpdateVM();
            }
        }

        /// <summary>
        /// Passes a new application to the grid, which is marked for reload, and to the form, so
        /// both work on the same application.
        /// </summary>
        public GuidString SelectedGuid
        {
            get => _selectedGuid;
            set
            {
                _selectedGuid = value;

                GridVM.ApplicationGuid = value;
                GridVM.Refresh = true;

                EditVM.ApplicationGuid = value;

                Changed(() => SelectedGuid);

                UpdateVM();
            }
        }

        public EngineApplicationFiltersGridVM GridVM
        {
            get => Get<EngineApplicationFiltersGridVM>();
            set => Set(value);
        }

        public EngineApplicationFiltersEditVM EditVM
        {
            get => Get<EngineApplicationFiltersEditVM>();
            set => Set(value);
        }

        /// <summary>
        /// True while the edit form is shown instead of the grid.
        /// </summary>
        public bool IsEdit
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
