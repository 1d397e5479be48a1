/*
 * Map payload type with no members, so its instances serialize as an empty object.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    [DataContract(IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class MapScoreboardData
    {
    }
}
