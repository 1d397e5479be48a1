/*
 * Legend options for a chart scoreboard value; Show is serialized as JSON "show" and is false
 * unless set.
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
    public class ChartScoreboardLegend
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "show")]
        public virtual bool Show { get; set; }
    }
}
