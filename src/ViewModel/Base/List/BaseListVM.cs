/*
 * Provides a paged, filterable list view-model whose entries are ListItemModel pairs of a key and
 * display text, built by the overridable GetItems and, when paging, by Paginate through the
 * abstract ToListItemModel. The non-generic variant keys named directory entities by Guid and
 * shows their Name. Selection runs two ways. Setting Key rebuilds Items and looks up the matching
 * entry's Value, while setting SelectedKey looks the key up in the current Items and, if found,
 * hands it to Key. Refresh, Filter, ClearFilter, the page event and ExecuteVMCommand all reload
 * the list and resync the pager.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Models;
using ElviLor.Web.Events;
using ElviLor.Web.Extensions;
using ElviLor.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ElviLor.Web.ViewModel.Base.List;

public abstract class BaseListVM : 
    BaseListVM<GuidString, INamedDirectoryEntity>
{
    public override ListItemModel<GuidString, string> ToListItemModel(INamedDirectoryEntity entity)
    {
        return new ListItemModel<GuidString, string>(entity.Guid, entity.Name);
    }
}

public abstract class BaseListVM<TKey, TItemType> : NotifiableVM<BaseListVM<TKey, TItemType>>
     where TKey : IEquatable<TKey>
{
    public BaseListVM()
    {
        Items = new List<ListItemModel<TKey, string>>();

        IsPaged = true;
        IsEnabled = true;

        Pagination = new PaginationModel()
        {
            maxPages = 10,
            pageSize = _recordsPerPage
        };

        Pagination.OnPage += () =>
        {
            // Rebuilt before UpdatePagination so any Count set while loading reaches the pager.
            Items = GetItems();

            UpdatePagination();
            PushUpdates();
        };
    }

    private int _recordsPerPage = 10;

    #region Methods

    public virtual ListItemModel<TKey, string> GetItem(TKey key)
    {
        // Linear search of the current Items by Key.Equals, returning the first match or null; it
        // does not reload, so a key outside the current page or filter is not found.
        foreach(var item in Items)
        {
            if(item.Key.Equals(key))
            {
                return item;
            }
        }

        return null;
    }

    public virtual IEnumerable<ListItemModel<TKey, string>> GetItems()
    {
        return new List<ListItemModel<TKey, string>>();
    }

    #endregion

    #region Properties
    /// <summary>
    /// Setting the key (as an editor's binding does when it opens a record) rebuilds Items, so the
    /// mark follows it, and shows its item as the selection.
    /// </summary>
    public TKey Key
    {
        get => Get<TKey>();
        set
        {
            Set(value);

            Items = GetItems();
            // Stores SelectedKey under its name without running its setter, which would call back
            // into Key.
            Set(value, nameof(SelectedKey));
            // Null when the key is not among the rebuilt Items.
            Value = GetItem(value)?.Value;

            PushUpdates();
        }
    }

    public TKey SelectedKey 
    { 
        get => Get<TKey>();
        set
        {
            Set(value);
            
            var item = GetItem(value);

            // Only a key present in the current Items moves the selection; assigning Key runs its
            // setter, which rebuilds Items and sets Value, before Value is set again from the
            // found entry.
            if(item is not null)
            {
                Key = item.Key;
                Value = item.Value;

                Changed(() => Key);
                Changed(() => Value);

                PushUpdates();
            }
        }
    }
    
    public object Value { get => Get<object>(); set => Set(value); }

    public string FilterText { get => Get<string>(); set => Set(value); }

    public PaginationModel Pagination { get => Get<PaginationModel>(); set => Set(value); }

    public bool IsPaged { get => Get<bool>(); set => Set(value); }

    public bool IsEnabled { get => Get<bool>(); set => Set(value); }

    public int PageSize 
    { 
        get => _recordsPerPage; 
        
        set 
        { 
            _recordsPerPage = value;
            
            // Written through so Paginate and the pager share one size.
            Pagination.pageSize = _recordsPerPage;
        } 
    }

    public int Count { get => Get<int>(); set => Set(value); }

    public void UpdatePagination()
    {
        Pagination.pageSize = PageSize;
        Pagination.totalCount = Count;

        Changed(() => Pagination);
    }

    public bool Filter 
    {
        get => Get<bool>();
        
        set 
        {
            Set(value);

            Items = GetItems();

            UpdatePagination();
            PushUpdates();
        }
    }

    public bool ClearFilter
    {
        get => Get<bool>();

        set
        {
            Set(value);

            // Cleared before reloading so GetItems runs without the old filter text.
            FilterText = null;
            Items = GetItems();

            UpdatePagination();
            PushUpdates();
        }
    }

    public bool Refresh
    {
        get => Get<bool>();

        set
        {
            Set(value);

            Items = GetItems();

            UpdatePagination();
            PushUpdates();
        }
    }

    public IEnumerable<ListItemModel<TKey, string>> Items { get => Get<IEnumerable<ListItemModel<TKey, string>>>(); set => Set(value); }
    #endregion

    public override void ExecuteVMCommand(ViewModelCommandEventArgs args)
    {
        // Matched case-insensitively against property names; non-string or unknown commands do
        // nothing.
        if(nameof(Refresh).Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
        {
            Refresh = true;
            return;
        }

        if (nameof(ClearFilter).Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
        {
            ClearFilter = true;
            return;
        }

        if (nameof(Filter).Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
        {
            Filter = true;
            return;
        }
    }

    #region Protected Methods
    public virtual IEnumerable<ListItemModel<TKey, string>> Paginate(IEnumerable<TItemType> items)
    {
        var models = new List<ListItemModel<TKey, string>>();

        // With page size 5 on page 2 this skips 5 and converts items 6 to 10; only the page slice
        // is converted.
        foreach(var item in items.Skip(_recordsPerPage * (Pagination.currentPage - 1)).Take(_recordsPerPage))
        {
            models.Add(ToListItemModel(item));
        }

        return models;
    }

    /// <summary>
    /// Maps one source item to its key and display text; Paginate calls it once per item on the
    /// page.
    /// </summary>
    public abstract ListItemModel<TKey, string> ToListItemModel(TItemType entity);

    #endregion
}
