/*
 * Serializable list of scoreboard display kinds, each labelled through a localized display name.
 */
using ElviLor.Abstractions.Attributes;
using System;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public enum ScoreboardType
    {
        /// <summary>
        /// Values are implicit, from Value at 0 to Content at 5.
        /// </summary>
        [LocalizedDisplay(Name = "Value")]
        Value,

        [LocalizedDisplay(Name = "Chart")]
        Chart,

        [LocalizedDisplay(Name = "Graph")]
        Graph,

        [LocalizedDisplay(Name = "Map")]
        Map,

        [LocalizedDisplay(Name = "Calendar")]
        Calendar,

        [LocalizedDisplay(Name = "Content")]
        Content
    }
}
