/*
 * Grid model for storage entries; BaseComponentDTO provides every column and the cached component
 * and source lookups.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class StorageDTO : BaseComponentDTO<IStorage>
{
    public StorageDTO()
    {
    }
}
