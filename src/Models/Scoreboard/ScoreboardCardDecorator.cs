/*
 * Optional HTML fragments for nine positions on a scoreboard card: three across the top, left,
 * centre and right, and three across the bottom. ScoreboardValue creates an empty one in its
 * constructor.
 */
using System;

namespace ElviLor.Web.Models.Scoreboard
{
    [Serializable]
    public class ScoreboardCardDecorator
    {
        public virtual string TopLeftHtml { get; set; }

        public virtual string TopCenterHtml { get; set; }

        public virtual string TopRightHtml { get; set; }

        public virtual string LeftHtml { get; set; }

        public virtual string RightHtml { get; set; }

        public virtual string CenterHtml { get; set; }

        public virtual string BottomLeftHtml { get; set; }

        public virtual string BottomCenterHtml { get; set; }

        public virtual string BottomRightHtml { get; set; }
    }
}
