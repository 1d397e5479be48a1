/*
 * Lists the names of an enum as unpaged entries whose key and text are both the name, and marks
 * the entry equal to Key as selected.
 */
using ElviLor.Models;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Base.Lookup;

public class EnumLookupVM<TEnum> : 
    BaseListVM<string, string> where TEnum : struct, System.IConvertible
{
    public EnumLookupVM()
    {
        IsPaged = false;
        IsLoaded = true;
        IsEnabled = true;

        // Items are built here, when Key is still null, so no entry is marked selected until
        // setting Key or a refresh rebuilds them.
        Items = GetItems();
    }

    public override Task PostLoad()
    {
        // Setting Refresh rebuilds Items after load, picking up any Key already set.
        Refresh = true;

        return Task.CompletedTask;
    }

    public override IEnumerable<ListItemModel<string, string>> GetItems()
    {
        var entities = new List<string>();

        foreach(var item in System.Enum.GetNames(typeof(TEnum)))
        {
            entities.Add(item);
        }

        // Select is deferred, so ToListItemModel runs and reads Key when the returned sequence is
        // enumerated.
        return entities.Select(ToListItemModel);
    }

    public override ListItemModel<string, string> ToListItemModel(string value)
    {
        var model = new ListItemModel<string, string>(value, value);

        // Strings compare ordinally and case-sensitively; a null Key matches no name.
        if(Key == value)
        {
            model.IsSelected = true;
        }

        return model;
    }
}
