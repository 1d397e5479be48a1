namespace ElviLor.Web.ViewModel.Engine.User.Messaging;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.User;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

/// <summary>
/// The folders of the signed-in user's messages with their unread counts; opens a folder, starts a new
/// message and moves a message to another folder.
/// </summary>
public class EngineMessagesSidebarVM : NotifiableVM<EngineMessagesSidebarVM>
{
    /// <summary>The folders by their box Guid.</summary>
    public static readonly Dictionary<GuidString, UserMessagesMenuItem> MenuItems = new[]
    {
        (new GuidString("6b7f3c2e-1d0a-4c55-9a4e-0d1b3f6a7c01"), UserMessageFolder.Inbox, true),
        (new GuidString("6b7f3c2e-1d0a-4c55-9a4e-0d1b3f6a7c02"), UserMessageFolder.Sent, false),
        (new GuidString("6b7f3c2e-1d0a-4c55-9a4e-0d1b3f6a7c03"), UserMessageFolder.Trash, true),
    }.ToDictionary(x => x.Item1, x => new UserMessagesMenuItem { Guid = x.Item1, Text = x.Item2.ToString(), Folder = x.Item2, CanMoveMessages = x.Item3 });

    public static KeyValuePair<GuidString, UserMessagesMenuItem> Inbox => MenuItems.First(x => x.Value.Folder == UserMessageFolder.Inbox);

    public EngineMessagesSidebarVM()
    {
        IsLoaded = true;
        UpdateView();
    }

    /// <summary>The folders with the signed-in user's unread counts.</summary>
    public List<UserMessagesMenuItem> Menu { get => Get<List<UserMessagesMenuItem>>(); private set => Set(value); }

    public string SelectedBoxGuid { get => Get<string>(); set => Set(value); }

    /// <summary>Setting it opens a blank message, each time it is set: a repeated value raises the change too.</summary>
    public bool Compose { get => Get<bool>(); set { if (value == Compose) Changed(() => Compose); else Set(value); } }

    /// <summary>Moves the message (Key) to the folder of the box (Value).</summary>
    public KeyValuePair<GuidString, GuidString> MoveMessage
    {
        get => Get<KeyValuePair<GuidString, GuidString>>();
        set
        {
            if (MenuItems.TryGetValue(value.Value, out var box) && box.CanMoveMessages)
            {
                BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().GetFeature<IUserMessageFeature>().MoveToFolder(value.Key, box.Folder);
                ViewModelItemChanged?.Invoke(this, new VMItemChangedEventArgs { Success = true, Message = $"Message moved to {box.Text}." });
            }
            Set(value);
            UpdateView();
        }
    }

    /// <summary>Counts the unread messages of each folder again and sends the counts.</summary>
    public void UpdateView()
    {
        var feature = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().GetFeature<IUserMessageFeature>();
        Menu = MenuItems.Values.Select(x => new UserMessagesMenuItem
        {
            Guid = x.Guid, Text = x.Text, Folder = x.Folder, CanMoveMessages = x.CanMoveMessages,
            UnreadCount = feature.GetByQuery(m => m.UserMessageFolder == x.Folder && m.LastRead == null).Count()
        }).ToList();
        PushUpdates();
    }
}
