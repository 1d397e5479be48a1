using ElviLor.Utils;
using ElviLor.ViewModel.Attributes;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.List;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviLor.Web.ViewModel.Base.Lookup
{
    public class CharacterSetLookupVM : BaseListVM<string, string>
    {
        public CharacterSetLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
            IsEnabled = true;
            // The items are built here, when Key is still null; setting Key or Refresh rebuilds
            // them, which marks the entry of the current Key.
            Items = GetItems();
        }

        public override Task PostLoad()
        {
            Refresh = true;
            return Task.CompletedTask;
        }

        public override IEnumerable<ListItemModel<string, string>> GetItems()
        {
            var items = new List<ListItemModel<string, string>>();

            // Order follows the enumeration of CharacterSetMap.Map.Keys. The key serves as both
            // key and value, the description reads "<map value> (<key>)", and the entry of the
            // current Key is marked selected.
            foreach (var encodingName in CharacterSetMap.Map.Keys)
            {
                var entry = ToListItemModel(encodingName);
                entry.Description = CharacterSetMap.Map[encodingName] + " (" + encodingName + ")";
                items.Add(entry);
            }

            return items;
        }

        public override ListItemModel<string, string> ToListItemModel(string value)
        {
            var entry = new ListItemModel<string, string>(value, value);
            // Selected only on exact, case-sensitive equality with Key.
            if (this.Key  == value) entry.IsSelected = true;
            return entry;
        }
    }
}
