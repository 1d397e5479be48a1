/*
 * Edits a single document management record. The base directory component view model holds the
 * form state, and this class supplies the document management repository from the manager's
 * directory feature context. CreateEntity makes a new record and GetEntity fetches an existing one
 * by guid. SaveRecord applies the edits, then adds or updates, saves, and stores the parameters;
 * RemoveRecord deletes the record. Both set IsSaving around the repository work and report the
 * outcome through ViewModelItemChanged.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DocumentManagement
{
    using System;
    using System.Collections.Generic;

	using ElviLor.Abstractions.Managers;
	using ElviLor.Abstractions.Types;
	using ElviLor.Background.Models;
	using ElviLor.Components.DocumentManagement;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Entities.Parameters;
	using ElviLor.Features.Directory;
	using ElviLor.Identity.Entities;
	using ElviLor.Managers.Engine;
	using ElviLor.Parameters;
	using ElviLor.Web.Events;
	using ElviLor.Web.Models;
	using ElviLor.Web.ViewModel.Base.Directory;

	using global::System.Linq;

public class EngineDocumentManagementEditVM : BaseDirectoryComponentVM<EngineDocumentManagementEditVM, IDocumentManagement, IDocumentManagementComponent>
    {
        #region Fields


        #endregion

        #region Constructor

        public EngineDocumentManagementEditVM()
        {
        }

        public EngineDocumentManagementEditVM(string id)
            : base(id)
        {
        }

        public EngineDocumentManagementEditVM(IDocumentManagement entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Base initialisation completes before IsLoaded is set.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            IsLoaded = true;
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Names the new record "New Document Management" and preselects the first component when
        /// the list has entries; a null or empty list leaves ComponentGuid as Create set it.
        /// </summary>
        public override IDocumentManagement CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentManagementRepository.Create();
            entity.Name = ("New Document Management");

            var items = ComponentListVM.GetItems();
            if (items != null && items.Any())
			{
                entity.ComponentGuid = items.FirstOrDefault().Key;
			}

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            // Called after base setup, so the reset covers the values that setup has just applied.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
        }

        public override IDocumentManagement GetEntity(GuidString guid)
        {
            // An empty guid short-circuits to null, and the repository is never asked.
            if (guid == GuidString.Empty) return null;

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentManagementRepository.Find(guid);
        }

        #endregion

        #region Event Handlers



        public override bool RemoveRecord(EngineDocumentManagementEditVM model = null)
        {
            // The finally always restores IsSaving. If Remove or Save throws, the exception
            // escapes and no success event is raised; otherwise the method returns true.
            IsSaving = true;
            PushUpdates();

            try
            {
			    var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentManagementRepository;
			    repository.Remove(Entity);
			    repository.Save();

			    ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Document Management removed successfully." });
            }
            finally
            {
			    IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        public override bool SaveRecord(EngineDocumentManagementEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentManagementRepository;

                // Must run before Add or Update so that Entity carries what base.UpdateEntity
                // writes.
                UpdateEntity();
                if (IsAdd)
			    {
                    // Only new records are checked. A duplicate name returns false with nothing
                    // added or saved, and the finally still clears IsSaving.
                    if (DuplicateExists(repository))
				    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = false, Message = $"DocumentManagement '{Name}' already exists." });
                        return false;
				    }

                    repository.Add(Entity);
			    }
			    else
			    {
                    repository.Update(Entity);
			    }

			    // The record is saved first and its parameters afterwards, using ConvertParameters
			    // for the values.
			    repository.Save();
			    repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

	            ResetTracking(this);

                // Remembers the guid of the entity that has just been saved.
                _guid = Entity.Guid;
			    ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Document Management saved successfully." });
            }
            finally
            {
			    IsSaving = false;
                PushUpdates();
            }

            return true;
        }



        #endregion
    }
}
