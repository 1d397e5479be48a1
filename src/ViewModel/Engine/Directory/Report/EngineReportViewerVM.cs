/*
 * Shows a saved report and runs it with user filters. Setting SelectedGuid rebuilds Filters from
 * the chosen report's filterable columns and then runs it, while setting RunReport runs it again
 * with the current Filters and PagerVM. A run loads the entity, copies its display settings and
 * activates its component. It then builds a ReportDataContext from the applied filters, the
 * model's columns and the report parameters, executes the component and publishes
 * dataContext.Result as ReportResult. When filter setup or a run fails, the exception is logged
 * and ReportResult is replaced with an error result.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Context;
using ElviLor.Abstractions.Types;
using ElviLor.Components;
using ElviLor.Components.Report;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Logging;
using ElviLor.Models.FilterModel;
using ElviLor.Models.ReportModel;
using ElviLor.Report;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine.Directory.Report;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    public class EngineReportViewerVM : NotifiableVM<EngineReportViewerVM>
    {
        /// <summary>
        /// When this context is null, filter setup and running both do nothing.
        /// </summary>
        private readonly IDirectoryDbContext _directoryDbContext;
        /// <summary>
        /// Starts as a list report with no chart, no drill-down, empty filters and a fresh pager.
        /// </summary>
        public EngineReportViewerVM(IDirectoryDbContext directoryDbContext)
        {
            _directoryDbContext = directoryDbContext;
            PagerVM = new ReportPagerModel();
            IsChart = false;
            CanDrilldown = false;
            ReportType = "List";
            Filters = new List<ReportFilterFieldVM>();
            IsLoaded = true;
        }

        public IList<ReportFilterFieldVM> Filters 
        {
            get => Get<IList<ReportFilterFieldVM>>();
            set => Set(value);
        }

        /// <summary>
        /// Works as a command: any assignment reruns the report with the current filters.
        /// </summary>
        public bool RunReport 
        {
            get => Get<bool>();
            set
            {
                Set(value);
                _RunReport();
            }
        }

        /// <summary>
        /// Kept in a plain field, not in Get/Set storage, so setting it raises no change
        /// notification itself.
        /// </summary>
        private GuidString _selectedGuid;
        public GuidString SelectedGuid
        {
            get => _selectedGuid;
            set
            {
                _selectedGuid = value;
                // Filters are rebuilt before the run, so the run uses the new report's filters and
                // not the previous report's.
                _SetupFilters();
                _RunReport();
            }
        }

        public ReportResultModel ReportResult
        {
            get => Get<ReportResultModel>();
            set => Set(value);
        }

        public GuidString ReportGuid 
        { 
            get => Get<GuidString>();
            set => Set(value);
        }

        public string ReportType 
        { 
            get => Get<string>();
            set => Set(value);
        }

        public string ReportName
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ReportDescription
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsChart 
        { 
            get => Get<bool>();
            set => Set(value);
        }

        public bool CanDrilldown 
        { 
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Only stores the value and logs it.
        /// </summary>
        public bool PrintReport
        {
            get => Get<bool>();
            set
            {
                CarbonLogger.LogDebug("Print Report");
                Set(value);
            }
        }

        /// <summary>
        /// Only stores the value and logs it.
        /// </summary>
        public bool ExportReport
        {
            get => Get<bool>();
            set
            {
                CarbonLogger.Debug("Exporting Report").Log();
                Set(value);
            }
        }

        /// <summary>
        /// The same pager object is handed to each run's result, so paging state carries from one
        /// run to the next.
        /// </summary>
        public ReportPagerModel PagerVM
        { 
            get => Get<ReportPagerModel>();
            set => Set(value);
        }

        private void _SetupFilters()
        {
            try
            {
                // With an empty guid or no context, Filters is left untouched.
                if (!SelectedGuid.IsEmpty && _directoryDbContext != null)
                {
                    _reportEntity = _directoryDbContext.ReportRepository.Find(_selectedGuid);
                    Filters = new List<ReportFilterFieldVM>();

                    if (_reportEntity.Model?.DataModel?.Columns != null)
                    {
                        // The filters of the report just picked replace those of the one before.
                        foreach (var report in _reportEntity.Model?.DataModel?.Columns)
                        {
                            // Only filterable columns become filters, each with the fixed table
                            // name "Report". The mapping is the reverse of ToReportColumnModel.
                            if (report.IsFilterable)
                            {
                                var filter = new ReportFilterFieldVM();
                                filter.Field = new ReportFieldVM()
                                {
                                    TableName = "Report",
                                    FieldName = report.ColumnName,
                                    FieldTitle = report.ColumnTitle,
                                    FieldDbName = report.SqlField,
                                    FieldOrder = report.FieldOrder,
                                    IsFilterable = report.IsFilterable,
                                    FieldType = report.DataType,
                                    FieldNetType = report.DotNetDataType
                                };

                                // A new filter has no operator yet, so it starts with equality.
                                if (string.IsNullOrEmpty(filter.FieldOperator))
                                {
                                    filter.FieldOperator = "=";
                                }

                                // Type.GetType resolves the stored .NET type name. When it names
                                // bool, such as "System.Boolean", the filter offers a True/False
                                // choice, and an unknown name gives null and no list.
                                if (!string.IsNullOrEmpty(filter.Field.FieldNetType) && typeof(bool) == Type.GetType(filter.Field.FieldNetType))
                                {
                                    filter.LookupList = new List<ReportFilterLookupValueVM>()
                                    {
                                        new ReportFilterLookupValueVM()
                                        {
                                            Text = "True",
                                            Value = "True"
                                        },
                                        new ReportFilterLookupValueVM()
                                        {
                                            Text = "False",
                                            Value = "False"
                                        }
                                    };
                                }

                                Filters.Add(filter);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CarbonLogger.LogException(ex);

                // The error is shown through ReportResult, so the view sees it even though no run
                // took place.
                ReportResult = new ReportResultModel()
                {
                    HasError = true,
                    Exception = ex.Message,
                    StackTrace = ex.StackTrace
                };
            }
        }

        /// <summary>
        /// Reloaded from the repository by both filter setup and each run, and not cached between
        /// them.
        /// </summary>
        private IReport _reportEntity;
        private IReportComponent _reportComponent;
        private void _RunReport()
        {
            try
            {
                if (!SelectedGuid.IsEmpty && _directoryDbContext != null)
                {
                    _reportEntity = _directoryDbContext.ReportRepository.Find(_selectedGuid);

                    if(_reportEntity != null)
                    {
                        ReportName = _reportEntity.Name;
                        ReportDescription = _reportEntity.Description;

                        // Without a model, chart, drill-down and type keep their earlier values,
                        // either the previous report's or the constructor's defaults.
                        if (_reportEntity.Model != null)
                        {
                            IsChart = _reportEntity.Model.IsChart;
                            CanDrilldown = _reportEntity.Model.CanDrillDown;
                            ReportType = _reportEntity.Model.ReportType;
                        }

                        // Each run activates the component of the report being run.
                        _reportComponent = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Components.IComponentsCarbonFeature>().ActivateDirectoryComponent(_reportEntity) as IReportComponent;

                        // When the component is not a report component, ReportResult keeps its
                        // previous value.
                        if (_reportComponent != null)
                        {
                            var dataContext = new ReportDataContext();
                            // A fresh filter model is built on each run, so rules never build up
                            // across runs.
                            dataContext.DataFilter = new DataFilterModel();

                            // Only filters marked Apply become rules, in list order, and AndOr
                            // gives the condition that joins each rule.
                            foreach (var filter in Filters.Where(c => c.Apply))
                            {
                                var rule = new DataFilterRule()
                                {
                                    Condition = filter.AndOr,
                                    Value = filter.Value,
                                    Value2 = filter.Value2,
                                    Operator = filter.FieldOperator,
                                    FieldName = filter.Field.FieldName,
                                    FieldType = filter.Field.FieldType,
                                    FieldDbName = filter.Field.FieldDbName
                                };

                                dataContext.DataFilter.Rules.Add(rule);
                            }

                            if (_reportEntity.Model?.DataModel?.Columns != null)
                            {
                                dataContext.Result.Data.Columns = _reportEntity.Model.DataModel.Columns;
                            }

                            // The component runs only when the model has at least one column.
                            // Otherwise ReportResult gets the context's result without any
                            // execution.
                            if (_reportEntity.Model?.DataModel?.Columns?.Any() == true)
                            {
                                var entityParameters = _reportEntity.GetParametersAsDictionary();

                                if (entityParameters != null)
                                {
                                    dataContext.Arguments = new Arguments(entityParameters);
                                    _reportComponent.Arguments = entityParameters;
                                }

                                _reportComponent.Entity = _reportEntity;
                                // The pager is attached before execution so that the component can
                                // read and set paging.
                                dataContext.Result.Pager = PagerVM;
                                _reportComponent.Execute(dataContext);
                            }

                            ReportResult = dataContext.Result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CarbonLogger.CreateFromException(ex).Log();

                ReportResult = new ReportResultModel()
                {
                    HasError = true,
                    Exception = ex.Message,
                    StackTrace = ex.StackTrace
                };
            }
        }
    }
}
