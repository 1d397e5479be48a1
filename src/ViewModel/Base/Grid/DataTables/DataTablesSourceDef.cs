/*
 * Option objects serialized to JSON for the DataTables plugin, each property bound to a DataTables
 * option key through its JsonProperty name. The source definition holds the table switches,
 * buttons, language strings, columns and initial sort. DataTablesGridVM fills a
 * DataTablesSourceDef and appends to its lists. The nested classes describe button export options,
 * pager captions and per-column settings.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

public class DataTablesSourceDef : Observable
{
	/// <summary>
	/// The lists start empty rather than null, so callers can Add columns and buttons straight away
	/// and an unsorted table still serializes an order list.
	/// </summary>
	public DataTablesSourceDef()
	{
		Columns = new List<DataTablesColumnDef>();
		Order = new List<DatatablesSort>();
		Buttons = new List<DataTablesButtonDef>();
	}
	
	[JsonProperty("lengthChange")]
	public bool AllowPageLengthChange { get; set; }
	
	
	
	[JsonProperty("ordering")]
	public bool AllowOrdering { get; set; }
	
	
	
	[JsonProperty("paging")]
	public bool AllowPaging { get; set; }
	
	
	
	[JsonProperty("searching")]
	public bool AllowSearching { get; set; }
	
	
	
	[JsonProperty("dom")]
	public string TableDom { get; set; }
	
	
	
	[JsonProperty("buttons")]
	public List<DataTablesButtonDef> Buttons { get; set; }
	
	
	
	[JsonProperty("language")]
	public DataTablesLanguageDef Language { get; set; }
	
	
	
	[JsonProperty("rowId")]
	public string RowId { get; set; }
	
	
	
	/// <summary>
	/// Rows per page when paging is on, taken from the grid source attribute's page size.
	/// </summary>
	[JsonProperty("pageLength")]
	public int PageLength { get; set; }
	
	
	
	[JsonProperty("columns")]
	public List<DataTablesColumnDef> Columns { get; set; }
	
	
	
	/// <summary>
	/// Each inner list is one option group for the page-length dropdown.
	/// </summary>
	[JsonProperty("lengthMenu")]
	public List<List<string>> LengthMenu { get; set; }
	
	
	
	[JsonProperty("pagingType")]
	public string PagingType { get; set; }
	
	
	
	[JsonProperty("order")]
	[JsonConverter(typeof(DataTablesSortConverter))]
	public List<DatatablesSort> Order { get; set; }
}

public class DataTablesLanguageDef : Observable
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("emptyTable")]
	public string EmptyTable { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("info")]
	public string Info { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("infoEmpty")]
	public string InfoEmpty { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("lengthMenu")]
	public string LengthMenu { get; set; }
	
	/// <summary>
	/// Nested object holding the pager captions, serialized under the paginate key.
	/// </summary>
	[DataMember]
	[XmlAttribute]
	[JsonProperty("paginate")]
	public DataTablesLanguagePaginate Paginate { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("zeroRecords")]
	public string ZeroRecords { get; set; }
}
	

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class DataTablesLanguagePaginate : Observable
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("first")]
	public string First { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("last")]
	public string Last { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("next")]
	public string Next { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("page")]
	public string Page { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("pageOf")]
	public string PageOf { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("previous")]
	public string Previous { get; set; }
}
	

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class DataTablesButtonExportModifier
{
	/// <summary>
	/// Which rows an export covers; the copy button sets it to the current page.
	/// </summary>
	[DataMember]
	[XmlAttribute]
	[JsonProperty("page")]
	public string Page { get; set; }
}

[Serializable]
[DataContract(IsReference = true)]
[JsonObject(MemberSerialization.OptOut)]
public class DataTablesButtonExportOptions
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("modifier")]
	public DataTablesButtonExportModifier Modifier { get; set; }
}
	

public class DataTablesButtonDef
{
	[DataMember]
	[XmlAttribute]
	[JsonProperty("download")]
	public string Download { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("exportOptions")]
	public DataTablesButtonExportOptions ExportOptions { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("extend")]
	public string Extend { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("messageTop")]
	public string MessageTop { get; set; }
	
	[DataMember]
	[XmlAttribute]
	[JsonProperty("text")]
	public string Text { get; set; }
}
	

public class DataTablesColumnDef : ColumnDef
{
	/// <summary>
	/// Name of the row property that supplies this column's cell values; DataTablesGridVM sets it
	/// to the model property name.
	/// </summary>
	[JsonProperty("data")]
	public string DataField { get; set; }
	
	[JsonProperty("name")]
	public new string Field
	{
		get => base.Field;
		set => base.Field = value;
	}
	
	[JsonProperty("visible")]
	public bool Visible => !Hidden;
	
	[JsonProperty("type")]
	public string Type { get; set; }
	
	[JsonProperty("render")]
	public new string Template
	{
		get => base.Template;
		set => base.Template = value;
	}
}
	

public class DataTablesOrderDef : Observable
{
	/// <summary>
	/// A field name paired with a sort direction string.
	/// </summary>
	[JsonProperty("field")]
	public string Field { get; set; }
	
	[JsonProperty("dir")]
	public string Direction { get; set; }
}
