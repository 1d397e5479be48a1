/*
 * Describes one column a report can show or filter on, and supplies the aggregate and filter
 * choices that fit its data type. FieldFilterDomain pairs a list of aggregate names with a list of
 * filter operators. ReportFieldVM keeps one such pair for each of five .NET types and picks a pair
 * by resolving the FieldNetType string to a Type. FieldAggregate and FieldFilter both fall back to
 * the string pair whenever that lookup fails, so they return a list for every field, whatever
 * FieldNetType holds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// Filter domain
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class FieldFilterDomain : BaseVM
    {
        /// <summary>
        /// Aggregation
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Aggregate")]
        public List<string> Aggregate { get; set; }

        /// <summary>
        /// Filter
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Filter")]
        public List<string> Filter { get; set; }
    }

    /// <summary>
    /// Fields shown in the selected fields and the chosen fields
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportFieldVM : BaseVM
    {
        /// <summary>
        /// The field initializer builds this dictionary again for every ReportFieldVM, so each
        /// field holds its own lists. Keys are runtime types, and only string, Boolean, Double,
        /// Int32 and DateTime have entries. Any other type, such as Decimal, gets the string entry
        /// through the exception handling in the getters below. Double and Int32 carry identical
        /// lists, so a change to one does not reach the other.
        /// </summary>
        private Dictionary<Type, FieldFilterDomain> _filterDomains = new Dictionary<Type, FieldFilterDomain> {
            {
                typeof(string), new FieldFilterDomain
                {
                    Aggregate = new List<string> {"Group", "Count", "% over Count", "Outer Group"},
                    Filter    = new List<string> {"=", "like", "not like", "not equal", "is blank", "is not blank", "in" }
                }
            },
            {
                typeof(Boolean), new FieldFilterDomain
                {
                    Aggregate = new List<string> {"Count", "% over Count", "Sum", "Group"},
                    Filter    = new List<string> {"=", "not equal"}
                }
            },
            {
                typeof(Double), new FieldFilterDomain
                {
                    Aggregate = new List<string> { "Count", "% over Count", "Sum", "% over Sum", "Average", "Max", "Min", "Group" },
                    Filter    = new List<string> { "=", ">", "<", ">=", "<=", "not equal", "between" }
                }
            },
            {
                typeof(Int32), new FieldFilterDomain
                {
                    Aggregate = new List<string> { "Count", "% over Count", "Sum", "% over Sum", "Average", "Max", "Min", "Group" },
                    Filter    = new List<string> { "=", ">", "<", ">=", "<=", "not equal", "between" }
                }
            },
            {
                typeof(DateTime), new FieldFilterDomain
                {
                    Aggregate = new List<string> { "Group", "Group by Day", "Group by Month", "Group by Year", "Group by Month/Year", "Count", "% over Count", "Sum", "Max", "Min", "Do Not Display" },
                    Filter    = new List<string> { "=", ">", "<", ">=", "<=", "not equal", "between", "range" }
                }
            }
        };

        /// <summary>
        /// Ctor
        /// </summary>
        public ReportFieldVM()
        {
            IsFilterable = false;
            IsPrimary = false;
            // FieldType is only a label and plays no part in choosing lists. The aggregate and
            // filter lists depend on FieldNetType alone, which stays null here, so a new field
            // offers the string choices until FieldNetType is set.
            FieldType = "Varchar";
        }

        /// <summary>
        /// Do not display
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "doNotDisplay")]
        public bool DoNotDisplay { get; set; }

        //
        // Data type related columns
        //

        /// <summary>
        /// Field aggregate
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldAggregate")]
        public IList<string> FieldAggregate
        {
            get
            {
                try
                {
                    // Type.GetType needs a namespace-qualified name. "System.Int32" resolves to
                    // Int32 and returns the eight numeric aggregates. "Int32" resolves to null,
                    // and the dictionary lookup then throws ArgumentNullException. An unlisted
                    // type such as "System.Decimal" throws KeyNotFoundException. Both exceptions
                    // are caught, and control falls to the string list below.
                    if (!string.IsNullOrEmpty(FieldNetType)) return _filterDomains[Type.GetType(FieldNetType)].Aggregate;
                }
                catch
                {
                    // Ignored
                }

                // This line is also reached when FieldNetType is null or empty. It returns the
                // dictionary's own list rather than a copy, so edits made through the returned
                // list persist for this field.
                return _filterDomains[typeof(string)].Aggregate;
            }
            // Assigned values are discarded, so a deserializer writing fieldAggregate cannot
            // change the list; it always follows FieldNetType.
            private set { }
        }

        /// <summary>
        /// Field filter
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldFilter")]
        public IList<string> FieldFilter
        {
            get
            {
                try
                {
                    // This uses the same lookup and fallback as FieldAggregate. For example,
                    // "System.DateTime" returns the eight operators that end with "between" and
                    // "range", while "System.Boolean" returns only "=" and "not equal".
                    if (!string.IsNullOrEmpty(FieldNetType)) return _filterDomains[Type.GetType(FieldNetType)].Filter;
                }
                catch
                {
                    // Ignored
                }

                // This is the fallback for a missing, unresolvable or unlisted FieldNetType: the
                // seven string operators, from "=" through "in".
                return _filterDomains[typeof(string)].Filter;
            }
            // Assigned values are discarded here as well, so the operator list cannot drift from
            // FieldNetType.
            private set { }
        }

        /// <summary>
        /// Field db name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldDbName")]
        public string FieldDbName { get; set; }

        /// <summary>
        /// Field id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldId")]
        public int FieldId { get; set; }

        /// <summary>
        /// Field name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldName")]
        public string FieldName { get; set; }

        /// <summary>
        /// Field title
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldTitle")]
        public string FieldTitle { get; set; }

        /// <summary>
        /// Field order
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldOrder")]
        public int FieldOrder { get; set; }

        /// <summary>
        /// Field type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldType")]
        public string FieldType { get; set; }

        /// <summary>
        /// Field net type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "fieldNetType")]
        public string FieldNetType { get; set; }

        /// <summary>
        /// Foreign join
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "foreignJoin")]
        public string ForeignJoin { get; set; }

        /// <summary>
        /// Foreign key
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "foreignKey")]
        public object ForeignKey { get; set; }

        /// <summary>
        /// Foreign table
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "foreignTable")]
        public object ForeignTable { get; set; }

        /// <summary>
        /// Foreign value
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "foreignValue")]
        public object ForeignValue { get; set; }

        /// <summary>
        /// Had foreign key
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "hasForeignKey")]
        public bool HasForeignKey { get; set; }

        /// <summary>
        /// Is primary key
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "isPrimary")]
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Is filterable
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "isFilterable")]
        public bool IsFilterable { get; set; }

        /// <summary>
        /// Table name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "tableName")]
        public string TableName { get; set; }

        /// <summary>
        /// Selected field name
        /// </summary>
        public string SelectedFieldName
        {
            // The name is built on each read and is never stored. A null TableName yields " >
            // Name", because string concatenation treats null as empty. The property has no
            // DataMember attribute, so DataContract serialization leaves it out.
            get { return TableName + " > " + FieldName; }
        }
    }
}
