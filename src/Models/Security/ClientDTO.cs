/*
 * Grid row model for identity clients with a linked name column and an Enabled column; ToModel
 * copies both fields, then defers to AuditableModel.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Identity.Entities.Client;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Security
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class ClientDTO : AuditableModel<CarbonClient>
    {
        /// <summary>
        /// The template wraps the client name in a link to pageRoute + "/edit/" + the row's Guid,
        /// so clicking a name opens that client's edit page; it is also the first list-of-values
        /// column.
        /// </summary>
        [GridColumn(1, "Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        [ListOfValuesColumn(0, Width = 150)]
        public virtual string ClientName
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        [GridColumn(2, "Enabled", Width = 50)]
        [GridSourceColumn("string")]
        public virtual bool Enabled
        {
            // Read and written through the same Get/Set storage as the string properties, with
            // bool as the type argument, so an unset value reads as false.
            get { return this.Get<bool>(); }
            set { this.Set<bool>(value); }
        }

        /// <summary>
        /// The columns carry the names of the entity's fields, which the grid sorts and filters by;
        /// the base then maps the audit fields.
        /// </summary>
        public override void ToModel(CarbonClient entity)
        {
            this.ClientName = entity.ClientName;
            this.Enabled = entity.Enabled;
            base.ToModel(entity);
        }
    }
}
