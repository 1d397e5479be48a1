/*
 * Describes a grid's paging request as JSON: page number, page size, skip and take counts, and
 * lists of sort, group and filter entries, each bound to a camel-case key by Newtonsoft
 * attributes.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviLor.Web.ViewModel.Base.Grid
{
    [Serializable]
    public class PageInfo
    {
        public PageInfo()
        {
            // The lists start empty and the page size at 10, so a payload that omits those keys
            // leaves empty lists and size 10 rather than nulls or zero.
            Sort = new List<PageSort>();
            Group = new List<PageGroup>();
            Filter = new List<PageFilter>();

            PageSize = 10;
        }

        /// <summary>
        /// The constructor does not set Page, so it stays 0 unless the payload supplies it.
        /// </summary>
        [JsonProperty("page")]
        public virtual int Page { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        [JsonProperty("skip")]
        public int Skip { get; set; }

        [JsonProperty("take")]
        public int Take { get; set; }

        [JsonProperty("sort")]
        public virtual List<PageSort> Sort { get; set; }

        [JsonProperty("group")]
        public List<PageGroup> Group { get; set; }

        [JsonProperty("filter")]
        public List<PageFilter> Filter { get; set; }
    }

    [Serializable]
    public class PageSort
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("dir")]
        public string Direction { get; set; }
    }

    [Serializable]
    public class PageGroup
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("dir")]
        public string Direction { get; set; }
    }

    [Serializable]
    public class PageFilter
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        /// <summary>
        /// Field, term and method together describe one filter condition; the strings are carried
        /// as sent.
        /// </summary>
        [JsonProperty("term")]
        public string FilterTerm { get; set; }

        [JsonProperty("method")]
        public string FilterMethod { get; set; }
    }
}
