/*
 * Lists the host bindings of one application for a grid, keeping only rows whose ApplicationGuid
 * matches and, when FilterText is set, whose IPv4 address, IPv6 address or type contains that
 * text. GetItems records the total match count, sorts by type and then IPv4 address, and pages the
 * result when IsPaged is on. The edit and delete buttons store the clicked key in SelectedKey and
 * then raise OnEdit or OnDelete, so handlers act on that key. Each query that reaches the
 * repository also raises OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

public class EngineApplicationBindingGridVM : BaseGridVM<GuidString, IApplicationHostBinding>
{
    public event Action OnEdit = () => { };
    public event Action OnDelete = () => { };
    public event Action OnChanged = () => { };
    
    public EngineApplicationEditVM ParentVM { get; set; }
    
    public EngineApplicationBindingGridVM()
    {
        // The grid starts paged; Count stays the total across all pages.
        IsPaged = true;
        IsLoaded = true;
    }
    
    public override Task PostLoad()
    {
        // Setting Refresh after load makes the grid query its items again.
        Refresh = true;
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Resolves the binding repository through the manager's directory feature on each call rather
    /// than caching it.
    /// </summary>
    public IApplicationHostBindingRepository GetContext()
    {
        return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IDirectoryCarbonFeature>().GetContext().ApplicationHostBindingRepository;
    }
    
    public override IApplicationHostBinding GetItem(GuidString key)
    {
        return GetContext().Find(key);
    }
    
    public override IEnumerable<IApplicationHostBinding> GetItems()
    {
        IEnumerable<IApplicationHostBinding> results = new List<IApplicationHostBinding>();

        var context = GetContext();
        // With no repository the grid shows an empty list, and OnChanged is not raised because the
        // method returns here.
        if (context == null) return results;
        
        IEnumerable<IApplicationHostBinding> list = new List<IApplicationHostBinding>();
        
        if (!string.IsNullOrEmpty(FilterText))
        {
            // Null address or type fields are treated as empty text, so such rows match only
            // through another field.
            list = GetContext().Where(c =>
                ((c.IPV4Address ?? "").Contains(FilterText) ||
                (c.IPV6Address ?? "").Contains(FilterText) ||
                (c.Type ?? "").Contains(FilterText)) && 
                c.ApplicationGuid == ApplicationGuid
            );
        }
        else
        {
            list = GetContext().Where(c =>
                c.ApplicationGuid == ApplicationGuid
            ).AsQueryable();
        }
        
        // Counted before paging, so 25 matches shown ten per page still give Count = 25.
        Count = list.Count();
        
        if (IsPaged)
        {
            results = Paginate(list.OrderBy(x => x.Type).ThenBy(x => x.IPV4Address));
        }
        else
        {
            results = list.OrderBy(x => x.Type).ThenBy(x => x.IPV4Address);
        }
        
        OnChanged?.Invoke();
        
        return results;
    }
    
    public GuidString EditButton
    {
        get => Get<GuidString>();
        set
        {
            Set(value);

            // SelectedKey is assigned before OnEdit fires, so handlers read the clicked binding's
            // key.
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

            // As with edit, the key is set first so the delete handler removes the clicked
            // binding.
            SelectedKey = value;
            OnDelete?.Invoke();
        }
    }

    public GuidString ApplicationGuid { get; set; }
}
