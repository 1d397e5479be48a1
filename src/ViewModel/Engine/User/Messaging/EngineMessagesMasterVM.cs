/*
 * Ties the messaging sidebar and body view models together by listening to each one's property
 * changes and calling into the other. Choosing a box, moving a message or composing in the sidebar
 * updates the body. Opening, marking, trashing or sending in the body refreshes the sidebar and
 * resets the body header. Sidebar notices are passed on through the body's ViewModelItemChanged,
 * and GetSubVM hands out these same two instances by type name.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Messaging;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using System;
using System.Linq;

public class EngineMessagesMasterVM : NotifiableVM<EngineMessagesMasterVM>
{
    private readonly EngineMessagesBodyVM _bodyVM;
    private readonly EngineMessagesSidebarVM _sidebarVM;
    public EngineMessagesMasterVM()
    {
        _sidebarVM = ServiceLocator.Current.GetInstance<EngineMessagesSidebarVM>();
        _bodyVM = ServiceLocator.Current.GetInstance<EngineMessagesBodyVM>();

        _sidebarVM.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(EngineMessagesSidebarVM.SelectedBoxGuid))
            {
                // The box is set first so the list reloads for it. The header then takes that
                // box's menu text, and any open message is closed.
                _bodyVM.SelectedBoxGuid = GuidString.Parse(_sidebarVM.SelectedBoxGuid);
                _bodyVM.HeaderText = _sidebarVM.Menu.First(x => x.Guid == _bodyVM.SelectedBoxGuid).Text;
                _bodyVM.SelectedMessage = null;
                _bodyVM.PushUpdates();
            }
            else if (e.PropertyName == nameof(EngineMessagesSidebarVM.MoveMessage))
            {
                _bodyVM.UpdateView();
                _bodyVM.UpdatePaging();
                _bodyVM.UpdateButtons();
                PushUpdates();
            }
            else if (e.PropertyName == nameof(EngineMessagesSidebarVM.Compose))
            {
                // Compose opens an empty draft under the empty box key, as Reply and Forward do.
                _bodyVM.SelectedBoxGuid = GuidString.Empty;
                _bodyVM.SelectedMessage = new UserMessageModel();
                _bodyVM.NotificationMessage = null;
                _bodyVM.HeaderText = "Compose";
                _bodyVM.PushUpdates();
            }
        };
        _sidebarVM.ViewModelItemChanged += (sender, args) =>
        {
            _bodyVM.ViewModelItemChanged(this, new VMItemChangedEventArgs
            {
                Success = args.Success,
                Message = args.Message
            });
        };
        _bodyVM.PropertyChanged += (sender, e) =>
        {
            if (
                e.PropertyName == nameof(EngineMessagesBodyVM.SelectedMessageGuid)
                || e.PropertyName == nameof(EngineMessagesBodyVM.MarkAsRead)
                || e.PropertyName == nameof(EngineMessagesBodyVM.MarkAsUnRead)
                || e.PropertyName == nameof(EngineMessagesBodyVM.MoveToTrash)
                || e.PropertyName == nameof(EngineMessagesBodyVM.SendMessage))
            {
                // The header returns to the box's menu text, or null when no menu entry matches
                // the box key.
                _bodyVM.HeaderText = _sidebarVM.Menu.FirstOrDefault(x => x.Guid == _bodyVM.SelectedBoxGuid)?.Text;
                _sidebarVM.UpdateView();
            }
            // The list is reloaded after each of those actions, also when one is repeated with
            // the same value (which raises no change of its own), so the counts follow it.
            else if (e.PropertyName == nameof(EngineMessagesBodyVM.Messages))
            {
                _sidebarVM.UpdateView();
            }
        };
    }
    public override BaseVM GetSubVM(string vmTypeName)
    {
        if (vmTypeName == typeof(EngineMessagesSidebarVM).Name)
        {
            return _sidebarVM;
        }
        else if (vmTypeName == typeof(EngineMessagesBodyVM).Name)
        {
            return _bodyVM;
        }
        // Unknown names fall through to the base lookup.
        return base.GetSubVM(vmTypeName);
    }
}

/// <summary>
/// Sidebar menu entry carrying the folder it shows, its unread count and a CanMoveMessages flag
/// that starts false.
/// </summary>
[Serializable]
public class UserMessagesMenuItem : MenuItemModel
{
    public UserMessagesMenuItem() : base()
    {
        CanMoveMessages = false;
    }
    public UserMessageFolder Folder { get; set; }
    public int UnreadCount { get; set; }
    public bool CanMoveMessages { get; set; }
}
