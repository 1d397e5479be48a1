/*
 * Converts an editor field into a report column model. TableName, FieldId and IsPrimary are not
 * carried over, and FieldNetType becomes DotNetDataType.
 */
using ElviLor.Models.ReportModel;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    public static class ModelExtensions
    {
        public static ReportDataColumnModel ToReportColumnModel(this ReportFieldVM field)
        {
            return new ReportDataColumnModel()
            {
                ColumnName = field.FieldName,
                ColumnTitle = field.FieldTitle,
                SqlField = field.FieldDbName,

                FieldOrder = field.FieldOrder,
                IsFilterable = field.IsFilterable,
                DataType = field.FieldType,
                DotNetDataType = field.FieldNetType
            };
        }
    }
}
