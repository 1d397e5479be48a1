/*
 * Scoreboard value whose Data is a CalendarScoreboardData; it adds nothing to the generic
 * ScoreboardValue base.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class CalendarScoreboardValue : ScoreboardValue<CalendarScoreboardData>
    {
    }
}
