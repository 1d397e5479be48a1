/*
 * Calendar payload for a scoreboard value: a list of calendar events, serialized under the JSON
 * name "events" and marked for DataContract and XML serializers too.
 */
using ElviLor.Data.Directory.Entities;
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
    public class CalendarScoreboardData
    {
        [DataMember]
        [XmlAttribute]
        [JsonProperty(PropertyName = "events")]
        public virtual IList<ICalendarEvent> Events { get; set; }
    }
}
