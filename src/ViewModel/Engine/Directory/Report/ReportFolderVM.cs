using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// Report folder model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportFolderVM : BaseVM
    {
        /// <summary>
        /// Account id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "AccountId")]
        public int AccountId { get; set; }

        /// <summary>
        /// Client id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "ClientId")]
        public string ClientId { get; set; }

        /// <summary>
        /// Date created
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Created")]
        public DateTime Created { get; set; }

        /// <summary>
        /// Created by
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Data connection
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "DataConnection")]
        public object DataConnection { get; set; }

        /// <summary>
        /// Data connection id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "DataConnectionId")]
        public int DataConnectionId { get; set; }

        /// <summary>
        /// Folder name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "FolderName")]
        public string FolderName { get; set; }

        /// <summary>
        /// Folder id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Date modified
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "Modified")]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Modified by
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy { get; set; }

        /// <summary>
        /// User id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }
    }
}
