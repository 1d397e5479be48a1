/*
 * Declares the view model for IDocumentManagement entities. It adds no members to BaseComponentDTO
 * and carries both the DataTables and the Kendo grid source attributes.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class DocumentManagementDTO : BaseComponentDTO<IDocumentManagement>
    {
    }
}
