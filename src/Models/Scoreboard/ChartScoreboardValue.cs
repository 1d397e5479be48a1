/*
 * Chart scoreboard value that adds legend and padding objects to the generic base and re-declares
 * Data as ChartScoreboardData.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public class ChartScoreboardValue : ScoreboardValue<ChartScoreboardData>
    {
        /// <summary>
        /// The override repeats the serialization attributes so Data is still written as JSON
        /// "data".
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "data")]
        public override ChartScoreboardData Data { get; set; }

        /// <summary>
        /// Legend and Padding are null unless assigned; nothing here creates defaults for them.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "legend")]
        public virtual ChartScoreboardLegend Legend { get; set; }

        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "padding")]
        public virtual ChartScoreboardPadding Padding { get; set; }
    }
}
