/*
 * Scoreboard value for raw HTML content; it derives from the string-data ScoreboardValue and adds
 * HtmlContent, serialized as JSON "htmlContent".
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class ContentScoreboardValue : ScoreboardValue
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "htmlContent")]
        public virtual string HtmlContent { get; set; }
    }
}
