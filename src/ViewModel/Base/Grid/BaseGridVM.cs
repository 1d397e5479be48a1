/*
 * Provides a paged, filterable grid view-model whose rows come from the overridable GetItems and
 * whose selection is resolved through GetItem, plus two closed variants that fix the key to
 * GuidString for directory entities and for entities. Reloads follow one path. The page event of
 * Pagination, or setting Refresh, Filter or ClearFilter (which ExecuteVMCommand does for matching
 * command names), rebuilds Items, copies PageSize and Count into Pagination and pushes updates.
 * The PageSize setter keeps PageSize and Pagination.pageSize together, and Paginate slices by that
 * size and the current page. The base GetItems yields an empty list and GetItem returns default,
 * so subclasses supply the data.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Models;
using ElviLor.Web.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ElviLor.Web.ViewModel.Base.Grid;

public abstract class DirectoryEntityGridVM : 
    BaseGridVM<GuidString, IDirectoryEntity>
{
    protected DirectoryEntityGridVM() : base()
    {
        
    }
}

public abstract class EntityGridVM :
    BaseGridVM<GuidString, IEntity>
{
    protected EntityGridVM() : base()
    {
        
    }
}

public abstract class BaseGridVM<TKey, TItemType> : NotifiableVM<BaseGridVM<TKey, TItemType>>
     where TKey : IEquatable<TKey>
{
    public BaseGridVM()
    {
        Items = new List<TItemType>();

        IsPaged = true;
        IsEnabled = true;

        // _recordsPerPage is initialised before the constructor body runs, so the pager starts
        // with a page size of 10.
        Pagination = new PaginationModel()
        {
            maxPages = 10,
            pageSize = _recordsPerPage
        };

        // Items is rebuilt before UpdatePagination, so any Count an override sets while loading is
        // the value copied into the pager.
        Pagination.OnPage += () =>
        {
            Items = GetItems();

            UpdatePagination();

            PushUpdates();
        };
    }

    private int _recordsPerPage = 10;

    #region Methods

    public virtual TItemType GetItem(TKey key)
    {
        return default(TItemType);
    }

    public virtual IEnumerable<TItemType> GetItems()
    {
        return new List<TItemType>();
    }

    #endregion

    #region Properties
    public TKey Key { get => Get<TKey>(); set => Set(value); }

    public TKey SelectedKey 
    { 
        get => Get<TKey>();
        set
        {
            Set(value);
            
            // Key and Value move only when GetItem finds something; for a reference item type the
            // base GetItem returns null, so only SelectedKey changes.
            var item = GetItem(value);

            if(item is not null)
            {
                Key = value;
                Value = item;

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
            // Also written through to Pagination, so Paginate and the pager always use the same
            // size.
            _recordsPerPage = value;
            
            Pagination.pageSize = _recordsPerPage;
        } 
    }

    public int Count { get => Get<int>(); set => Set(value); }

    private void UpdatePagination()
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
            // Any assigned value, true or false, triggers the reload, so the property works as a
            // bindable command.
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

            // Cleared before reloading so an override of GetItems that reads FilterText sees null.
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

    public IEnumerable<TItemType> Items { get => Get<IEnumerable<TItemType>>(); set => Set(value); }
    #endregion

    public override void ExecuteVMCommand(ViewModelCommandEventArgs args)
    {
        // Command names are matched case-insensitively, so "refresh" sets Refresh; a non-string
        // command becomes null and matches nothing, and unknown names are ignored.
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
    public virtual IEnumerable<TItemType> Paginate(IEnumerable<TItemType> items)
    {
        // Skips (currentPage - 1) pages of _recordsPerPage items: with size 10 on page 3 it skips
        // 20 and takes items 21 to 30.
        return items.Skip(_recordsPerPage * (Pagination.currentPage - 1)).Take(_recordsPerPage);
    }
    #endregion
}
