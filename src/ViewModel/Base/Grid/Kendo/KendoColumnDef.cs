/*
 * Extends the base column definition with extra per-column settings for a Kendo grid and adds
 * per-column command buttons. The two overridden properties keep their meaning but serialize under
 * the names "sortable" and "filterable" instead of the base names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid.Kendo
{
    /// <summary>
    /// Used as TColumnDef, so GridVM's Columns and ActionColumnDef fill the inherited members while
    /// the extra ones stay at their defaults unless set elsewhere.
    /// </summary>
    public class KendoColumnDef : ColumnDef
    {
        [JsonProperty("groupHeaderTemplate")]
        public string GroupHeaderTemplate { get; set; }

        [JsonProperty("editor")]
        public string Editor { get; set; }

        [JsonProperty("encoded")]
        public bool EncodeHtml { get; set; }

        [JsonProperty("format")]
        public string Format { get; set; }

        [JsonProperty("attributes")]
        public Dictionary<string, string> Attributes { get; set; }

        [JsonProperty("command")]
        public List<ColumnCommandDef> Commands { get; set; }

        [JsonProperty("aggregates")]
        public List<string> Aggregates { get; set; }

        [JsonProperty("sortable")]
        public override bool Orderable { get; set; }

        [JsonProperty("filterable")]
        public override bool Filterable { get; set; }
    }

    /// <summary>
    /// One command button in a column's "command" list. Order and IsHidden stay out of the JSON
    /// output.
    /// </summary>
    public class ColumnCommandDef
    {
        [JsonIgnore]
        public int? Order { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("click")]
        public string ClickCommand { get; set; }

        [JsonProperty("className")]
        public string ClassName { get; set; }

        [JsonIgnore]
        public bool IsHidden { get; set; }
    }
}
