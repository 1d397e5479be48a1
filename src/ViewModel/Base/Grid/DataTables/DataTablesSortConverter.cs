/*
 * Write-only JSON converter that turns a list of DatatablesSort into nested arrays; for example,
 * column 2 descending becomes [[2,"desc"]]. A null or non-list value is written as an empty array,
 * and reading throws.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

public class DataTablesSortConverter : JsonConverter
{
	public override bool CanRead => false;
	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		List<DatatablesSort> sort = value as List<DatatablesSort>;
		List<List<object>> result = new List<List<object>>();
		if (sort != null)
		{
			foreach(DatatablesSort col in sort)
			{
				result.Add(new List<object>()
				{
					col.Column,
					col.Direction
				});
			}
		}

		serializer.Serialize(writer, result);
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		throw new NotImplementedException();
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(List<DatatablesSort>);
	}
}
