/*
 * Grid row model for API resources with one Name column, which is required, sorted ascending and
 * first in the list-of-values view.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Identity.Entities.Api;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Security
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class ApiResourceDTO : AuditableModel<CarbonApiResource>
    {
        /// <summary>
        /// The template links the name to pageRoute + "/edit/" + the row's Guid.
        /// </summary>
        [GridColumn(1, "Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        [ListOfValuesColumn(0, Width = 150)]
        public virtual string Name
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        /// <summary>
        /// Copies Name first, then lets AuditableModel map the audit fields.
        /// </summary>
        public override void ToModel(CarbonApiResource entity)
        {
            this.Name = entity.Name;
            base.ToModel(entity);
        }
    }
}
