/*
 * Grid row model for user accounts that shows only Email; it derives from EntityModel rather than
 * AuditableModel.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Data.Directory.Entities;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Security
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class UserDTO : EntityModel<IUserAccount>
    {
        /// <summary>
        /// Unlike the other models, this column has only a title, with no order, width or link
        /// template.
        /// </summary>
        [GridColumn("Email")]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        [ListOfValuesColumn(0, Width = 150)]
        public virtual string Email
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        public override void ToModel(IUserAccount entity)
        {
            this.Email = entity.Email;
            base.ToModel(entity);
        }
    }
}
