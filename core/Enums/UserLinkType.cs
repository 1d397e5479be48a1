namespace ElviLor.Enums;

/// <summary>What a link of a user points at.</summary>
public enum UserLinkType
{
    Web,
    Email,
    Phone
}
