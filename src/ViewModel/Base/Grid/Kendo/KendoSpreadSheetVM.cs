/*
 * JSON-serializable option classes for a Kendo Spreadsheet. KendoSpreadsheetVM holds the sheets
 * and size options, each KendoSheetDef holds columns, rows, frozen panes and selection, and each
 * row holds its cells. The JsonProperty names give the Kendo option keys, and the nullable members
 * let a value stay unset.
 */
namespace ElviLor.Web.ViewModel.Base.Grid.Kendo;

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class KendoSpreadsheetCellDef
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("background")]
	public string Background { get; set; }
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("bold")]
	public string Bold { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("color")]
	public string Color { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("textAlign")]
	public string TextAlign { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("enable")]
	public bool? Enable { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("value")]
	public string Value { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("format")]
	public string Format { get; set; }
	
	
	
	/// <summary>
	/// Position of the cell within its row when given; null leaves it unset.
	/// </summary>
	[DataMember]
	[XmlAttribute]
	[JsonProperty("index")]
	public int? Index { get; set; }
}

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class KendoSpreadsheetRowDef
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("cells")]
	public IList<KendoSpreadsheetCellDef> Cells { get; set; }
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("index")]
	public int? Index { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("height")]
	public int? Height { get; set; }
	
	
}


[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class KendoSpreadsheetColumnDef
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("index")]
	public int? Index { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("width")]
	public int? Width { get; set; }
}

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class KendoSheetDefaultCellStyle
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("fontFamily")]
	public string FontFamily { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("fontSize")]
	public string FontSize { get; set; }
}

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class KendoSheetDef
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("defaultCellStyle")]
	public KendoSheetDefaultCellStyle DefaultCellStyle { get; set; }
	
	
	/// <summary>
	/// Number of leading columns kept in view while scrolling; FrozenRows does the same for rows.
	/// </summary>
	[DataMember]
	[XmlAttribute]
	[JsonProperty("frozenColumns")]
	public int? FrozenColumns { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("frozenRows")]
	public int? FrozenRows { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("mergedCells")]
	public IList<object> MergedCells { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("selection")]
	public string Selection { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("hyperlinks")]
	public IList<object> Hyperlinks { get; set; }
	
	
	
	/// <summary>
	/// Reference of the cell that starts out focused.
	/// </summary>
	[DataMember]
	[XmlAttribute]
	[JsonProperty("activeCell")]
	public string ActiveCell { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("showGridLines")]
	public bool? ShowGridLines { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("columns")]
	public IList<KendoSpreadsheetColumnDef> Columns { get; set; }
	
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("name")]
	public string Name { get; set; }
	
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("rows")]
	public IList<KendoSpreadsheetRowDef> Rows { get; set; }
}
	

/// <summary>
/// View model passed to the spreadsheet widget, whose JsonProperty names become the widget options.
/// </summary>
public class KendoSpreadsheetVM : NotifiableVM<KendoSpreadsheetVM>
{
	/// <summary>
	/// The sheet tab bar and the toolbar are on by default; set them to false after construction to
	/// hide them.
	/// </summary>
	public KendoSpreadsheetVM()
	{
		Sheetsbar = true;
		Toolbar = true;
	}
	[DataMember]
	[XmlAttribute]
	[JsonProperty("sheets")]
	public List<KendoSheetDef> Sheets { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("row")]
	public int? Rows { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("columns")]
	public int? Columns { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("sheetsbar")]
	public bool Sheetsbar { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("toolbar")]
	public bool Toolbar { get; set; }
}
