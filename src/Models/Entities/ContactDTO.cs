/*
 * Grid row model for contacts whose single linked Name column shows the company name when there is
 * one, otherwise the person's first and last name.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Data.Directory.Entities;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class ContactDTO : AuditableModel<IContact>
    {
        [GridColumn(1, "Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
        [GridSourceColumn("string")]
        [GridColumnValidation("required", true)]
        [GridSortColumn(SortDirection.asc)]
        [ListOfValuesColumn(0, Width = 150)]
        public string Name
        {
            get { return this.Get<string>(); }
            set { this.Set<string>(value); }
        }

        public override void ToModel(IContact entity)
        {
            // Example: CompanyName "" with FirstName "X" and LastName "Y" gives "X Y"; with both
            // names null the result is a single space, since concatenation treats null as empty.
            this.Name = !string.IsNullOrEmpty(entity.CompanyName) ? entity.CompanyName : entity.FirstName + " " + entity.LastName;
            base.ToModel(entity);
        }
    }
}
