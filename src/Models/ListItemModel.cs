namespace ElviLor.Web.Models;

/// <summary>One row of a pick list: its key, its text and whether it is the selected one.</summary>
public class ListItemModel<TKey, TValue>
{
    public ListItemModel(TKey key, TValue value)
    {
        Key = key;
        Value = value;
    }

    public TKey Key { get; set; }

    public TValue Value { get; set; }

    public string Description { get; set; }

    public bool IsSelected { get; set; }

    /// <summary>A short count or label shown beside the text.</summary>
    public string Badge { get; set; }
}
