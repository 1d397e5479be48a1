/*
 * Graph payload for a scoreboard value: a list of IGraphNode objects, serialized under the JSON
 * name "nodes" and marked for DataContract and XML serializers.
 */
using ElviLor.Abstractions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class GraphScoreboardData
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "nodes")]
        public virtual IList<IGraphNode> Nodes { get; set; }
    }
}
