using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Host;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Selection;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Host
{
    /// <summary>
    /// Host Edit Model.
    /// </summary>
    public class EngineHostEditVM : BaseDirectoryComponentVM<EngineHostEditVM, IHost, IHostComponent>
    {
        #region Constructors

    	/// <summary>
        /// Default Constructor.
        /// </summary>
        public EngineHostEditVM()
            : base()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id"></param>
        public EngineHostEditVM(string id)
            : base(id)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="entity"></param>
        public EngineHostEditVM(IHost entity)
            : base(entity)
        {

        }
    #endregion

    #region Methods

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override void InitVM()
        {
            // The base initialisation runs first, so the view model is only marked loaded once the
            // base state is in place.
            base.InitVM();

            IsLoaded = true;
        }

        /// <summary>
        /// Creates and returns a copy of the current entity.<br />
        /// - This method is used to clone new entities.
        /// </summary>
        /// <returns></returns>
        public override IHost CreateEntity()
        {
            // A fresh record comes from the host repository, so it starts with whatever defaults
            // that repository gives.
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository.Create();

            // Placeholder name shown until the user edits it. SaveRecord rejects an add if a
            // record with the same name already exists.
            entity.Name = $"New Host";

            var list = ComponentListVM.GetItems();

            // With no components listed, ComponentGuid keeps the repository default. Otherwise the
            // first listed component is preselected.
            if (list != null && list.Any())
            {
                entity.ComponentGuid = list.FirstOrDefault().Key;
            }

            return entity;
        }

        /// <summary>
        /// Setups the current view model.<br />
        /// - This method is used to set the state of the view model when the
        /// entity is retrieved or changed but <seealso cref="InitVM"/> was not
        /// called first.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;
            
            // Host fields are copied from the entity into the view model. UpdateEntity copies the
            // same fields back.
            if (entity != null)
            {
                PublicDNS = entity.PublicDNS;
                PublicIPV4 = entity.PublicIPV4;
                PublicIPV6 = entity.PublicIPV6;
                PrivateDNS = entity.PrivateDNS;
                PrivateIPV4 = entity.PrivateIPV4;
                PrivateIPV6 = entity.PrivateIPV6;
                IsAvailableFlag = entity.IsAvailableFlag;
                LastQueried = entity.LastQueried;
                Status = entity.Status;
            }
            else
            {
                // With no entity, every field is cleared so values from a previously shown host do
                // not linger. Status becomes an empty string, not null.
                PublicDNS = default(string);
                PublicIPV4 = default(string);
                PublicIPV6 = default(string);
                PrivateDNS = default(string);
                PrivateIPV4 = default(string);
                PrivateIPV6 = default(string);
                IsAvailableFlag = false;
                LastQueried = default(DateTime?);
                Status = string.Empty;
            }

            // Tracking is reset after all fields are assigned, so loading the values does not
            // count as a user edit.
            ResetTracking(this);
        }

        /// <summary>
        /// Updates the current entity.<br />
        /// - This method is used to update an entity from the view model or
        /// other source to save changes to the entity back to the database.<br />
        /// - This method normally does not save the actual entity to the database.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;
            
            // With no entity there is nothing to write to, so the host fields are skipped. The
            // base update has already run.
            if (entity != null)
            {
                entity.PublicDNS = PublicDNS;
                entity.PublicIPV4 = PublicIPV4;
                entity.PublicIPV6 = PublicIPV6;
                entity.PrivateDNS = PrivateDNS;
                entity.PrivateIPV4 = PrivateIPV4;
                entity.PrivateIPV6 = PrivateIPV6;
                entity.IsAvailableFlag = IsAvailableFlag;
                entity.LastQueried = LastQueried;
                entity.Status = Status;
            }
        }

        /// <summary>
        /// Gets the entity from the database by the specified guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override IHost GetEntity(GuidString guid)
        {
            // An empty guid means there is no stored record, so null is returned without querying
            // the repository.
            if (guid == GuidString.Empty) { return null; }

            var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository;

            return repository.Find(guid);
        }

        /// <summary>
        /// Removes the record from the database.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override bool RemoveRecord(EngineHostEditVM model = null)
        {
            // The busy state is pushed to the page before any database work. The finally block
            // always clears it, even when a call throws, because the exception is not caught here.
            IsSaving = true;
            PushUpdates();

            try
            {
                var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository;

                // Removal is only staged here and takes effect when Save runs.
                context.Remove(Entity);
                context.Save();

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $@"Host removed successfully."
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
        /// Saves the record in the database.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override bool SaveRecord(EngineHostEditVM model = null)
        {
            // The page shows a busy state until the finally block clears it. This also happens on
            // the early duplicate return and when an exception propagates.
            IsSaving = true;
            PushUpdates();

            try
            {
                var context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().HostRepository;

                // The edited host fields are written into the entity before the duplicate check
                // and the save, so both see the current values.
                UpdateEntity();

                
                if (IsAdd)
                {
                    // The duplicate check runs only when adding. Updates skip it, so renaming an
                    // existing host is not checked here.
                    if (this.DuplicateExists<IHost>(context))
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $@"Host '{Name}' already exists."
                        });

                        // Returning inside the try still runs the finally block. Nothing has been
                        // added or saved at this point.
                        return false;
                    }

                    context.Add(Entity);
                }
                else
                {
                    context.Update(Entity);
                }
                // The host is stored before its parameters; UpdateEntity has already refused a
                // missing required parameter.
                context.Save();
				
				context.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

				// Tracking is reset only after both saves succeed, so a failed save leaves the
				// edits marked as pending.
				ResetTracking(this);

                // Keeps the view model pointing at the stored host, so a host that was just added
                // is treated as existing afterwards.
                _guid = Entity.Guid;

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $@"Host saved successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets / Sets the PublicDNS.
        /// </summary>
        public string PublicDNS
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the PublicIPV4.
        /// </summary>
        public string PublicIPV4
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the PublicIPV6.
        /// </summary>
        public string PublicIPV6
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the PrivateDNS.
        /// </summary>
        public string PrivateDNS
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the PrivateIPV4.
        /// </summary>
        public string PrivateIPV4
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the PrivateIPV6.
        /// </summary>
        public string PrivateIPV6
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the IsAvailableFlag.
        /// </summary>
        public bool? IsAvailableFlag
        {
            // Nullable, so the value can be true, false or unset. With no entity loaded, SetupVM
            // sets it to false.
            get { return Get<bool?>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the IsAvailableFlagOverride.
        /// </summary>
        public bool? IsAvailableFlagOverride
        {
            get { return Get<bool?>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the LastQueried.
        /// </summary>
        public DateTime? LastQueried
        {
            // Null when no entity is loaded.
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the Status.
        /// </summary>
        public string Status
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets / Sets the TestConnection.
        /// </summary>
        public bool TestConnection
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        #endregion
    }
}
