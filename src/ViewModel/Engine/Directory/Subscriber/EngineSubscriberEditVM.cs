/*
 * Edits a single subscriber held in the directory feature's subscriber repository. The entity
 * comes from GetEntity by Guid, or for a new record from CreateEntity, which sets a default name
 * and the first component offered by ComponentListVM. SaveRecord and RemoveRecord both set
 * IsSaving and push updates around the repository work, then report the outcome through
 * ViewModelItemChanged. Their finally blocks clear IsSaving and push updates again even if the
 * repository throws. Saving writes the entity before its parameters and then resets tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Subscriber
{
    public class EngineSubscriberEditVM : BaseDirectoryComponentVM<EngineSubscriberEditVM, ISubscriber, ElviLor.Components.Subscriber.ISubscriberComponent>
    {
        public EngineSubscriberEditVM() : base() { }
        public EngineSubscriberEditVM(string id) : base(id) { }

        public EngineSubscriberEditVM(ISubscriber entity) : base(entity) { }

        public override void InitVM()
        {
            base.InitVM();
            IsLoaded = true;
        }
        public override ISubscriber CreateEntity()
        {
            var subscriber = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>()
                            .GetContext().SubscriberRepository.Create();
            subscriber.Name = "New Subscriber";

            // The new subscriber defaults to the first component in the list. With no components,
            // ComponentGuid keeps whatever value Create gave it.
            var items = ComponentListVM.GetItems();
            if (items != null && items.Any())
            {
                subscriber.ComponentGuid = items.FirstOrDefault().Key;
            }
            return subscriber;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var subscriber = this.Entity;
            // Tracking is reset after setup, so the state loaded here becomes the baseline.
            ResetTracking(this);
        }
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var subscriber = Entity;
        }
        public override ISubscriber GetEntity(GuidString guid)
        {
            // An empty Guid returns null without querying the repository.
            if (guid == GuidString.Empty) return null;

            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>()
                            .GetContext().SubscriberRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineSubscriberEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>()
                      .GetContext().SubscriberRepository;
                // Remove is followed by Save to persist the deletion. The method returns true
                // whenever no exception escapes.
                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = $"Subscriber removed successfully." });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        public override bool SaveRecord(EngineSubscriberEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>()
                       .GetContext().SubscriberRepository;
                // UpdateEntity runs first, so Entity holds the edited values before it is added or
                // updated.
                UpdateEntity();

                if (IsAdd)
                {
                    // Only new records are checked for duplicates. On a duplicate the method
                    // returns false before Save, and the finally block still clears IsSaving.
                    if (DuplicateExists(repository))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = false, Message = $"Subscriber '{Name}' already exists." });
                        return false;
                    }
                    else
                    {
                        repository.Add(Entity);
                    }
                }
                else
                {
                    repository.Update(Entity);
                }
                repository.Save();

                // Parameters are saved only after the entity's own Save, using the parameter
                // definitions and the values produced by ConvertParameters.
                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);
                // _guid is taken from the saved entity, so after an add the view model refers to
                // the stored record.
                _guid = Entity.Guid;
                ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = $"Subscriber saved successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }
    }
}
