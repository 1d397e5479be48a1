using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ReportModel = ElviLor.Models.ReportModel.Report;
using ReportDataColumnModel = ElviLor.Models.ReportModel.ReportDataColumnModel;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// Report model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class EngineReportVM : NotifiableVM<EngineReportVM>
    {
        /// <summary>
        /// Builds the designer state for a new report when model is null, or for editing the given
        /// stored report. Every list is created here, so the designer can add to them without null
        /// checks. FormulaFields is the one list left null.
        /// </summary>
        public EngineReportVM (ReportModel model = null)
        {
            // The flags and list defaults below apply to both new and edited reports; the model
            // values that follow overwrite only the five options and SelectedFields.
            IsLoaded = true;
            // A new report starts as a "List" report until the user picks another type through
            // SetReportType.
            ReportType = "List";
            IncludeSubTotal = false;
            ShowUniqueRecords = false;
            AggregateReport = false;
            IsChart  = false;

            EnabledFields  = new List<ReportFieldVM>();
            ChooseFields   = new List<ReportFieldVM>();
            ChosenFields   = new List<ReportFieldVM>();

            SelectedFields = new List<ReportFieldVM>();
            SelectFields   = new List<ReportFieldVM>();

            AdditionalSeries = new List<string>();
            FilterGroups = new List<string>();
            // ChooseFields was already assigned above, so this second assignment only replaces one
            // empty list with another.
            ChooseFields =  new List<ReportFieldVM>();

            IsFormulaField = false;


            // Load initial undefined report but if we are editing a report then load that report
            if (model != null)
            {
                this.ReportType     = model.ReportType;
                this.IncludeSubTotal = model.IncludeSubTotals;
                this.IsChart        = model.IsChart;
                this.ShowUniqueRecords = model.ShowUniqueRecords;
                // AggregateReport is read from IncludeSubTotals, the same source as
                // IncludeSubTotal, so a loaded report always shows both options with the same
                // value.
                this.AggregateReport   = model.IncludeSubTotals;

                // Throws a NullReferenceException if the model has no DataModel or Columns. Stored
                // columns come back in their stored order, and FieldOrder is copied over
                // unchanged.
                foreach (ReportDataColumnModel m in model.DataModel.Columns)
                {
                    // Every loaded column gets the fixed table name "Report", so SelectedFieldName
                    // reads "Report > <column>" whatever table it came from. FieldDbName is the
                    // stored SqlField, so a re-save keeps it.
                    SelectedFields.Add(new ReportFieldVM
                    {
                        TableName      = "Report",
                        FieldName      = m.ColumnName,
                        FieldTitle     = m.ColumnTitle,
                        FieldDbName    = m.SqlField,
                        FieldOrder     = m.FieldOrder,
                        IsFilterable   = m.IsFilterable,
                        FieldType      = m.DataType,
                        FieldNetType   = m.DotNetDataType
                    });
                }
            }
        }

        /// <summary>
        /// Builds a fresh stored report from the current designer state. Only the type, the options
        /// and SelectedFields are carried over. Chosen, enabled and formula fields are not written
        /// out.
        /// </summary>
        public ReportModel ToModel ()
        {
            // Relies on the new model creating DataModel.Columns itself, since the loop below adds
            // to it directly.
            ReportModel m = new ReportModel();

            m.ReportType = ReportType;
            m.IncludeSubTotals = IncludeSubTotal;
            m.IsChart = IsChart;
            m.ShowUniqueRecords = ShowUniqueRecords;

            // Add the fields
            foreach (ReportFieldVM field in SelectedFields)
            {
                // Columns are added in SelectedFields list order and not sorted by FieldOrder, so
                // any reordering must be done on the list before saving.
                m.DataModel.Columns.Add(ModelExtensions.ToReportColumnModel(field));
            }

            return m;
        }

        /// <summary>
        /// Selected field name
        /// </summary>
        public string SelectedFieldName
        {
            get { return Get<string>(nameof(SelectedFieldName)); }
            set { Set<string>(value, nameof(SelectedFieldName)); }
        }

        /// <summary>
        /// Is formula field
        /// </summary>
        public bool IsFormulaField
        {
            get { return Get<bool>(nameof(IsFormulaField)); }
            set { Set<bool>(value, nameof(IsFormulaField)); }
        }

        /// <summary>
        /// Add formula parentheses
        /// </summary>
        public bool AddFormulaParentheses
        {
            get { return Get<bool>(nameof(AddFormulaParentheses)); }
            set { Set<bool>(value, nameof(AddFormulaParentheses)); }
        }

        //
        // Display Options
        //

        /// <summary>
        /// Move all the fields
        /// </summary>
        public bool MoveAllFields
        {
            get { return Get<bool>(nameof(MoveAllFields)); }
            set { Set<bool>(value, nameof(MoveAllFields)); }
        }

        /// <summary>
        /// Remove the selected fields
        /// </summary>
        public bool RemoveSelectedFields
        {
            get { return Get<bool>(nameof(RemoveSelectedFields)); }
            set { Set<bool>(value, nameof(RemoveSelectedFields)); }
        }

        /// <summary>
        /// Save the formula field
        /// </summary>
        public bool SaveFormulaField
        {
            get { return Get<bool>(nameof(SaveFormulaField)); }
            set { Set<bool>(value, nameof(SaveFormulaField)); }
        }

        /// <summary>
        /// Report type
        /// </summary>
        public string ReportType
        {
            get { return Get<string>(nameof(ReportType)); }
            set { Set<string>(value, nameof(ReportType)); }
        }

        /// <summary>
        /// Report mode
        /// </summary>
        public string ReportMode
        {
            get { return Get<string>(nameof(ReportMode)); }
            set { Set<string>(value, nameof(ReportMode)); }
        }

        /// <summary>
        /// Set report type
        /// </summary>
        public string SetReportType
        {
            get { return Get<string>(nameof(SetReportType)); }
            // Setting SetReportType also changes ReportType, so the designer can bind a type
            // picker here. Setting ReportType directly leaves SetReportType unchanged.
            set {
                Set<string>(value, nameof(SetReportType));

                // Change report type
                this.ReportType = value;
            }
        }

        /// <summary>
        /// Enabled fields
        /// </summary>
        public List<ReportFieldVM> EnabledFields { get; set; }

        /// <summary>
        /// Fields to chose
        /// </summary>
        public List<ReportFieldVM> ChooseFields { get; set; }

        //
        // Chosen fields
        //

        /// <summary>
        /// Chosen fields
        /// </summary>
        public List<ReportFieldVM> ChosenFields { get; set; }

        //
        // Selected report fields
        //

        /// <summary>
        /// Selected fields
        /// </summary>
        public List<ReportFieldVM> SelectedFields { get; set; }

        /// <summary>
        /// Select fields
        /// </summary>
        public List<ReportFieldVM> SelectFields { get; set; }

        /// <summary>
        /// Currently selected field
        /// </summary>
        public ReportFieldVM SelectedField
        {
            get { return Get<ReportFieldVM>(nameof(SelectedField)); }
            set { Set<ReportFieldVM>(value, nameof(SelectedField)); }
        }

        /// <summary>
        /// Additional series
        /// </summary>
        public List<string> AdditionalSeries { get; set; }

        //
        // Options
        //

        /// <summary>
        /// Include sub total
        /// </summary>
        public bool IncludeSubTotal
        {
            get { return Get<bool>(nameof(IncludeSubTotal)); }
            set { Set<bool>(value, nameof(IncludeSubTotal)); }
        }

        /// <summary>
        /// Is chart
        /// </summary>
        public bool IsChart
        {
            get { return Get<bool>(nameof(IsChart)); }
            set { Set<bool>(value, nameof(IsChart)); }
        }

        /// <summary>
        /// Show unique records
        /// </summary>
        public bool ShowUniqueRecords
        {
            get { return Get<bool>(nameof(ShowUniqueRecords)); }
            set { Set<bool>(value, nameof(ShowUniqueRecords)); }
        }

        /// <summary>
        /// Aggregate report
        /// </summary>
        public bool AggregateReport
        {
            get { return Get<bool>(nameof(AggregateReport)); }
            set { Set<bool>(value, nameof(AggregateReport)); }
        }

        /// <summary>
        /// Sort by field name
        /// </summary>
        public string SortByField
        {
            get { return Get<string>(nameof(SortByField)); }
            set { Set<string>(value, nameof(SortByField)); }
        }

        /// <summary>
        /// Filter groups
        /// </summary>
        public List<string> FilterGroups { get; set; }

        /// <summary>
        /// Is save report
        /// </summary>
        public bool SaveReport
        {
            get { return Get<bool>(nameof(SaveReport)); }
            set { Set<bool>(value, nameof(SaveReport)); }
        }

        /// <summary>
        /// Show data with graph
        /// </summary>
        public bool ShowDataWithGraph
        {
            get { return Get<bool>(nameof(ShowDataWithGraph)); }
            set { Set<bool>(value, nameof(ShowDataWithGraph)); }
        }

        /// <summary>
        /// Show on dashboard
        /// </summary>
        public bool ShowOnDashboard
        {
            get { return Get<bool>(nameof(ShowOnDashboard)); }
            set { Set<bool>(value, nameof(ShowOnDashboard)); }
        }

        /// <summary>
        /// Sory by select folder field name
        /// </summary>
        public string SortBySelectedFolderField
        {
            get { return Get<string>(nameof(SortBySelectedFolderField)); }
            set { Set<string>(value, nameof(SortBySelectedFolderField)); }
        }

        /// <summary>
        /// Formula fields of the report
        /// </summary>
        public List<ReportFieldVM> FormulaFields { get; set; }

        /// <summary>
        /// Formula field label
        /// </summary>
        public string FormulaFieldLabel
        {
            get { return Get<string>(nameof(FormulaFieldLabel)); }
            set { Set<string>(value, nameof(FormulaFieldLabel)); }
        }

        /// <summary>
        /// Formula data format
        /// </summary>
        public string FormulaDataFormat
        {
            get { return Get<string>(nameof(FormulaDataFormat)); }
            set { Set<string>(value, nameof(FormulaDataFormat)); }
        }

    }
}
