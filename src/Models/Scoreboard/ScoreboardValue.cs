/*
 * Non-generic scoreboard value whose Data is a plain string.
 */
using System;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public class ScoreboardValue : ScoreboardValue<string>
    {
    }
}
