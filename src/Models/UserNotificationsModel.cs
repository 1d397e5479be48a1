/*
 * Holds the notification list for the user header: unread count, last update time, items, element
 * id and badge flag. Clone produces a copy whose list and items can change without affecting the
 * original.
 */
using System;
using System.Collections.Generic;
using ElviLor.Notification;
using ElviLor.Web.Models.Base;

namespace ElviLor.Web.Models
{
    [Serializable()]
    public class UserNotificationsModel : BaseModel, ICloneable
    {
        public virtual int UnreadCount { get; set; }
        
        public virtual DateTime LastUpdate { get; set; }

        public virtual IList<UserNotificationModel> Items { get; set; } = new List<UserNotificationModel>();

        public virtual string HtmlID { get; set; }

        public virtual bool ShowBadge { get; set; }

        /// <summary>
        /// Defaults: badge shown, empty list, and the element id "UserNotifications".
        /// </summary>
        public UserNotificationsModel() : base()
        {
            this.ShowBadge = true;
            this.Items = new List<UserNotificationModel>();
            this.HtmlID = "UserNotifications";
        }

        /// <summary>
        /// Copies the scalar fields and fills a new list with each item's own Clone result; because
        /// of the as cast, an item whose Clone returns another type is added as null.
        /// </summary>
        public object Clone()
        {
            UserNotificationsModel ret = new UserNotificationsModel();
            ret.LastUpdate = this.LastUpdate;
            ret.UnreadCount = this.UnreadCount;
            ret.HtmlID = this.HtmlID;
            ret.ShowBadge = this.ShowBadge;

            ret.Items = new List<UserNotificationModel>();

            foreach (UserNotificationModel notification in this.Items)
            {
                ret.Items.Add(notification.Clone() as UserNotificationModel);
            }
            
            return ret;
        }
    }
}
