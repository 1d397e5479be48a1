/*
 * Grid model for variables, built straight on AuditableModel, so it has no description, notes,
 * enabled flag, component or source. Its one own column is a linked, sorted, required Name.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Models;
using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class VariableDTO : AuditableModel<IVariable>
{
    /// <summary>
    /// The display name of this directory entity.
    /// </summary> 
    [GridColumn(1, "Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
    [GridSourceColumn("string")]
    [GridColumnValidation("required", true)]
    [GridSortColumn(SortDirection.asc)]
    [ListOfValuesColumn(0, Width = 150)] 
    public string Name { get { return base.Get<string>("Name"); } set { base.Set(value, "Name"); } }

    public override void ToModel(IVariable entity)
    {
        // Name comes from the variable's DisplayValue rather than a name field, so the grid's link
        // and sort use that value.
        Name = entity.DisplayValue;
        base.ToModel(entity);
    }

}
