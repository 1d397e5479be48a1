/*
 * Grid model for posts, mapped entirely by BaseComponentDTO, including the cached component and
 * source lookups.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class PostDTO : BaseComponentDTO<IPost>
{
	public PostDTO()
	{
	}
}
