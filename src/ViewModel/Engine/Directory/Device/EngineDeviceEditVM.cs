/*
 * Edits a single device record: the base directory component view model holds the form state, and
 * this class supplies the device repository, reached through the manager's directory feature
 * context. A new record comes from CreateEntity and an existing one from GetEntity by guid.
 * SaveRecord runs UpdateEntity, then adds or updates, saves, and stores the parameters;
 * RemoveRecord deletes the record. Both raise IsSaving and push it out before touching the
 * repository, and both report success through ViewModelItemChanged. The run-state properties are
 * kept in the base name-keyed store like the other fields.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Device
{
    using System;
    using System.Collections.Generic;

	using ElviLor.Abstractions.Managers;
	using ElviLor.Abstractions.Types;
	using ElviLor.Background.Models;
	using ElviLor.Components.Device;
	using ElviLor.Components.Devices;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Entities.Parameters;
	using ElviLor.Features.Directory;
	using ElviLor.Identity.Entities;
	using ElviLor.Identity.Extensions;
	using ElviLor.Managers.Engine;
	using ElviLor.Parameters;
	using ElviLor.Web.Events;
	using ElviLor.Web.Models;
	using ElviLor.Web.ViewModel.Base.Directory;

	using global::System.Linq;

public class EngineDeviceEditVM : BaseDirectoryComponentVM<EngineDeviceEditVM, IDevice, IDeviceComponent>
    {
        #region Fields

		/// <summary>
		/// Each run-state value is read and written in the base store under its own property name,
		/// so renaming a property also changes the key it uses.
		/// </summary>
		public decimal Duration
		{
		    get => Get<decimal>( nameof( Duration ) );
		    set => Set( value, nameof( Duration ) );
		}

		public bool IsStartedFlag
		{
		    get => Get<bool>( nameof( IsStartedFlag ) );
		    set => Set( value, nameof( IsStartedFlag ) );
		}

		public DateTime? StartedDate
		{
		    // Stored (UTC) times are shown in the user's time zone; a time set without a zone is
		    // the user's already and is shown as given.
		    get => Get<DateTime?>( nameof( StartedDate ) ).ToUserDateTime();
		    set => Set( value, nameof( StartedDate ) );
		}

		/// <summary>
		/// Converted to the user's time in the same way as StartedDate; LastQueried below does the
		/// same.
		/// </summary>
		public DateTime? StoppedDate
		{
		    get => Get<DateTime?>( nameof( StoppedDate ) ).ToUserDateTime();
		    set => Set( value, nameof( StoppedDate ) );
		}
		public decimal LastDuration
		{
		    get => Get<decimal>( nameof( LastDuration ) );
		    set => Set( value, nameof( LastDuration ) );
		}

		public DateTime? LastQueried
		{
		    get => Get<DateTime?>( nameof( LastQueried ) ).ToUserDateTime();
		    set => Set( value, nameof( LastQueried ) );
		}

		public string LastStatus
		{
		    get => Get<string>( nameof( LastStatus ) );
			set => Set( value, nameof( LastStatus ) );
		}

		public string LastMessage
		{
		    get => Get<string>( nameof( LastMessage ) );
			set => Set( value, nameof( LastMessage ) );
		}

		#endregion

		#region Constructor

		public EngineDeviceEditVM()
        {
        }

        public EngineDeviceEditVM(string id)
            : base(id)
        {
        }

        public EngineDeviceEditVM(IDevice entity)
            : base(entity)
        {
        }

		/// <summary>
		/// Base initialisation runs first, so IsLoaded is set only after it has returned.
		/// </summary>
		public override void InitVM()
		{
			base.InitVM();
			IsLoaded = true;
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Builds an unsaved device from the repository's Create and names it "New Device". It
		/// preselects the first entry of the component list when there is one; with a null or empty
		/// list, ComponentGuid keeps whatever Create gave it.
		/// </summary>
		public override IDevice CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DeviceRepository.Create();
            entity.Name = ("New Device");

            var items = ComponentListVM.GetItems();
            if (items != null && items.Any())
			{
                // Any has already shown that a first item exists, so FirstOrDefault cannot return
                // a default pair here.
                entity.ComponentGuid = items.FirstOrDefault().Key;
			}

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            // Runs after base setup, so the reset sees the values that base setup has set.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
        }

        public override IDevice GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository.
            if (guid == GuidString.Empty) return null;

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DeviceRepository.Find(guid);
        }

        #endregion

        #region Event Handlers



        public override bool RemoveRecord(EngineDeviceEditVM model = null)
        {
            // IsSaving is raised and pushed before the try so the busy state shows during the
            // repository work. The finally clears it even if Remove or Save throws; in that case
            // no success event is raised and the exception propagates to the caller.
            IsSaving = true;
            PushUpdates();

            try
            {
			    var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DeviceRepository;
			    repository.Remove(Entity);
			    repository.Save();

			    ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Device removed successfully." });
            }
            finally
            {
			    IsSaving = false;
                PushUpdates();
            }

            // Reaching this line means nothing was thrown; the method has no path that returns
            // false.
            return true;
        }

        public override bool SaveRecord(EngineDeviceEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DeviceRepository;

                // Runs before the add or update, so whatever base.UpdateEntity writes onto Entity
                // is what the repository receives.
                UpdateEntity();
                if (IsAdd)
			    {
                    // Duplicates are checked only for new records. On a match nothing is added or
                    // saved and false is returned, and the finally still clears IsSaving.
                    if (DuplicateExists(repository))
				    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = false, Message = $"Device '{Name}' already exists." });
                        return false;
				    }

                    repository.Add(Entity);
			    }
			    else
			    {
                    repository.Update(Entity);
			    }

			    // The entity is saved before its parameters, so SaveParameters gets the entity
			    // after the store has handled it; the parameter values come from
			    // ConvertParameters.
			    repository.Save();
			    repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

	            ResetTracking(this);

                // Keeps the saved entity's guid in the view model once the save has gone through.
                _guid = Entity.Guid;
			    ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Device saved successfully." });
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
