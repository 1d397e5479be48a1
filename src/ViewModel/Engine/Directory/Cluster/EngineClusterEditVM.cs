/*
 * Edit view model for one cluster record, reading and writing ICluster entities through the
 * cluster repository of the directory feature context. CreateEntity gives a new cluster a default
 * name and the key of the first component offered by ComponentListVM. SaveRecord copies the form
 * into the entity and refuses a duplicate when adding. It then saves the entity and its
 * parameters, resets change tracking and takes over the entity's guid. SaveRecord and RemoveRecord
 * both raise IsSaving and push updates before touching the repository, and clear it in a finally
 * block, so the flag drops even when a call throws.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Cluster
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ElviLor.Abstractions;
    using ElviLor.Abstractions.Managers;
    using ElviLor.Abstractions.Types;
    using ElviLor.Components.Cluster;
    using ElviLor.Data.Directory.Entities;
    using ElviLor.Features.Directory;
    using ElviLor.Managers.Engine;
    using ElviLor.Web.ViewModel.Base.Directory;

    public class EngineClusterEditVM : BaseDirectoryComponentVM<EngineClusterEditVM, ICluster, IClusterComponent>
    {
        public EngineClusterEditVM() : base() { }
        public EngineClusterEditVM(string id) : base(id) { }
        public EngineClusterEditVM(ICluster entity) : base(entity) { }

        public override void InitVM()
        {
            base.InitVM();

            IsLoaded = true;
        }

        public override ICluster CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository.Create();
            entity.Name = "New Cluster";

            var components = ComponentListVM.GetItems();

            // With no components listed, ComponentGuid stays as Create returned it; otherwise the
            // first item's key becomes the default.
            if (components != null && components.Any())
            {
                entity.ComponentGuid = components.FirstOrDefault().Key;
            }
            
            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            // The value is discarded; only what the Entity getter does on access matters here, and
            // it runs before tracking is reset.
            var _ = Entity;

            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var _ = Entity;
        }

        public override ICluster GetEntity(GuidString guid)
        {
            // An empty guid yields null without querying the repository.
            return guid == GuidString.Empty ? null : BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineClusterEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var clusterRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository;
                clusterRepository.Remove(Entity);
                clusterRepository.Save();

                // Success is reported only after Save returns; an exception skips this event and
                // reaches the caller once finally has cleared IsSaving.
                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Cluster removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EngineClusterEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var clusterRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClusterRepository;

                UpdateEntity();

                if (IsAdd)
                {
                    // On a duplicate the method returns false before Add, so nothing is stored;
                    // the finally block still clears IsSaving.
                    if (DuplicateExists<ICluster>(clusterRepository))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs 
                        { 
                            Success = false, 
                            Message = "Cluster '" + Name + "' already exists."
                        });
                        return false;
                    }

                    clusterRepository.Add(Entity);
                }
                else
                {
                    clusterRepository.Update(Entity);
                }

                clusterRepository.Save();
                // Parameters are written only after the entity itself has been saved, using
                // ParameterDefinitions and the values from ConvertParameters.
                clusterRepository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                // Keeps the view model's guid in step with the stored entity, so a newly added
                // cluster is addressed by its own guid afterwards.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs { Success = true, Message = "Cluster saved successfully." });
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
