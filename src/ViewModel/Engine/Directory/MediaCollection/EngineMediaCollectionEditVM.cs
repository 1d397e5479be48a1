/*
 * Edit view model for a media collection record. It keeps the collection's caption and owns an
 * EngineMediaCollectionEditorVM built from the loaded entity. Several boolean properties
 * (DeleteItem, SaveItem, Purge, Refresh, SaveItems) act as commands: setting one stores the value
 * and then calls the matching editor method. SetupVM creates the editor and relays its change
 * notifications through Changed and PushUpdates, so edits made inside the editor reach the view.
 * Saving and removing go through the media collection repository. IsSaving is set and pushed
 * before that work and cleared in finally blocks.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.MediaCollection
{
    using ElviLor.Abstractions.Events;
    using ElviLor.Abstractions.Types;
    using ElviLor.Components.Constants;
    using ElviLor.Components.MediaCollection;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Features.Directory;
    using ElviLor.Logging;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.Events;
    using ElviLor.Web.ViewModel.Base.Directory;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Defines the <see cref="EngineMediaCollectionEditVM" />
    /// </summary>
    public class EngineMediaCollectionEditVM : BaseDirectoryComponentVM<EngineMediaCollectionEditVM, IMediaCollection, IMediaCollectionComponent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EngineMediaCollectionEditVM"/> class.
        /// </summary>
        public EngineMediaCollectionEditVM() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineMediaCollectionEditVM"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        public EngineMediaCollectionEditVM(string id) : base(id)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EngineMediaCollectionEditVM"/> class.
        /// </summary>
        /// <param name="entity">The entity<see cref="IMediaCollection"/></param>
        public EngineMediaCollectionEditVM(IMediaCollection entity) : base(entity)
        { }

        /// <summary>
        /// Gets or sets the Caption
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the Editor
        /// </summary>
        public EngineMediaCollectionEditorVM Editor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DeleteItem
        /// </summary>
        public bool DeleteItem
        {
            // The setter's side effect is the point of this property. The stored value is
            // recorded, then the editor deletes an item. With no editor, which is the case when no
            // entity was loaded, only the value is stored.
            get { return Get<bool>(); }
            set { Set(value); if (Editor != null) { Editor.DeleteItem(); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether SaveItem
        /// </summary>
        public bool SaveItem
        {
            get { return Get<bool>(); }
            // Writes a debug log entry, then asks the editor to save its current item. This
            // happens only when an editor exists.
            set { Set(value); if (Editor != null) { CarbonLogger.LogDebug("Saving Item"); Editor._SaveItem(); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Purge
        /// </summary>
        public bool Purge
        {
            get { return Get<bool>(); }
            // Setting this asks the editor to purge the collection. With no editor, only the value
            // is stored.
            set { Set(value); if (Editor != null) { Editor.PurgeCollection(); } }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Refresh
        /// </summary>
        public bool Refresh
        {
            get { return Get<bool>(); }
            // Setting this makes the editor refresh its collection. With no editor, only the value
            // is stored.
            set { Set(value); if (Editor != null) { Editor.RefreshCollection(); } }
        }

        /// <summary>
        /// The InitVM
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            // FileGuids starts as an empty list, so code reading it after initialization gets a
            // list rather than null.
            FileGuids = new List<GuidString>();
            IsLoaded = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether SaveItems
        /// </summary>
        public bool SaveItems
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // After the editor saves its items, Editor is marked as changed and updates are
                // pushed, so the view redraws the editor's new state.
                Editor.SaveItems();
                Changed(() => Editor);
                PushUpdates();
            }
        }

        /// <summary>
        /// The SaveRecord
        /// </summary>
        /// <param name="model">The model<see cref="EngineMediaCollectionEditVM"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool SaveRecord(EngineMediaCollectionEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var _repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MediaCollectionRepository;

                // UpdateEntity also hands the current entity to the editor before the repository
                // Add or Update.
                UpdateEntity();

                if (IsAdd)
                {
                    // The duplicate check runs only when adding. On a duplicate it returns false,
                    // and the finally block still clears IsSaving.
                    if (DuplicateExists(_repository))
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"Media Collection '{Name}' already exists.",
                        });
                        return false;
                    }

                    _repository.Add(Entity);
                }
                else { _repository.Update(Entity); }

                _repository.Save();

                // Parameters are saved after the entity itself has been saved.
                _repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // _guid takes the saved entity's guid, so a newly added collection is identified
                // by its stored guid from then on.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Media Collection saved successfully.",
                });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        /// <summary>
        /// The CreateEntity
        /// </summary>
        /// <returns>The <see cref="IMediaCollection"/></returns>
        public override IMediaCollection CreateEntity()
        {
            // The repository creates a blank entity here. It is stored only when SaveRecord adds
            // it.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MediaCollectionRepository.Create();
            entity.Name = "New Media Collection";

            // The new record defaults to the first component in ComponentListVM. If that list is
            // null or empty, ComponentGuid keeps the value Create gave it.
            var components = ComponentListVM.GetItems();
            if (components != null && components.Any())
            {
                entity.ComponentGuid = components.FirstOrDefault().Key;
            }

            return entity;
        }

        /// <summary>
        /// Gets or sets the FileGuids
        /// </summary>
        public List<GuidString> FileGuids { get => Get<List<GuidString>>(); set => Set(value); }

        /// <summary>
        /// The SetupVM
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (entity != null)
            {
                Caption = entity.Caption;

                // A new editor is built on each setup with an entity. The handlers below are
                // attached to that new instance.
                Editor = new EngineMediaCollectionEditorVM(entity);

                // Editor notifications mark Editor as changed and push updates, so changes made
                // inside the editor show up in the view.
                Editor.OnChanged += () => {
                    Changed(() => Editor);
                    PushUpdates();
                };

                Editor.PropertyChanged += (sender, e) =>
                {
                    // Only the PushChanges property name triggers the relay. All other editor
                    // property changes are ignored here.
                    if (e.PropertyName == nameof(EngineMediaCollectionEditorVM.PushChanges))
                    {
                        Changed(() => Editor);
                        PushUpdates();
                    }
                };
            }
            else
            {
                Caption = null;
            }

            // This runs whether or not an entity was loaded. An empty component guid falls back to
            // the default media collection component.
            if (ComponentGuid.IsEmpty)
            {
                ComponentGuid = CarbonComponents.DefaultMediaCollectionComponentGuid;
            }

            // Tracking is reset after the default component is applied, so that fallback does not
            // count as a user edit.
            ResetTracking(this);
        }

        /// <summary>
        /// Gets or sets the SelectedListItem
        /// </summary>
        public GuidString SelectedListItem
        {
            get => Get<GuidString>();
            // Non-empty values are forwarded to the editor's selection. An empty value is stored,
            // but the editor keeps its previous selection.
            set { Set(value); if (!value.IsEmpty) { Editor.SelectedGuid = value; } }
        }

        /// <summary>
        /// The UpdateEntity
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;

            if (entity != null)
            {
                entity.Caption = Caption;

                if (Editor != null)
                {
                    // The editor is pointed at the current entity, so its later item operations
                    // use the same object that SaveRecord persists.
                    Editor.MediaCollection = entity;
                }
            }
        }

        /// <summary>
        /// The GetEntity
        /// </summary>
        /// <param name="guid">The guid<see cref="GuidString"/></param>
        /// <returns>The <see cref="IMediaCollection"/></returns>
        public override IMediaCollection GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository. SetupVM then clears
            // Caption and creates no editor.
            if (guid == GuidString.Empty) { return null; }
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MediaCollectionRepository.Find(guid);
        }

        /// <summary>
        /// The RemoveRecord
        /// </summary>
        /// <param name="model">The model<see cref="EngineMediaCollectionEditVM"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool RemoveRecord(EngineMediaCollectionEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MediaCollectionRepository;

                // Remove only marks the entity; the deletion is written by Save on the next line.
                repo.Remove(Entity);
                repo.Save();

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Media Collection removed successfully.",
                });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            // Reached only if no exception escapes, so the result is always true. Failures surface
            // as exceptions instead.
            return true;
        }
    }
}
