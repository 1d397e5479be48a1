/*
 * Grid model for remote calls; mapping comes entirely from BaseComponentDTO, including its
 * component and source caches.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class RemoteCallDTO : BaseComponentDTO<IRemoteCall>
{
    public RemoteCallDTO()
    {
    }
}
