/*
 * Chart padding for four sides, serialized under the lowercase JSON names left, right, bottom and
 * top.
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
    public class ChartScoreboardPadding
    {
        /// <summary>
        /// Plain integers with no unit or range enforced here; a side that is never set serializes
        /// as 0.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "left")]
        public virtual int Left { get; set; }

        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "right")]
        public virtual int Right { get; set; }

        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "bottom")]
        public virtual int Bottom { get; set; }

        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "top")]
        public virtual int Top { get; set; }
    }
}
