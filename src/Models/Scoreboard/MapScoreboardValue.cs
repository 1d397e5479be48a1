/*
 * Scoreboard value for maps whose Data is the member-less MapScoreboardData, re-declared with the
 * same serialization attributes.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public class MapScoreboardValue : ScoreboardValue<MapScoreboardData>
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "data")]
        public override MapScoreboardData Data { get; set; }
    }
}
