using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

/// <summary>
/// Wraps a value in a JavaScript render function that returns it as a quoted literal.
/// </summary>
public class DataTablesRenderConverter : JsonConverter
{
	public override bool CanRead => false;

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		string render = value.ToString();
		string fn = "function(data, type, full, meta) { return '" + render + "'; }";
		JRaw v = new JRaw(fn);

		// The function is passed to Serialize as raw JSON, so it is written as script rather than
		// a JSON string.
		serializer.Serialize(writer, v);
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
