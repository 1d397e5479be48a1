/*
 * Runs the message pane. It lists one page of messages, taken either from the folder chosen in the
 * sidebar or from a text search, and it handles opening, composing a reply or forward, sending,
 * marking and trashing. Actions are bool properties whose setters do the work and call Set at the
 * end. Several actions then call UpdateView, UpdatePaging and UpdateButtons in that order. The
 * order matters because UpdateView reloads Messages and TotalMessages, UpdatePaging derives the
 * page range from TotalMessages, and UpdateButtons reads Messages against the selection.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Messaging;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;
using ElviLor.Identity;
using ElviLor.Identity.Feature;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Linq;

public class EngineMessagesBodyVM : NotifiableVM<EngineMessagesBodyVM>
{
    private readonly IUserMessageFeature _messageFeature;

    /// <summary>
    /// Messages and SelectedMessageGuids are created before PageLength and Page are assigned,
    /// because those two setters already run UpdateView and UpdatePaging. With no search text,
    /// nothing loads unless the box key read at that point is in the sidebar menu. TotalMessages
    /// then stays 0, so PageStart and PageEnd both become 0.
    /// </summary>
    public EngineMessagesBodyVM()
    {
        _messageFeature = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().GetFeature<IUserMessageFeature>();
        IsLoaded = true;
        Messages = new List<UserMessageModel>();
        SelectedMessageGuids = new List<GuidString>();
        PageLength = 50;
        Page = 0;
    }
    public bool SendMessage
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            // Sending needs an open draft; without one the setter only stores the value.
            if (SelectedMessage != null)
            {
                // Recipients, subject, body and attachments come from the draft, and the type and
                // priority are fixed: a normal-priority user message.
                if (_messageFeature.SendMessage(
                    SelectedMessage.Subject,
                    SelectedMessage.Body,
                    SelectedMessage.ToUserGuids.ToArray(),
                    UserMessageType.User,
                    UserMessagePriority.Normal,
                    SelectedMessage.MessageAttachmentGuids,
                    true))
                {
                    SelectedMessage = null;
                    // On success the pane switches to the Inbox. The SelectedBoxGuid setter resets
                    // page, search and selection and reloads before the notice is raised.
                    SelectedBoxGuid = EngineMessagesSidebarVM.Inbox.Key;
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = "Message has been sent."
                    });
                    UpdateView();
                    UpdatePaging();
                    UpdateButtons();
                }
                else
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = "Message has not been sent."
                    });
                }
            }
            // Set runs after the send, whether it succeeded or not, so a listener of SendMessage
            // sees the resulting state.
            Set(value);
        }
    }
    public bool Reply
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            if (SelectedMessage != null)
            {
                // The reply is a clone of the open message with attachments dropped, addressed
                // only to its sender, with the sender left empty and the old body quoted below a
                // separator. For subject "Hi" the reply's subject is "Re: Hi".
                var reply = SelectedMessage.Clone() as UserMessageModel;
                reply.HasAttachments = false;
                reply.MessageAttachmentGuids.Clear();
                reply.MessageAttachments.Clear();
                reply.ToUserGuids.Clear();
                reply.ToUserGuids.Add(SelectedMessage.FromUserGuid);
                reply.FromUserGuid = GuidString.Empty;
                reply.Subject = "Re: " + SelectedMessage.Subject;
                reply.Body = "<br/><br/>------<br/><br/>" + SelectedMessage.Body;
                // The empty box key marks a draft. Its setter clears search, notice and selection
                // and resets the page before the draft replaces SelectedMessage.
                SelectedBoxGuid = GuidString.Empty;
                SelectedMessage = reply;
                NotificationMessage = null;
                Changed(() => SelectedBoxGuid);
                Changed(() => SelectedMessage);
                Changed(() => NotificationMessage);
                PushUpdates();
            }
            Set(value);
        }
    }
    public bool Forward
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            if (SelectedMessage != null)
            {
                // Unlike Reply, a forward keeps the attachment lists and starts with no
                // recipients.
                var forward = SelectedMessage.Clone() as UserMessageModel;
                forward.ToUserGuids.Clear();
                forward.FromUserGuid = GuidString.Empty;
                forward.Subject = "Fwd: " + SelectedMessage.Subject;
                forward.Body = "<br/><br/>------<br/><br/>" + SelectedMessage.Body;
                forward.GetAttachmentContent();
                SelectedMessage = forward;
                NotificationMessage = null;
                SelectedBoxGuid = GuidString.Empty;
                Changed(() => SelectedBoxGuid);
                Changed(() => SelectedMessage);
                Changed(() => NotificationMessage);
                PushUpdates();
            }
            Set(value);
        }
    }

    public List<GuidString> SelectedMessageGuids
    {
        get
        {
            return Get<List<GuidString>>();
        }
        set
        {
            Set(value);
            // Any change to the selection recomputes which mark buttons are shown.
            UpdateButtons();
        }
    }

    public List<KeyValuePair<GuidString, string>> MessagableUsers
    {
        get
        {
            // Every user becomes a key/name pair, with the current user named "Me". Sorting
            // descending on "is current user" puts that entry first, because true sorts after
            // false. The rest follow by name, so the current user plus Bob and Ann gives Me, Ann,
            // Bob.
            var currentUserGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity.UserAccountGuid;
            return BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager()
                .GetFeature<IIdentityCarbonFeature>()
                .GetAllUsers()
                .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Guid == currentUserGuid ? "Me" : x.UserName))
                .OrderByDescending(x => x.Key == currentUserGuid).ThenBy(x => x.Value).ToList();
        }
    }
    public bool ShowMarkAsRead
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
        }
    }
    public bool ShowMarkAsUnRead
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
        }
    }
    public bool MarkAsRead
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            // With a selection only the selected messages change. With none, every message on the
            // current page changes, not the whole folder, because Messages holds one page.
            if (SelectedMessageGuids.Count > 0)
            {
                foreach (var selectedGuid in SelectedMessageGuids)
                {
                    _messageFeature.MarkMessageAsRead(selectedGuid);
                }
            }
            else
            {
                foreach (var message in Messages)
                {
                    _messageFeature.MarkMessageAsRead(message.Guid);
                }
            }
            // Reloading before UpdateButtons lets the buttons reflect the new read states.
            UpdateView();
            UpdateButtons();
            Set(value);
        }
    }
    public bool MarkAsUnRead
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            // Mirrors MarkAsRead: the selection if there is one, otherwise the current page.
            if (SelectedMessageGuids.Count > 0)
            {
                foreach (var selectedGuid in SelectedMessageGuids)
                {
                    _messageFeature.MarkMessageAsUnRead(selectedGuid);
                }
            }
            else
            {
                foreach (var message in Messages)
                {
                    _messageFeature.MarkMessageAsUnRead(message.Guid);
                }
            }
            UpdateView();
            UpdateButtons();
            Set(value);
        }
    }
    public bool MoveToTrash
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            var countSaved = 0;
            var countDeleted = 0;

            // A message already in Trash is deleted for good, and any other is moved to Trash. A
            // selected key not found on the current page gives a null lookup, which is not Trash,
            // so that message is moved.
            if (SelectedMessageGuids.Count > 0)
            {
                foreach (var selectedGuid in SelectedMessageGuids)
                {
                    var sourceMessage = Messages.FirstOrDefault(x => x.Guid == selectedGuid);
                    if (sourceMessage?.UserMessageFolder == UserMessageFolder.Trash)
                    {
                        _messageFeature.DeleteMessage(selectedGuid);
                        countDeleted++;
                    }
                    else
                    {
                        _messageFeature.MoveToFolder(selectedGuid, UserMessageFolder.Trash);
                        countSaved++;
                    }
                }
            }
            else
            {
                foreach (var message in Messages)
                {
                    if (message.UserMessageFolder == UserMessageFolder.Trash)
                    {
                        _messageFeature.DeleteMessage(message.Guid);
                        countDeleted++;
                    }
                    else
                    {
                        _messageFeature.MoveToFolder(message.Guid, UserMessageFolder.Trash);
                        countSaved++;
                    }
                }
            }
            // No notice is raised when nothing was acted on. When both counts are positive the
            // deleted sentence comes first; countDeleted 3 gives "3 messages have been deleted.".
            if (countDeleted > 0 || countSaved > 0)
            {
                var messageText = string.Empty;
                if (countDeleted > 0)
                {
                    messageText += $"{countDeleted} message{(countDeleted > 1 ? "s" : "")} have been deleted.";
                }
                if (countSaved > 0)
                {
                    messageText += $"{countSaved} message{(countSaved > 1 ? "s" : "")} have been moved to Trash.";
                }
                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = messageText
                });
            }
            UpdateView();
            UpdatePaging();
            UpdateButtons();
            Set(value);
        }
    }
    public GuidString SelectedBoxGuid
    {
        get
        {
            return Get<GuidString>();
        }
        // Switching folders clears any search text, notice and selection, goes back to the first
        // page, then reloads the list.
        set
        {
            Set(value);
            // Page is written through Set rather than its property, so its reloading setter is
            // skipped. The one reload happens below, after search text and selection are cleared.
            Set(0, nameof(Page));
            SearchText = null;
            NotificationMessage = null;
            SelectedMessageGuids.Clear();
            Changed(() => SearchText);
            Changed(() => NotificationMessage);
            Changed(() => SelectedMessageGuids);
            UpdateView();
            UpdatePaging();
            UpdateButtons();
        }
    }
    public GuidString SelectedMessageGuid
    {
        get
        {
            return Get<GuidString>();
        }
        set
        {
            // Opening a message replaces any multi-selection with just that message and drops
            // search text and notice. An empty key closes the message. A key the feature cannot
            // find leaves SelectedMessage unchanged while the selection stays empty.
            SelectedMessageGuids.Clear();
            NotificationMessage = null;
            SearchText = null;
            if (value.IsEmpty)
            {
                SelectedMessage = null;
            }
            else
            {
                var message = _messageFeature.GetMessageByGuid(value, true);
                if (message != null)
                {
                    SelectedMessageGuids.Add(value);
                    SelectedMessage = new UserMessageModel(message);
                    HeaderText = "View Message";
                    Changed(() => HeaderText);
                }
            }
            Changed(() => SearchText);
            Changed(() => NotificationMessage);
            Changed(() => SelectedMessageGuids);
            Changed(() => SelectedMessage);
            PushUpdates();
            // Set runs after the message is loaded, so listeners of SelectedMessageGuid see it.
            Set(value);
        }
    }
    public UserMessageModel SelectedMessage
    {
        get
        {
            return Get<UserMessageModel>();
        }
        set
        {
            Set(value);
        }
    }

    public int PageLength
    {
        get
        {
            return Get<int>();
        }
        set
        {
            // Every assignment reloads list and paging and pushes updates, including the ones made
            // in the constructor.
            Set(value);
            UpdateView();
            UpdatePaging();
            PushUpdates();
        }
    }
    public int Page
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
            UpdateView();
            UpdatePaging();
            PushUpdates();
        }
    }
    public int PageStart
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
        }
    }
    public int PageEnd
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
        }
    }
    public int TotalMessages
    {
        get
        {
            return Get<int>();
        }
        set
        {
            Set(value);
        }
    }
    public bool NextPage
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
            // Advancing stops once the last shown message is the last one. With 120 messages at 50
            // per page, page 2 shows 101 to 120, so PageEnd equals TotalMessages and Page stays 2.
            // The Page += 1 assignment already reloads through the Page setter.
            if (PageEnd != TotalMessages)
            {
                Page += 1;
                UpdateView();
                UpdatePaging();
                PushUpdates();
            }
        }
    }

    public bool PreviousPage
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
            // Page never goes below 0.
            if (Page > 0)
            {
                Page -= 1;
                UpdateView();
                UpdatePaging();
                PushUpdates();
            }
        }
    }
    /// <summary>
    /// Set only by UpdatePaging; assigning it runs no navigation, unlike NextPage and PreviousPage.
    /// </summary>
    public bool FirstPage
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
        }
    }
    public bool LastPage
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
        }
    }
    public List<UserMessageModel> Messages
    {
        get
        {
            return Get<List<UserMessageModel>>();
        }
        set
        {
            Set(value);
        }
    }
    public string HeaderText
    {
        get
        {
            return Get<string>();
        }
        set
        {
            Set(value);
        }
    }
    public string SearchText
    {
        get
        {
            return Get<string>();
        }
        set
        {
            Set(value);
        }
    }

    public bool Search
    {
        get
        {
            return Get<bool>();
        }
        set
        {
            Set(value);
            // A new search starts on the first page.
            Set(0, nameof(Page));
            UpdateView();
            UpdatePaging();
            UpdateButtons();
        }
    }

    public void UpdateView()
    {
        // Search text takes priority over the folder. Matching is case-insensitive on subject,
        // body or creator, over whatever GetByQuery returns, regardless of the selected box.
        if (!string.IsNullOrEmpty(SearchText))
        {
            var query = _messageFeature.GetByQuery(x => x.Subject.ToLower().Contains(SearchText.ToLower()) ||
                x.Body.ToLower().Contains(SearchText.ToLower()) ||
                x.CreatedBy.ToLower().Contains(SearchText.ToLower()));
            // TotalMessages counts every match before paging. The page is then taken newest first,
            // so Page 2 with PageLength 50 skips 100 and takes up to 50.
            TotalMessages = query.Count();
            var messages = query.OrderByDescending(x => x.CreatedDate)
                .Skip(Page * PageLength).Take(PageLength).ToList();
            Messages = messages.Select(x => new UserMessageModel(x)).ToList();
        }
        else if (EngineMessagesSidebarVM.MenuItems.TryGetValue(SelectedBoxGuid, out var menuItem))
        {
            // The sidebar menu maps the box key to a folder, and the feature pages that folder and
            // reports its total through the out value. A key missing from the menu leaves Messages
            // and TotalMessages unchanged, though both are still flagged as changed below.
            var messages = _messageFeature.GetByType(UserMessageType.User, menuItem.Folder, out var total, Page, PageLength);
            TotalMessages = total;
            Messages = messages.Select(x => new UserMessageModel(x)).ToList();
        }
        Changed(() => TotalMessages);
        Changed(() => Messages);
    }

    public void UpdatePaging()
    {
        // PageStart is 1-based and PageEnd inclusive, both capped at TotalMessages. Page 1 with
        // PageLength 50 and 120 messages gives 51 to 100. With no messages both are 0, which also
        // counts as the last page.
        PageStart = Math.Min((Page * PageLength) + 1, TotalMessages);
        PageEnd = Math.Min(PageStart + PageLength - 1, TotalMessages);
        if (Page <= 0)
        {
            FirstPage = true;
        }
        else
        {
            FirstPage = false;
        }

        // This is the same test NextPage uses to refuse advancing.
        if (PageEnd == TotalMessages)
        {
            LastPage = true;
        }
        else
        {
            LastPage = false;
        }
        Changed(() => FirstPage);
        Changed(() => LastPage);
        Changed(() => PageStart);
        Changed(() => PageEnd);
    }

    public void UpdateButtons()
    {
        // Only selected messages on the current page count. A mixed selection shows both buttons,
        // and an empty selection shows neither.
        ShowMarkAsRead = false;
        ShowMarkAsUnRead = false;
        foreach (var message in Messages.Where(x => SelectedMessageGuids.Any(y => y == x.Guid)))
        {
            if (message.IsRead)
            {
                ShowMarkAsUnRead = true;
            }
            if (!message.IsRead)
            {
                ShowMarkAsRead = true;
            }
        }
        Changed(() => ShowMarkAsRead);
        Changed(() => ShowMarkAsUnRead);
        PushUpdates();
    }
}
