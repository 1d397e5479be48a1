/*
 * Chart payload for a scoreboard value, holding only the chart type string, serialized under the
 * JSON name "type".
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
    public class ChartScoreboardData
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "type")]
        public virtual string Type { get; set; }
    }
}
