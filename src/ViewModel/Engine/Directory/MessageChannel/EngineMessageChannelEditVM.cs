/*
 * Backs the edit screen for one message channel entity: it creates, loads, saves and removes the
 * channel through the directory context's message channel repository. It also owns an
 * EngineMessageChannelEditorVM that handles the channel's messages. SetupVM builds that editor
 * from the current entity and relays its PushChanges notifications, so the editor must exist
 * before SaveRecord hands it the saved entity. Save and remove both raise IsSaving around the
 * work, push updates before and after, and report the outcome through ViewModelItemChanged.
 * Creation picks a default name and component, and setup falls back to the default message channel
 * component when none is set.
 */
using System.Collections.Generic;
using System.Linq;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Components.MessageChannel;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.MessageChannel
{
    public class EngineMessageChannelEditVM : BaseDirectoryComponentVM<EngineMessageChannelEditVM, IMessageChannel, IMessageChannelComponent>
    {
        #region Properties

        public EngineMessageChannelEditVM() { }

        /// <param name="id">Id.</param>
        public EngineMessageChannelEditVM(string id) : base(id) { }

        public EngineMessageChannelEditVM(IMessageChannel entity) : base(entity) { }

        /// <summary>
        /// Initialize view model
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            // The view model is marked loaded right after the base setup, with no data fetch of
            // its own here.
            IsLoaded = true;
        }

        /// <summary>
        /// Message editor for the current channel; it stays null until SetupVM runs with a non-null
        /// Entity.
        /// </summary>
        public EngineMessageChannelEditorVM Editor
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create a new Entity.
        /// </summary>
        public override IMessageChannel CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository.Create();
            
            entity.Name = "New Message Channel";


            // The first available component becomes the default. With a null or empty list, the
            // new entity keeps whatever component the repository's Create gave it.
            var availableComponents = ComponentListVM.GetItems();
            if (availableComponents != null && availableComponents.Any())
            {
                entity.ComponentGuid = availableComponents.FirstOrDefault().Key;
            }

            return entity;
        }

        /// <summary>
        /// Setup member data
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (entity != null)
            {
                Editor = new EngineMessageChannelEditorVM(entity);


                Editor.MessageChannel = entity;


                // Relays editor refreshes: when the editor reports PushChanges, this view model
                // re-announces Editor and pushes updates so the bound view redraws the message
                // list.
                Editor.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(EngineMessageChannelEditorVM.PushChanges))
                    {
                        Changed(() => Editor);
                        PushUpdates();
                    }
                };
            }

            // A channel without a component gets the built-in default message channel component.
            if (ComponentGuid.IsEmpty)
            {
                ComponentGuid = ElviLor.Components.Constants.CarbonComponents.DefaultMessageChannelComponentGuid;
            }

            // Runs last so the tracked state includes the editor and any default component set
            // above.
            ResetTracking(this);
        }

        /// <summary>
        /// Update database entity with member data.  All data is initilized in the UpdateEntity method before
        /// it's passed to UpdateEntity. Use this method to set the member data. Entity is available to use.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }

        /// <summary>
        /// Get the Entity.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override IMessageChannel GetEntity(GuidString guid)
        {
            // An empty guid short-circuits to null without touching the repository.
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository.Find(guid);
        }

        /// <summary>
        /// Remove entity from the database.
        /// </summary>
        /// <returns>The record.</returns>
        /// <param name="model">Model.</param>
        public override bool RemoveRecord(EngineMessageChannelEditVM model = null)
        {
            // Set Busy
            IsSaving = true;

            // Push Update
            PushUpdates();


            // Process
            try
            {
                var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository;

                // The entity is removed and saved in one step. An exception skips the success
                // callback and, with no catch, leaves the method after the finally block.
                repo.Remove(Entity);
                repo.Save();

                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Message Channel removed successfully."
                });
            }
            finally
            {
                // Set Busy
                IsSaving = false;

                // Push Update
                PushUpdates();
            }

            // Reached only when no exception was thrown.
            return true;
        }

        /// <summary>
        /// Copies member data into Entity, checks for a duplicate only when adding, persists, then
        /// saves parameters and refreshes tracking. IsSaving is cleared in the finally block on
        /// every exit, including the duplicate early return.
        /// </summary>
        public override bool SaveRecord(EngineMessageChannelEditVM model = null)
        {
            // Set Busy
            IsSaving = true;

            // Push Update
            PushUpdates();


            // Process
            try
            {
                var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().MessageChannelRepository;

                UpdateEntity();

                if (IsAdd)
                {
                    // On a duplicate, the callback reports failure and false is returned before
                    // anything is written.
                    if (DuplicateExists(repo))
                    {
                        // Trigger Callback
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = $"Message Channel '{Name}' already exists."
                        });

                        return false;
                    }

                    repo.Add(Entity);
                }
                else
                {
                    repo.Update(Entity);
                }

                // The entity is saved first; its parameters are written afterwards from
                // ParameterDefinitions and ConvertParameters.
                repo.Save();

                // Save Parameters
                repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // Keeps the view model's stored guid in step with the saved entity.
                _guid = Entity.Guid;

                // Hands the saved entity to the editor so message queries and new messages use its
                // Guid. This needs Editor to have been created in SetupVM.
                Editor.MessageChannel = Entity;

                // Trigger Callback
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Message Channel saved successfully."
                });
            }
            finally
            {
                // Set Busy
                IsSaving = false;

                // Push Update
                PushUpdates();
            }
            return true;
        }
        #endregion
    }
}
