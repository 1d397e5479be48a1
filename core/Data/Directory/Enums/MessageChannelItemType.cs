namespace ElviLor.Data.Directory.Enums;

/// <summary>What an item of a message channel is.</summary>
public enum MessageChannelItemType
{
    Message,
    File
}
