namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

/// <summary>Marks a grid that the page draws with DataTables.</summary>
public interface IDataTablesGridVM
{
}
