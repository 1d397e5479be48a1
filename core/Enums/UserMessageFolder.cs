namespace ElviLor.Enums;

/// <summary>The folder of a user's message.</summary>
public enum UserMessageFolder
{
    Inbox,
    Sent,
    Trash
}
