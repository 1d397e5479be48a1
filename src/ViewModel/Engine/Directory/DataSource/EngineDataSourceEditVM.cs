/*
 * View model for editing one data source directory entry. GetEntity loads the record, or
 * CreateEntity builds a default one. SaveRecord and RemoveRecord write changes through the
 * directory feature's DataSourceRepository. Setting TestDataSource activates the entry's component
 * and runs its Test on the spot. Every result, whether success, duplicate name, test errors or an
 * exception, reaches listeners as a VMItemChangedEventArgs through ViewModelItemChanged. IsSaving
 * and IsTesting are raised and pushed before each long step and cleared afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElviLor.Abstractions.Types;
using ElviLor.Components.DataSource;
using ElviLor.DataSource;
using ElviLor.Components.Encrypt;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Components;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Engine.Config;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.Models.SchemaBuilder;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Engine.Directory.DataModel;

using RazorEngine.Compilation.ImpromptuInterface;

using static ElviLor.Utils.Binding;
using static ElviLor.Utils.Expressions;
using static ElviLor.Web.ViewModel.Base.Validation.DefaultViewModelValidatorExtensions;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataSource
{
    public class EngineDataSourceEditVM : BaseDirectoryComponentVM<EngineDataSourceEditVM, IDataSource, IDataSourceComponent>
    {
        public EngineDataSourceEditVM() : base() { }
        public EngineDataSourceEditVM(string id) : base(id) { }
        public EngineDataSourceEditVM(IDataSource entity) : base(entity) { }

        /// <summary>
        /// Setting this property runs a data source test synchronously inside the setter; both true
        /// and false start a test.
        /// </summary>
        public bool TestDataSource
        {
            get => Get<bool>(nameof(TestDataSource));
            set 
            { 
                Set(value, nameof(TestDataSource));
                // IsTesting is raised and pushed before the test starts so observers see the busy
                // state while it runs.
                IsTesting = true;
                Changed(() => IsTesting);
                PushUpdates();

                // With no Entity the test is skipped, but the code below still clears IsTesting.
                if (Entity != null)
                {
                    try
                    {
                        // The activated component is cast with as, so a component that is not an
                        // IDataSourceComponent becomes null and takes the failure branch below.
                        var component = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IComponentsCarbonFeature>()
                            .ActivateDirectoryComponent(Entity) as IDataSourceComponent;

                        if (component != null)
                        {
                            var errors = new List<string>();
                            var context = new DataSourceDataContext(null);
                            // Test fills errors by reference. On failure they are joined, so the
                            // errors ["timeout", "bad login"] give the message "Errors: timeout,
                            // bad login".
                            if (component.Test(context, ref errors))
                            {
                                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Success!" });
                            }
                            else
                            {
                                var message = "Errors: " + String.Join(", ", errors.ToArray());
                                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = message });
                            }
                        }
                        else
                        {
                            ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"Unable to active Component for '{Entity.Name}'" });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from activating or testing is reported as a failed change
                        // with only its message, so IsTesting is still reset afterwards.
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"{ex.Message}" });
                    }
                }

                // Clearing and pushing IsTesting here runs on every path, including a null Entity
                // or a caught exception.
                IsTesting = false;
                Changed(() => IsTesting);
                PushUpdates();
            }
        }

        public bool IsTesting
        {
            get => Get<bool>(nameof(IsTesting));
            set => Set(value, nameof(IsTesting));
        }

        public override void InitVM()
        {
            base.InitVM();
            IsLoaded = true;
        }

        /// <summary>
        /// Builds an unsaved entity named "New Data Source". It takes its ComponentGuid from the
        /// first entry in ComponentListVM, or leaves the repository default when that list is null
        /// or empty.
        /// </summary>
        public override IDataSource CreateEntity()
        {
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository.Create();
            entity.Name = "New Data Source";
            var modelList = ComponentListVM.GetItems();
            if (modelList != null && modelList.Any())
            {
                entity.ComponentGuid = modelList.FirstOrDefault().Key;
            }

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

        /// <summary>
        /// An empty guid returns null straight away without a repository lookup.
        /// </summary>
        public override IDataSource GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty)
            {
                return null;
            }
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository.Find(guid);
        }

        public override bool RemoveRecord(EngineDataSourceEditVM model = null)
        {
            // IsSaving is pushed before the try, and the finally clears it even if Remove or Save
            // throws. That exception is not caught here, so true is returned only on success.
            IsSaving = true; PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository;
                repository.Remove(Entity);
                repository.Save();
                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Data Source removed successfully." });

            }
            finally { IsSaving = false; PushUpdates(); }
            return true;
        }

        public override bool SaveRecord(EngineDataSourceEditVM model = null)
        {
            // IsSaving is cleared in the finally on every exit, including the early duplicate-name
            // return and any exception.
            IsSaving = true; PushUpdates();
            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataSourceRepository;

                // View model values are copied into Entity first, so the duplicate check and the
                // Add or Update calls see the edited values.
                UpdateEntity();

                if (IsAdd)
                {
                    // The duplicate check runs only for new records. An existing record being
                    // updated is not checked against other names.
                    if (this.DuplicateExists(repository))
                    {
                        ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = false, Message = $"Data Source '{Name}' already exists." });
                        return false;
                    }
                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }
                // The entity is saved before its parameters, so SaveParameters works against the
                // stored entity.
                repository.Save();
                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
                ResetTracking(this);

                // After the save, _guid keeps the entity's guid, so the view model now points at
                // the stored record instead of an unsaved one.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new Events.VMItemChangedEventArgs() { Success = true, Message = $"Data Source saved successfully." });
            }
            finally { IsSaving = false; PushUpdates(); }
            return true;
        }
    }
}
