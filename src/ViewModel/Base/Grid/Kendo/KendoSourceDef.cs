/*
 * Describes the data source sent to a Kendo grid: page size, a schema naming the id and typed
 * fields, optional aggregates and sort order, the rows, and whether paging, sorting and filtering
 * happen on the server. The constructors create Schema and Model.Fields up front, so the nested
 * settings can be filled without null checks.
 */
using System.Collections.Generic;
using ElviLor.ViewModel;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid.Kendo
{
    public class KendoSourceDef : Observable
    {
        public KendoSourceDef()
        {
            // A new source always carries a schema, and through it a model definition.
            Schema = new KendoSchemaDef();
        }
        
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }
        [JsonProperty("schema")]
        public KendoSchemaDef Schema { get; set; }
        [JsonProperty("aggregate")]
        public List<AggregateDef> Aggregate { get; set; }
        [JsonProperty("sort")]
        public List<SortDef> Sort { get; set; }
        /// <summary>
        /// Rows are typed as Observable, so converted models are expected to derive from it.
        /// </summary>
        [JsonProperty("data")]
        public IEnumerable<Observable> Data { get; set; }

        /// <summary>
        /// Server flags default to false unless set, which leaves paging, sorting and filtering to
        /// the client.
        /// </summary>
        [JsonProperty("serverPaging")] public bool ServerPaging { get; set; }
        [JsonProperty("serverSorting")] public bool ServerSorting { get; set; }
        [JsonProperty("serverFiltering")] public bool ServerFiltering { get; set; }
    }    
    public class KendoSchemaDef : Observable
    {
        public KendoSchemaDef()
        {
            Model = new ModelDef();
        }
        
        [JsonProperty("model")]
        public ModelDef Model { get; set; }
        /// <summary>
        /// Holds a field name or path as text, not a count or row data itself.
        /// </summary>
        [JsonProperty("total")]
        public string Total { get; set; }
        [JsonProperty("data")]
        public string Data { get; set; }
    }

    public class ModelDef : Observable
    {
        public ModelDef()
        {
            Fields = new ();
        }
        
        /// <summary>
        /// Names the property that identifies a row, serialized as "id".
        /// </summary>
        [JsonProperty("id")] 
        public string IdField { get; set; }
        /// <summary>
        /// Keyed by field name. Each value gives that field's type, editability, default and
        /// validation settings.
        /// </summary>
        [JsonProperty("fields")]
        public Dictionary<string, SourceFieldDef> Fields { get; set; }    
    }

    public class SourceFieldDef : Observable
    {
        [JsonProperty("type")] public string Type { get; set; }
        [JsonProperty("editable")] public bool Editable { get; set; }
        [JsonProperty("defaultValue")] public object DefaultValue { get;set; }
        /// <summary>
        /// Validation rules keyed by rule name, with values of any JSON-serializable type.
        /// </summary>
        [JsonProperty("validation")] public Dictionary<string, object> Validation { get; set; }
    }
    
    public class ValidationDef : Observable
    {
    }

    public class AggregateDef : Observable
    {
        [JsonProperty("field")] public string Field { get; set; }
        [JsonProperty("aggregate")] public string Aggregate { get; set; }
    }
    
    public class SortDef : Observable
    {
        [JsonProperty("field")] public string Field { get; set; }
        /// <summary>
        /// Serialized as "dir". The grid's own sort handling treats only "asc" as ascending.
        /// </summary>
        [JsonProperty("dir")] public string Direction { get; set; }
    }
}
