using ElviLor.Notification;
using Microsoft.AspNetCore.SignalR;

namespace ElviLor.Web.Hubs;

/// <summary>Pushes a notification as "Notify" to every connection of its user on UserNotificationHub.</summary>
public class UserNotificationSender : IUserNotificationHub
{
    private readonly IHubContext<UserNotificationHub> _hub;

    public UserNotificationSender(IHubContext<UserNotificationHub> hub)
    {
        _hub = hub;
    }

    public void Notify(UserNotificationModel notification)
    {
        _hub.Clients.Group(UserNotificationHub.GroupOf(notification.UserName)).SendAsync("Notify", notification);
    }
}
