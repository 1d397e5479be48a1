/*
 * One ordering entry, holding a column index and a direction string.
 */
using System;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

[Serializable]
public class DatatablesSort
{
	[JsonProperty("column")]
	public int Column { get; set; }

	[JsonProperty("dir")]
	public string Direction { get; set; }
}
