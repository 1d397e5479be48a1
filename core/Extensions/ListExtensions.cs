namespace ElviLor.Extensions;

public static class ListExtensions
{
    /// <summary>The index of the first item that matches, or -1.</summary>
    public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
    {
        for (var i = 0; i < list.Count; i++)
        {
            if (predicate(list[i]))
                return i;
        }
        return -1;
    }
}
