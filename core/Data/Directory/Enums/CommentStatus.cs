namespace ElviLor.Data.Directory.Enums;

/// <summary>Whether a post takes comments.</summary>
public enum CommentStatus
{
    Open,
    Closed
}
