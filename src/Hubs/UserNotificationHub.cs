using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace ElviLor.Web.Hubs;

/// <summary>
/// The hub a signed-in user's browser connects to for notifications; each connection joins the
/// group of its user's name.
/// </summary>
public class UserNotificationHub : Hub
{
    public static string GroupOf(string userName) => "user:" + userName?.ToLowerInvariant();

    public override async Task OnConnectedAsync()
    {
        var name = Context.User?.Identity?.Name;
        if (!string.IsNullOrEmpty(name))
            await Groups.AddToGroupAsync(Context.ConnectionId, GroupOf(name));
        await base.OnConnectedAsync();
    }
}
