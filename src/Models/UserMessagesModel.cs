using System;

namespace ElviLor.Web.Models
{
    /// <summary>
    /// Model for the user's messages.
    /// </summary>
    [Serializable]
    public class UserMessagesModel : UserNotificationsModel
    {
        public virtual Int32 Count { get; set; }

        public UserMessagesModel()
        {
            // Every instance starts with HtmlID "UserMessages"; Count starts at zero.
            HtmlID = "UserMessages";
        }
    }
}
