/*
 * Defines the configuration and option objects for the MMenu vendor menu, shaped to serialize to
 * JSON under the camelCase keys in each JsonProperty. MMConfig is the root of the configuration
 * tree and holds counters, extensions, an icon bar, navbars, a search field and a sidebar; the
 * sidebar in turn holds collapsed and expanded settings. MMOptions is a separate root that holds
 * breadcrumb and search field options. Every class opts all public members into Json.NET output
 * and marks them as data members of a reference-tracking data contract.
 */
#pragma warning disable 1591

namespace ElviLor.Web.Models.Vendor.MMenu
{
    using System;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Panel settings for the search field; only MMConfigSearchfield.Panel refers to this type.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class Panel
    {
        /// <summary>
        /// Bools default to false, so with default Json.NET settings an unset flag is written as
        /// false, not left out.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("add")]
        public bool Add { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("fx")]
        public string Fx { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("id")]
        public string Id { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("splash")]
        public string Splash { get; set; }

    }

    /// <summary>
    /// Search field settings placed under the "searchfield" key of MMConfig.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMConfigSearchfield
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("add")]
        public bool Add { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("addTo")]
        public string AddTo { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("cancel")]
        public bool Cancel { get; set; }

        /// <summary>
        /// With default Json.NET settings, a Panel that was never assigned is written as null.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("panel")]
        public Panel Panel { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("placeholder")]
        public string Placeholder { get; set; }

    }

    /// <summary>
    /// Icon bar settings; Top and Bottom start as null and must be assigned before entries are
    /// added.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMConfigIconbar
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("add")]
        public bool Add { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("bottom")]
        public IList<string> Bottom { get; set; }

        /// <summary>
        /// Size is 0 unless set.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("size")]
        public int Size { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("top")]
        public IList<string> Top { get; set; }

    }

    /// <summary>
    /// Sidebar settings for the collapsed state, used through MMConfigSidebar.Collapsed.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class Collapsed
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("hideNavbar")]
        public bool HideNavbar { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("size")]
        public int Size { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("use")]
        public string Use { get; set; }

    }

    /// <summary>
    /// Sidebar settings for the expanded state, used through MMConfigSidebar.Expanded.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class Expanded
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("size")]
        public int Size { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("use")]
        public string Use { get; set; }

    }

    /// <summary>
    /// Groups the two sidebar states under the "sidebar" key.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMConfigSidebar
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("collapsed")]
        public Collapsed Collapsed { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("expanded")]
        public Expanded Expanded { get; set; }

    }

    /// <summary>
    /// Settings for one navbar; MMConfig.Navbars holds a list of them, so several navbars can be
    /// configured.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMConfigNavbar
    {
        /// <summary>
        /// Content starts null and must be assigned before entries are added.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("content")]
        public IList<string> Content { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("position")]
        public string Position { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("type")]
        public string Type { get; set; }

    }

    /// <summary>
    /// Root configuration object; the names of its nested properties differ from their JSON keys,
    /// for example MmConfigIconbar is written as "iconbar".
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMConfig
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("counters")]
        public bool Counters { get; set; }

        /// <summary>
        /// Extensions starts null and must be assigned before entries are added.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("extensions")]
        public IList<string> Extensions { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("iconbar")]
        public MMConfigIconbar MmConfigIconbar { get; set; }

        /// <summary>
        /// Navbars starts null and must be assigned before navbars are added.
        /// </summary>
        [XmlAttribute]
        [DataMember]
        [JsonProperty("navbars")]
        public IList<MMConfigNavbar> Navbars { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("searchfield")]
        public MMConfigSearchfield MmConfigSearchfield { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("setSelected")]
        public bool SetSelected { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("sidebar")]
        public MMConfigSidebar MmConfigSidebar { get; set; }

    }

    /// <summary>
    /// Search field option used under MMOptions, separate from the MMConfigSearchfield
    /// configuration.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMOptionsSearchfield
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("clear")]
        public bool Clear { get; set; }

    }

    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMOptionsBreadcrumbs
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("removeFirst")]
        public bool RemoveFirst { get; set; }

    }

    /// <summary>
    /// Wraps the breadcrumb settings under the "breadcrumbs" key inside the options' "navbars"
    /// entry.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMOptionsNavbars
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("breadcrumbs")]
        public MMOptionsBreadcrumbs Breadcrumbs { get; set; }

    }
    /// <summary>
    /// Root options object, serialized separately from MMConfig.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MMOptions
    {
        [XmlAttribute]
        [DataMember]
        [JsonProperty("navbars")]
        public MMOptionsNavbars Navbars { get; set; }

        [XmlAttribute]
        [DataMember]
        [JsonProperty("searchfield")]
        public MMOptionsSearchfield Searchfield { get; set; }

    }
}
