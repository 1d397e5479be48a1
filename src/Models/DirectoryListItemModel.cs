using ElviLor.Abstractions.Types;

namespace ElviLor.Web.Models;

/// <summary>A pick-list row for a directory record, with who changed it last and whether it is enabled.</summary>
public class DirectoryListItemModel<TValue> : ListItemModel<GuidString, TValue>
{
    public DirectoryListItemModel(GuidString key, TValue value) : base(key, value)
    {
    }

    public string Owner { get; set; }

    public DateTime Date { get; set; }

    public bool IsEnabled { get; set; }
}
