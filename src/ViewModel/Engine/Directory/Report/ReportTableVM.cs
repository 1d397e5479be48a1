using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// Report table model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportTableVM : BaseVM
    {
        /// <summary>
        /// Table db name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "tableDbName")]
        public string TableDbName { get; set; }

        /// <summary>
        /// Table id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "tableId")]
        public int TableId { get; set; }

        /// <summary>
        /// Table name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "tableName")]
        public string TableName { get; set; }
    }
}
