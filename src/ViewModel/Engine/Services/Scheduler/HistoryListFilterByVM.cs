/*
 * Supplies the run-outcome filter choices for the history list: a fixed, unpaged set of four
 * options, Any, Success, Fail and In Progress, with Any selected at first. GetItems builds the
 * list on first call and returns the same cached list afterwards. ToListItemModel turns a single
 * value into an item that is marked selected when it equals the current Key.
 */
using System.Collections.Generic;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.List;

namespace ElviLor.Web.ViewModel.Engine.Services.Scheduler;

public class HistoryListFilterByVM : BaseListVM<string, string>
{
    private List<ListItemModel<string, string>> _items;


    public HistoryListFilterByVM()
    {
        IsPaged = false;
        IsLoaded = true;
        IsEnabled = true;
        Refresh = true;
    }

    public override IEnumerable<ListItemModel<string, string>> GetItems()
    {
        if (_items is null)
        {
            _items = new List<ListItemModel<string, string>>();

            _items.Add(new ListItemModel<string, string>("Any", "Any") {IsSelected = true});

            _items.Add(new ListItemModel<string, string>("Success", "Success"));

            _items.Add(new ListItemModel<string, string>("Fail", "Fail"));

            _items.Add(new ListItemModel<string, string>("InProgress", "In Progress"));
        }

        return _items;
    }

    public override ListItemModel<string, string> ToListItemModel(string value)
    {
        var model = new ListItemModel<string, string>(value, value);
        // The comparison is an exact, case-sensitive string match.
        if (Key == value) model.IsSelected = true;
        return model;
    }
}
