/*
 * Lists the API scopes of one API resource for a grid, filtered by description text and paged when
 * paging is on. Rows come from the API scope repository reached through the engine manager's
 * identity feature. They are narrowed to ApiResourceGuid and ordered by description. The edit and
 * delete button setters store the clicked key in SelectedKey before raising OnEdit or OnDelete, so
 * handlers read the key from there.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Core;
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Services;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources;

public class EngineApiResourceScopeGridVM : BaseGridVM<GuidString, CarbonApiScope>
{
    public EngineApiResourceEditVM ParentVM { get; set; }
    /// <summary>
    /// Each event starts with an empty handler, so it holds a delegate before anything subscribes.
    /// </summary>
    public event Action OnEdit = () =>
    {
    };

    public event Action OnDelete = () =>
    {
    };


    public event Action OnChanged = () =>
    {
    };

    public EngineApiResourceScopeGridVM()
    {
        IsPaged = true;
        IsLoaded = true;
    }

    public override Task PostLoad()
    {
        Refresh = true;
        return Task.CompletedTask;
    }

    public IApiScopeRepository GetContext()
    {
        return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ApiScopeRepository;
    }
    
    public override CarbonApiScope GetItem(GuidString key)
    {
        return GetContext().Find(key);
    }
    
    public override IEnumerable<CarbonApiScope> GetItems()
    {
        IEnumerable<CarbonApiScope> data = new List<CarbonApiScope>();
        // With no repository, an empty list is returned and Count keeps its previous value.
        if (GetContext() == null)
            return data;

        var res = new List<CarbonApiScope>() as IEnumerable<CarbonApiScope>;
        if (!string.IsNullOrEmpty(FilterText))
        {
            // A non-empty filter keeps only scopes whose description contains the text, still
            // limited to this resource.
            res = GetContext().Where(c =>
                c.Description.Contains(FilterText) && c.ApiResourceGuid == ApiResourceGuid);
        }
        else
        {
            res = GetContext().Where(c => c.ApiResourceGuid == ApiResourceGuid).AsQueryable();
        }

        // Count is taken before paging, so a single page still reports the full number of matches.
        Count = res.Count();

        if (IsPaged)
            data = Paginate(res.OrderBy(x => x.Description));
        else
            data = res.OrderBy(x => x.Description);

        // Raised after every read; the owning view model reacts by raising its own OnChange.
        OnChanged?.Invoke();
        return data;
    }

    public GuidString EditButton
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            // SelectedKey must be set before OnEdit fires because the handlers read it.
            SelectedKey = value;
            OnEdit?.Invoke();
        }
    }

    public GuidString DeleteButton
    {
        get => Get<GuidString>();
        set
        {
            Set(value);
            SelectedKey = value;
            OnDelete?.Invoke();
        }
    }

    public GuidString ApiResourceGuid { get; set; }
}
