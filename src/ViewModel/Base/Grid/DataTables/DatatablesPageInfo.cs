/*
 * Maps a DataTables server-side request onto PageInfo: Length aliases PageSize, and Page and Sort
 * are derived from the row offset and the indexed order entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Enums;
using ElviLor.Web.ViewModel.Response;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

[Serializable]
public class DatatablesPageInfo : PageInfo
{
	public DatatablesPageInfo() : base()
	{
		Columns = new List<DataTablesColumnDef>();
		DatatablesSort = new List<DatatablesSort>();
	}

	[JsonProperty("start")]
	public int Start { get; set; }

	[JsonProperty("length")]
	public int Length { get => PageSize; set => PageSize = value; }

	public override int Page
	{
		get
		{
			// Page is 1-based from the row offset: Start 20 with Length 10 gives 3; a Length of
			// zero or less returns Start unchanged.
			if (Length > 0)
				return (Start / Length) + 1;
			else
				return Start;
		}
	}

	[JsonProperty("draw")]
	public int Draw { get; set; }

	[JsonProperty("columns")]
	public List<DataTablesColumnDef> Columns { get; set; }

	[JsonProperty("order")]
	public List<DatatablesSort> DatatablesSort { get; set; }

	public override List<PageSort> Sort
	{
		get
		{
			// Each order entry names a column by its index into Columns; that column's Field is
			// used, falling back to DataField.
			return DatatablesSort
				.Select(x => new PageSort
				{
					Direction = x.Direction,
					Field = Columns[x.Column]?.Field ?? Columns[x.Column]?.DataField
				})
				.ToList();
		}
	}
}
