namespace ElviLor.Data.Directory.Enums;

/// <summary>What an item of a media collection is.</summary>
public enum MediaCollectionItemType
{
    File,
    Link
}
