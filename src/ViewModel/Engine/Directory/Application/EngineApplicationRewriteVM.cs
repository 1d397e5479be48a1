/*
 * Coordinates a rewrite grid and a rewrite editor for the application selected in a parent edit
 * view model. The constructor builds both children, copies the parent's SelectedGuid into them and
 * wires their events. A grid edit switches to edit mode with the chosen key. A grid delete removes
 * the record from the repository and reports the result through the parent's ViewModelItemChanged.
 * An editor cancel returns to the grid. Each path ends in UpdateVM, which raises OnChange so
 * listeners can update; IsEdit tracks whether the editor or the grid is active.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine.Directory.Application;
using System;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    public class EngineApplicationRewriteVM: BaseVM
    {
        private EngineApplicationEditVM _parentVM;

        #region Actions
        public event Action OnChange = () => { };
        protected GuidString _selectedGuid = GuidString.Empty;

        public EngineApplicationRewriteVM(EngineApplicationEditVM parentVM) : base()
        {
            _parentVM = parentVM;

            this.GridVM = new EngineApplicationRewriteGridVM();
            this.GridVM.ParentVM = parentVM;
            this.GridVM.ApplicationGuid = _parentVM.SelectedGuid;
            this.GridVM.Refresh = true;

            // These handlers refer to EditVM, which is created further down; this works only
            // because the handlers run after construction.
            this.GridVM.OnEdit += () =>
            {
                this.IsEdit = true;
                this.EditVM.ApplicationGuid = this.GridVM.ApplicationGuid;
                // The application key is copied before the row key, so the editor gets both scope
                // and selection.
                this.EditVM.SelectedGuid = this.GridVM.SelectedKey;
                UpdateVM();
            };

            this.GridVM.OnChanged += () =>
            {
                UpdateVM();
            };

            this.GridVM.OnDelete += () =>
            {
                var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ApplicationRewriteRepository;
                var item = repo.Find(this.GridVM.SelectedKey);
                // If the key is not found, nothing is removed and no message is sent, but UpdateVM
                // still runs.
                if (item != null)
                {
                    repo.Remove(item);
                    // The removal is not persisted until Save is called.
                    repo.Save();
                    _parentVM.ViewModelItemChanged.Invoke(this, new Events.VMItemChangedEventArgs() { Success = true, Message = "Rewrite deleted." });
                }
                UpdateVM();
            };

            this.EditVM = new EngineApplicationRewriteEditVM();
            this.EditVM.ParentVM = parentVM;
            this.EditVM.ApplicationGuid = _parentVM.SelectedGuid;

            this.EditVM.OnCancel += () =>
            {
                this.IsEdit = false;
                UpdateVM();
            };

            // Starts in grid mode.
            this.IsEdit = false;

            this.IsLoaded = true;
        }
        #endregion

        public void UpdateVM()
        {
            this.OnChange?.Invoke();
        }

        #region Models
        public bool AddButton
        {
            get { return Get<bool>(); }
            // The stored bool matters little; setting it opens the editor with an empty AddEntity,
            // which starts a new rewrite.
            set { Set(value);
                this.IsEdit = true;
                this.EditVM.ApplicationGuid = this.GridVM.ApplicationGuid;
                this.EditVM.AddEntity = String.Empty;
                UpdateVM();
            }
        }
        /// <summary>
        /// Changing the application pushes the new key to both grid and editor and flags the grid
        /// to reload, so neither child keeps showing rows from the previous application.
        /// </summary>
        public GuidString SelectedGuid { get { return _selectedGuid; } set { _selectedGuid = value; this.GridVM.ApplicationGuid = value; this.GridVM.Refresh = true; this.EditVM.ApplicationGuid = value;  Changed(() => this.SelectedGuid); UpdateVM(); } }
        public EngineApplicationRewriteGridVM GridVM { get { return Get<EngineApplicationRewriteGridVM>(); } set { Set(value); } }

        public EngineApplicationRewriteEditVM EditVM { get { return Get<EngineApplicationRewriteEditVM>(); } set { Set(value); } }

        public bool IsEdit { get { return Get<bool>(); } set { Set(value); } }
        #endregion
    }
}
