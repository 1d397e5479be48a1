namespace ElviLor.Models;

/// <summary>
/// The pager's state under the client pager's names. The browser sets currentPage on this
/// instance, and the setter calls OnPage so the list loads that page.
/// </summary>
public class PaginationModel
{
    private int _currentPage = 1;

    public int maxPages { get; set; }

    public int pageSize { get; set; }

    public int totalCount { get; set; }

    public int currentPage
    {
        get => _currentPage;
        set
        {
            _currentPage = value;
            OnPage?.Invoke();
        }
    }

    [Newtonsoft.Json.JsonIgnore]
    public Action OnPage { get; set; }
}
