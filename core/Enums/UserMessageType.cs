namespace ElviLor.Enums;

/// <summary>Who a message to a user comes from.</summary>
public enum UserMessageType
{
    User,
    System
}
