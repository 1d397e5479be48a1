using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Report
{
    /// <summary>
    /// Report model
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ReportVM : BaseVM
    {
        /// <summary>
        /// Can edit
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "canEdit")]
        public bool CanEdit { get; set; }

        /// <summary>
        /// Client id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "clientId")]
        public object ClientId { get; set; }

        /// <summary>
        /// Folder id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "folderId")]
        public int FolderId { get; set; }

        /// <summary>
        /// Report description
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "reportDescription")]
        public string ReportDescription { get; set; }

        /// <summary>
        /// Report id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "reportId")]
        public int ReportId { get; set; }

        /// <summary>
        /// Report name
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "reportName")]
        public string ReportName { get; set; }

        /// <summary>
        /// Report type
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "reportType")]
        public string ReportType { get; set; }

        /// <summary>
        /// User id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; set; }

        /// <summary>
        /// User role
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "userRole")]
        public string UserRole { get; set; }

        /// <summary>
        /// View only user id
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "viewOnlyUserId")]
        public string ViewOnlyUserId { get; set; }

        /// <summary>
        /// View only user role
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "viewOnlyUserRole")]
        public string ViewOnlyUserRole { get; set; }
    }
}
