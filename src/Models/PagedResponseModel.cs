/*
 * Returns one page of items plus a total count.
 */
using System;
using System.Collections.Generic;
using ElviLor.Web.Models.Base;
using ElviLor.Web.Models.Directory;
using ElviLor.Web.Models.Core;
using Newtonsoft.Json;

namespace ElviLor.Web.Models
{
    public class PagedResponseModel<T> : BaseModel where T : class, new()
    {
        /// <summary>
        /// Json.NET writes members in ascending Order, so these three come after any members with
        /// lower Order values.
        /// </summary>
        [JsonProperty(Order = 6)]
        public virtual int Total { get; set; }
        [JsonProperty(Order = 7)]
        public virtual IEnumerable<T> Items { get; set; }

        /// <summary>
        /// Json.NET writes each entry here as a top-level JSON property and collects unmatched
        /// incoming properties into it; the initializer keeps it non-null.
        /// </summary>
        [JsonProperty(Order = 8)]
        [JsonExtensionData]
        public virtual Dictionary<String, Object> AdditionalData { get; set; } = new Dictionary<String, Object>();

    }
}
