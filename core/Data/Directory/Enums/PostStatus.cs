namespace ElviLor.Data.Directory.Enums;

/// <summary>Whether a post is published.</summary>
public enum PostStatus
{
    Draft,
    Publish
}
