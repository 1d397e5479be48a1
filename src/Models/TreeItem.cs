/*
 * Represents one node of a tree for a client-side tree view. Json.NET writes each property under
 * the lower-camel name given in its attribute, and child nodes nest through Items.
 */
using ElviLor.ViewModel;
using ElviLor.Abstractions.Types;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElviLor.Web.Models
{
    [Serializable]
    public class TreeItem : Observable
    {

        public TreeItem()
        {
            // Each new node gets a fresh Guid, so nodes built without an explicit id still get
            // distinct "id" values.
            Guid = GuidString.NewGuid();
            // New nodes are expandable, collapsed and unchecked, and Items starts as an empty list
            // rather than null.
            CanExpand = true;
            Expanded = false;
            IsChecked = false;
            Items = new List<TreeItem>();
        }

        [JsonProperty("id")]
        public virtual GuidString Guid { get; set; }
        [JsonProperty("text")]
        public virtual String Text { get; set; }
        [JsonProperty("image")]
        public virtual String Image { get; set; }
        [JsonProperty("iconCssClass")]
        public virtual String IconCssClass { get; set; }
        [JsonProperty("spriteCssClass")]
        public virtual String SpriteCssClass { get; set; }
        [JsonProperty("url")]
        public virtual String Url { get; set; }
        [JsonProperty("isChecked")]
        public virtual Boolean IsChecked { get; set; }
        [JsonProperty("canExpand")]
        public virtual Boolean CanExpand { get; set; }
        [JsonProperty("expanded")]
        public virtual Boolean Expanded { get; set; }
        [JsonProperty("isSelected")]
        public virtual Boolean IsSelected { get; set; }
        /// <summary>
        /// Children are TreeItem nodes, so the JSON can nest to any depth.
        /// </summary>
        [JsonProperty("items")]
        public virtual IList<TreeItem> Items { get; set; }
    }
}
