/*
 * Adapts the grid page request and filter shapes to the names the generic grid code reads. A Kendo
 * filter operator such as "gte" is mapped to the FilterMethod name that SetDataList compares, and
 * the single Kendo filter is placed in the base Filter list. KendoFilterable describes the filter
 * menu and the operator labels offered to the client.
 */
using System;
using System.Collections.Generic;
using ElviLor.Abstractions.Types;
using ElviLor.ViewModel;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Grid.Kendo
{
    [Serializable]
    public class KendoPageInfo : PageInfo
    {
        private KendoPageFilter _kendoFilter;
        public KendoPageInfo()
        {
            // Kendo requests default to 25 rows per page, so SetDataList's fallback of 10 does not
            // apply here.
            PageSize = 25;
        }

        public KendoPageFilter KendoFilter
        {
            get => _kendoFilter;
            // Setting the Kendo filter replaces the whole base Filter list, either with just this
            // filter or with an empty list when null. Any earlier filters are dropped.
            set
            {
                _kendoFilter = value;
                if (value != null)
                {
                    this.Filter = new List<PageFilter> { value };
                }
                else
                {
                    this.Filter = new List<PageFilter>();
                }
            } 
        }
    }

    [Serializable]
    public class KendoFilterable : Observable
    {
        public KendoFilterable()
        {
            Extra = false;
            Mode = "menu";
        }

        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("extra")]
        public bool Extra { get; set; }

        [JsonProperty("operators")]
        public object Operators
        {
            // A new anonymous object is built on every read. Its nested groups list the label for
            // each operator that a filter type offers.
            get => new
            {
                Equals = new
                {
                    Equals = "Equal To"
                },

                GreaterThanOrEqual = new
                {
                    Equals = "Equal To",
                    GreaterThanOrEqual = "Greater Than or Equal To",
                    LessThanOrEqual = "Less Than or Equal To"
                },

                LessThanOrEqual = new
                {
                    Equals = "Equal To",
                    GreaterThanOrEqual = "Greater Than or Equal To",
                    LessThanOrEqual = "Less Than or Equal To"
                },

                String = new
                {
                    Equals = "Equal to",
                    Contains = "Contains"
                }
            };
        }
    }
    
    [Serializable]
    public class KendoPageFilter : PageFilter
    {
        private string _operator;

        [JsonProperty("value")] 
        public new string FilterTerm { get => base.FilterTerm; set => base.FilterTerm = value; }

        [JsonProperty("operator")]
        public string Operator
        {
            get => _operator;
            // Stores the raw operator and maps it to a method name SetDataList understands. "eq"
            // is matched through WhereLike, and any unknown operator, null included, falls back to
            // "Contains".
            set
            {
                _operator = value;

                switch (value)
                {
                    case "eq":
                        this.FilterMethod = "Equals";
                        break;
                    case "contains":
                        this.FilterMethod = "Contains";
                        break;
                    case "gte":
                        this.FilterMethod = "GreaterThanOrEqual";
                        break;
                    case "lte":
                        this.FilterMethod = "LessThanOrEqual";
                        break;
                    default:
                        this.FilterMethod = "Contains";
                        break;
                }
            }
        }
    }
}
