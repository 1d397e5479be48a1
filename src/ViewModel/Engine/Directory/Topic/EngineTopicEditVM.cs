/*
 * Edit view model for a single topic record. It reaches the topic repository through the directory
 * feature's context each time it is needed rather than holding a reference. CreateEntity builds a
 * new topic with default values and GetEntity loads one by guid. SaveRecord and RemoveRecord write
 * changes back and report the outcome through ViewModelItemChanged. Both raise IsSaving and push
 * it to the view before touching the repository, and clear it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;

using ElviLor.Components.Topic;

namespace ElviLor.Web.ViewModel.Engine.Directory.Topic
{
    public class EngineTopicEditVM : BaseDirectoryComponentVM<EngineTopicEditVM, ITopic, ITopicComponent>
    {
        public EngineTopicEditVM()
        {
        }

        public EngineTopicEditVM(string id) : base(id)
        {
        }

        public EngineTopicEditVM(ITopic entity) : base(entity)
        {
        }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        public override ITopic CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TopicRepository.Create();

            entity.Name = "New Topic";

            // Picks the key of the first entry in ComponentListVM as the default component; a null
            // or empty list leaves ComponentGuid as Create returned it.
            var component = ComponentListVM.GetItems(); if (component != null && component.Any()) { entity.ComponentGuid = component.FirstOrDefault().Key; }

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();
            var entity = Entity;
        }

        public override ITopic GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository.
            if (guid == GuidString.Empty) { return null; }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TopicRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineTopicEditVM model = null)
        {
            // The busy state is pushed before the repository work, and the finally block clears it
            // even when Remove or Save throws.
            IsSaving = true;
            PushUpdates();

            try
            {
                var topicRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TopicRepository;

                topicRepository.Remove(Entity);
                topicRepository.Save();

                ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Topic removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EngineTopicEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var topicRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().TopicRepository;

                // UpdateEntity must run first so the duplicate check and the Add or Update see the
                // current edits.
                UpdateEntity();
                if (IsAdd)
                {
                    // The duplicate check runs only for new records. On a match the method raises
                    // a failure event and returns false before anything is added or saved, and the
                    // finally block still clears IsSaving.
                    if (this.DuplicateExists<ITopic>(topicRepository))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = false, Message = $"Topic '{Name}' already exists." });
                        return false;
                    }
                    topicRepository.Add(Entity);
                }
                else
                {
                    topicRepository.Update(Entity);
                }
                topicRepository.Save();

                // Parameters are stored after Save, so a newly added topic is already persisted
                // when its parameters are written against it.
                topicRepository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                // Change tracking is cleared only after a successful save. _guid then takes the
                // entity's guid, so a record that was just added is addressed by its stored guid
                // from now on.
                ResetTracking(this);

                _guid = Entity.Guid;

                ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Topic saved successfully." });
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
