/*
 * Grid row model for ICluster entities, marked as a DataTables and Kendo grid source; all columns
 * and mapping come from BaseComponentDTO.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class ClusterDTO : BaseComponentDTO<ICluster>
    {
    }
}
