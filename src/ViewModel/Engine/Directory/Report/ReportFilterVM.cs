/*
 * Holds one filter condition of a report and the lookup values it can be chosen from.
 * ReportFilterFieldVM ties a ReportFieldVM to an operator string, up to two values and an AND/OR
 * joiner. Every one of its properties is stored through the base class Get and Set by property
 * name. ReportFilterLookupValueVM is a plain triple of Guid, Text and Value, used for entries in
 * LookupList. Nothing here checks FieldOperator against the operators that the field's FieldFilter
 * offers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ElviLor.Abstractions.Types;
using System.Xml.Serialization;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    //
    // Report filter value
    //

    /// <summary>
    /// Report filter value model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportFilterLookupValueVM : BaseVM
    {
        /// <summary>
        /// Lookup value guid
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Guid")]
        public GuidString Guid { get; set; }

        /// <summary>
        /// Lookup value text
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Text")]
        public string Text { get; set; }

        /// <summary>
        /// Lookup value value
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Report filter model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportFilterFieldVM : BaseVM
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ReportFilterFieldVM ()
        {
            // The default joiner is " AND " with a space on each side, not "AND", so any
            // comparison against the default must include those spaces.
            this.AndOr = " AND ";
            // New filters start with Apply set to true.
            this.Apply = true;

            // The list starts empty rather than null, so callers can add lookup values without a
            // null check.
            this.LookupList = new List<ReportFilterLookupValueVM>();
        }

        /// <summary>
        /// Lookup list
        /// </summary>
        public IList<ReportFilterLookupValueVM> LookupList
        {
            // LookupList has no DataMember attribute, so DataContract serialization skips it,
            // while Json.NET in OptOut mode still writes it.
            get { return Get<IList<ReportFilterLookupValueVM>>(nameof(LookupList)); }
            set { Set<IList<ReportFilterLookupValueVM>>(value, nameof(LookupList)); }
        }

        /// <summary>
        /// And or
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string AndOr
        {
            get { return Get<string>(nameof(AndOr)); }
            set { Set<string>(value, nameof(AndOr)); }
        }

        /// <summary>
        /// Apply
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public bool Apply
        {
            get { return Get<bool>(nameof(Apply)); }
            set { Set<bool>(value, nameof(Apply)); }
        }

        /// <summary>
        /// Related field
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public ReportFieldVM Field
        {
            // ReportFieldVM is marked DataContract IsReference, so one field object shared by
            // several filters is written once and referenced from each.
            get { return Get<ReportFieldVM>(nameof(Field)); }
            set { Set<ReportFieldVM>(value, nameof(Field)); }
        }

        /// <summary>
        /// Field value
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Value
        {
            get { return Get<string>(nameof(Value)); }
            set { Set<string>(value, nameof(Value)); }
        }

        /// <summary>
        /// Field value 2
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Value2
        {
            // This is a second operand kept alongside Value. ReportFieldVM's filter lists include
            // two-value operators such as "between" and "range", but nothing here links Value2 to
            // them or requires it to be set.
            get { return Get<string>(nameof(Value2)); }
            set { Set<string>(value, nameof(Value2)); }
        }

        /// <summary>
        /// Field operator
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string FieldOperator
        {
            // The setter accepts any string, including one that appears in no FieldFilter list.
            get { return Get<string>(nameof(FieldOperator)); }
            set { Set<string>(value, nameof(FieldOperator)); }
        }
    }
}
