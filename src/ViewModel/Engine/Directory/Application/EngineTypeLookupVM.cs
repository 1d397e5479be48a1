/*
 * Supplies an unpaged, fixed list of the two binding types, HTTP and HTTPS, using each value as
 * both key and text. The item whose value equals Key is marked selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.Directory.Application;

public class EngineTypeLookupVM : BaseListVM<string, string>
{
    public EngineTypeLookupVM()
    {
        IsPaged = false;
        IsLoaded = true;
    }

    public override Task PostLoad()
    {
        Refresh = true;
        return Task.CompletedTask;
    }

    public override IEnumerable<ListItemModel<string, string>> GetItems()
    {
        var items = new List<string>
        {
            "HTTP", "HTTPS"
        };
        
        return items.Select(ToListItemModel);
    }

    public override ListItemModel<string, string> ToListItemModel(string value)
    {
        var item = new ListItemModel<string, string>(value, value);

        // String equality here is case-sensitive, so a Key of "http" selects nothing.
        if (Key == value)
        {
            item.IsSelected = true;
        }
        
        return item;
    }
}
