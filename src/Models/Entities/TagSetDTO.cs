/*
 * Grid model for tag sets; BaseDirectoryDTO maps only name, description, notes and audit fields,
 * with no source or component.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class TagSetDTO : BaseDirectoryDTO<ITagSet>
{
    public TagSetDTO()
    {
    }
}
