/*
 * Scoreboard value for graphs; it only re-declares Data as GraphScoreboardData, repeating the
 * serialization attributes on the override.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public class GraphScoreboardValue : ScoreboardValue<GraphScoreboardData>
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "data")]
        public override GraphScoreboardData Data { get; set; }
    }
}
