/*
 * Describes one entry of a user menu: either a link with title, location, icon and badge, or a
 * divider.
 */
using System;

namespace ElviLor.Web.Models
{
    public class UserMenuItem
    {
        public virtual Boolean IsDivider { get; set; }

        public virtual String Title { get; set; }

        public virtual String Location { get; set; }

        public virtual String Icon { get; set; }

        public virtual String Badge { get; set; }

        /// <summary>
        /// Builds a divider entry and leaves its other members null.
        /// </summary>
        public static UserMenuItem CreateDivider()
        {
            return new UserMenuItem { IsDivider = true };
        }
    }
}
