/*
 * Runs the proxy section of an application editor, switching between a grid of proxies and an edit
 * form through IsEdit. The constructor builds the grid and edit view models, gives each the parent
 * and the application's guid, and wires the grid's edit, change and delete events and the form's
 * cancel event back to this class. Each of these paths ends in UpdateVM, which raises OnChange so
 * listeners can redraw. Deleting removes the selected proxy from the repository, saves, and
 * reports success to the parent.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Instruction;
using ElviLor.Web.ViewModel.ModelInput;
using System;
using System.Collections.Generic;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationProxyVM : BaseVM
    {
        private EngineApplicationEditVM _parentVM;
        #region Events

        public event Action OnChange = () => { };

        #endregion
        protected GuidString _selectedGuid = GuidString.Empty;

        public EngineApplicationProxyVM(EngineApplicationEditVM parentVM)
        {
            _parentVM = parentVM;
            GridVM = new EngineApplicationProxyGridVM();
            GridVM.ParentVM = parentVM;
            // The parent's SelectedGuid is copied only once here; later changes reach the children
            // through the SelectedGuid setter.
            GridVM.ApplicationGuid = _parentVM.SelectedGuid;
            GridVM.Refresh = true;
            GridVM.OnEdit += () =>
            {
                IsEdit = true;
                // The edit form gets the application and the clicked row's key, so it opens on
                // that proxy.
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
                IApplicationProxyRepository repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationProxyRepository;
                IApplicationProxy entity = repo.Find(GridVM.SelectedKey);
                // If the key no longer finds a record, nothing is removed and no message is sent,
                // but the view is still updated.
                if (entity != null)
                {
                    repo.Remove(entity);
                    // Save follows Remove so the deletion is stored before the parent is told it
                    // succeeded.
                    repo.Save();

                    _parentVM.ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = "Proxy deleted." });

                }
                UpdateVM();
            };

            EditVM = new EngineApplicationProxyEditVM();
            EditVM.ParentVM = parentVM;
            EditVM.ApplicationGuid = _parentVM.SelectedGuid;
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
        public bool AddButton
        {
            get => Get<bool>();
            set
            {
                Set(value);
                IsEdit = true;
                EditVM.ApplicationGuid = GridVM.ApplicationGuid;
                // Clearing AddEntity starts an empty form; the bool value itself only triggers the
                // switch into edit mode.
                EditVM.AddEntity = string.Empty;
                UpdateVM();
            }
        }
        public GuidString SelectedGuid
        {
            get { return _selectedGuid; }
            set
            {
                _selectedGuid = value;
                // The new guid goes to both the grid and the edit form, and the grid is flagged
                // for refresh, so both children work on the same application.
                GridVM.ApplicationGuid = value;
                GridVM.Refresh = true;
                EditVM.ApplicationGuid = value;
                Changed(() => SelectedGuid);
                UpdateVM();
            }
        }




        public EngineApplicationProxyGridVM GridVM
        {
            get => Get<EngineApplicationProxyGridVM>();
            set => Set(value);
        }
        public EngineApplicationProxyEditVM EditVM
        {
            get => Get<EngineApplicationProxyEditVM>();
            set => Set(value);
        }
        public bool IsEdit
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
