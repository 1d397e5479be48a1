namespace ElviLor.Enums;

/// <summary>How urgent a message to a user is.</summary>
public enum UserMessagePriority
{
    Low,
    Normal,
    High
}
