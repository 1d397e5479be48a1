/*
 * Edits one report directory entry through the directory feature's ReportRepository, keeping the
 * report's model in ReportEditorVM. SetupVM builds ReportEditorVM from the entity's Model, and
 * UpdateEntity writes it back with ToModel. GetSchema, UpdateReportVM and UpdateEntity all use
 * ReportEditorVM, so SetupVM has to run before them. Setting GetSchema activates the entity's
 * component and fills the editor's ChooseFields from the schema, and UpdateReportVM copies
 * selected fields sent as JSON. SaveRecord and RemoveRecord mark the view model as saving while
 * they work and report their outcome through ViewModelItemChanged.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Context;
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Components.Constants;
using ElviLor.Components.Report;
using ElviLor.Data.Directory.Entities;
using ElviLor.Logging;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using Newtonsoft.Json;
using ElviLor.Report;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// The base type is given this view model's own type, IReport as the entity and
    /// IReportComponent as the component kind.
    /// </summary>
    public class EngineReportEditVM : BaseDirectoryComponentVM<EngineReportEditVM, IReport, IReportComponent>
    {
        public EngineReportEditVM()
            : base()
        {
        }

        public EngineReportEditVM(string id)
            : base(id)
        {
        }

        public EngineReportEditVM(IReport entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Created in SetupVM from the entity's Model, with null when there is no entity, and
        /// turned back into the entity's Model by UpdateEntity.
        /// </summary>
        public EngineReportVM ReportEditorVM { get; set; }

        /// <summary>
        /// Holds the component last activated by GetSchema and is replaced on each fetch.
        /// </summary>
        private IReportComponent _reportComponent;
        /// <summary>
        /// Works as a command: any assignment, true or false, stores the value and then runs the
        /// schema fetch.
        /// </summary>
        public bool GetSchema
        {
            get => Get<bool>();
            set
            {
                CarbonLogger.Debug("Getting Schema ...").Log();
                Set(value);

                // Any exception from activation or schema reading is logged and swallowed. An
                // exception partway through the loop leaves ChooseFields partly filled.
                try
                {
                    // The entity's component is activated on each fetch, so a changed component
                    // is the one asked.
                    _reportComponent = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Components.IComponentsCarbonFeature>().ActivateDirectoryComponent(Entity) as IReportComponent;

                    // The 'as' cast gives null when the activated component is not a report
                    // component, and then nothing is fetched.
                    if (_reportComponent != null)
                    {
                        var dataContext = new ReportDataContext();

                        // Parameters go both to the data context and to the component itself. When
                        // the dictionary is null, neither is set.
                        var entityParameters = Entity.GetParametersAsDictionary();

                        if (entityParameters != null)
                        {
                            dataContext.Arguments = new Arguments(entityParameters);
                            _reportComponent.Arguments = entityParameters;
                        }

                        // The entity is given to the component before GetSchema so that the schema
                        // is read for this report.
                        _reportComponent.Entity = Entity;
                        var schema = _reportComponent.GetSchema(dataContext);

                        if (schema != null)
                        {
                            // Only the first table of the schema is turned into fields.
                            var table = schema.Tables.FirstOrDefault();

                            // The list is replaced rather than appended, so the columns from an
                            // earlier fetch do not stay.
                            ReportEditorVM.ChooseFields = new List<ReportFieldVM>();
                            // Each column's zero-based position serves as both FieldOrder and
                            // FieldId, so three columns get 0, 1 and 2. Titles start out as the
                            // raw column names, and no field starts out filterable.
                            var orderId = 0;
                            foreach (var column in table.Columns)
                            {
                                ReportEditorVM.ChooseFields.Add(new ReportFieldVM()
                                {
                                    TableName = table.Name,
                                    FieldName = column.Name,
                                    FieldTitle = column.Name,
                                    FieldDbName = column.Name,
                                    FieldOrder = orderId,
                                    FieldId = orderId,
                                    IsPrimary = column.IsPrimaryKey,
                                    IsFilterable = false,
                                    FieldType = column.DbDataType,
                                    FieldNetType = column.NetName
                                });

                                orderId++;
                            }

                            // The notification names ReportEditorVM because ChooseFields changed
                            // inside it and not on this view model.
                            Changed(() => ReportEditorVM);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CarbonLogger.CreateFromException(ex).Log();
                }
            }
        }

        public override void InitVM()
        {
            base.InitVM();

            // Marked as loaded only after the base initialisation has finished.
            IsLoaded = true;
        }

        /// <summary>
        /// Builds a new unsaved report named "New Report". It takes the component key of the first
        /// entry in ComponentListVM, or keeps the repository's default when that list is null or
        /// empty.
        /// </summary>
        public override IReport CreateEntity()
        {
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository.Create();

            entity.Name = "New Report";

            var list = ComponentListVM.GetItems();

            if (list != null && list.Any())
            {
                entity.ComponentGuid = list.FirstOrDefault().Key;
            }

            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (entity != null)
            {
                ReportEditorVM = new EngineReportVM(entity.Model);
            }
            else
            {
                ReportEditorVM = new EngineReportVM(null);
            }

            Changed(() => ReportEditorVM);

            // When no component has been chosen, the tabular report component is used.
            if (ComponentGuid.IsEmpty)
            {
                ComponentGuid = CarbonComponents.TabularReportComponentGuid;
            }

            // Runs last, so the editor and the default component set above belong to the state
            // that tracking starts from.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            // The base copies its own fields first, and then the report model is rebuilt from the
            // editor.
            base.UpdateEntity();

            var entity = Entity;

            if (entity != null)
            {
                entity.Model = ReportEditorVM.ToModel();
            }
        }

        public override IReport GetEntity(GuidString guid)
        {
            // An empty guid returns null without querying the repository.
            if (guid == GuidString.Empty)
                return null;

            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository.Find(guid);
        }

        /// <summary>
        /// There is no catch, so an exception from Remove or Save propagates. The success message
        /// and the true result are reached only when both succeed, while finally still clears
        /// IsSaving.
        /// </summary>
        public override bool RemoveRecord(EngineReportEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository;

                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged(this, new() { Success = true, Message = "Report removed successfully." });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        /// <summary>
        /// Takes a JSON-serialised EngineReportVM from the client and copies only its
        /// SelectedFields into the editor. Invalid JSON is logged and the editor stays as it was.
        /// </summary>
        public string UpdateReportVM
        {
            get => Get<string>();
            set
            {
                Set(value);
                try
                {
                    var reportVM = JsonConvert.DeserializeObject<EngineReportVM>(value);

                    ReportEditorVM.SelectedFields = reportVM.SelectedFields;
                }
                catch (Exception ex)
                {
                    CarbonLogger.CreateFromException(ex).Log();
                }
            }
        }

        /// <summary>
        /// UpdateEntity runs first, so the entity holds the editor's state before it is added or
        /// updated.
        /// </summary>
        public override bool SaveRecord(EngineReportEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().ReportRepository;

                UpdateEntity();

                if (IsAdd)
                {
                    // A duplicate stops an add with a failure message and a false result. Updates
                    // are not checked for duplicates.
                    if (DuplicateExists(repository))
                    {
                        ViewModelItemChanged(this, new() { Success = false, Message = $"Report '{Name}' already exists." });
                        return false;
                    }

                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }

                repository.Save();
                // Parameters are stored after the entity has been saved, using the current
                // parameter definitions and converted values.
                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
                ResetTracking(this);
                // Keeps the saved entity's guid in the view model, so a record that was just added
                // is then addressed by it.
                _guid = Entity.Guid;

                ViewModelItemChanged(this, new() { Success = true, Message = "Report saved successfully." });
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
