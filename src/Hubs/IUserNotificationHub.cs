/*
 * Declares one operation that delivers a single user notification model.
 */
using ElviLor.Notification;

namespace ElviLor.Web.Hubs;

public interface IUserNotificationHub
{
    void Notify(UserNotificationModel notification);
}
