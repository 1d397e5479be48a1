/*
 * Grid model for organisational units; it maps only name, description, notes and audit fields
 * through BaseDirectoryDTO.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class OrganisationalUnitDTO : BaseDirectoryDTO<IOrganisationalUnit>
{
    public OrganisationalUnitDTO()
    {
    }
}
