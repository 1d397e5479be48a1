/*
 * Lists package stores from the PackageStoreRepository, filtered by FilterText and sorted by name
 * and then by update date. GetItems sets Count to the filtered total before optionally cutting out
 * one page, and each entity is mapped to a list item that marks the current selection, owner, date
 * and enabled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Guids;
using ElviLor.Data.Identity.Services;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.Models;
using ElviLor.Utils;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.PackageStore
{
    public partial class EnginePackageStoreListVM : EngineListVM<IPackageStore>
    {

        #region Constructors

        public EnginePackageStoreListVM(): base()
        {
            IsPaged = true;
            IsLoaded = true;
        }

        #endregion

		#region Data Access
		
		public override IDirectoryRepository<IPackageStore> GetContext()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().PackageStoreRepository;
		}
		
		public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
		{
		    IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();
		    
		    // If there is no repository, an empty list is returned and Count is left unchanged.
		    if (GetContext() == null) return items;
		    
		    IEnumerable<IPackageStore> list = new List<IPackageStore>();
            
            if (!string.IsNullOrEmpty(FilterText))
            {
                // Matching is a case-insensitive substring test under the current culture, and
                // entities with a null Name are excluded; for example, FilterText "pay" matches
                // "Payments Store".
                list = GetContext().Where(x => x.Name != null && x.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase)!= -1);
            }
            else
            {
                list = GetContext().AsQueryable();
            }
            
            // Count is taken from the whole filtered set before paging, so a pager can show the
            // total while only one page is returned.
            Count = list.Count();

            if (IsPaged) {
                // Ordering before paging keeps page contents consistent; UpdatedDate breaks ties
                // between equal names.
                items = Paginate(list.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate));
            } else {
                items = list.OrderBy(x => x.Name)
                            .ThenBy(x => x.UpdatedDate)
                            .Select(ToListItemModel);
            }
		    
			return items;
		}
		
		public DirectoryListItemModel<string> ToListItemModel(IPackageStore entity)
        {            
            // A null Name becomes an empty label, and the item whose guid equals Key is flagged as
            // selected.
            var item = new DirectoryListItemModel<string>(entity.Guid, entity.Name ?? "");
            
            if (Key == entity.Guid)
                item.IsSelected = true;
                
            item.Owner = entity.UpdatedBy;
            item.Date = entity.UpdatedDate;

            // Entities that do not implement IEnabled are always shown as disabled.
            if (entity is IEnabled)
                item.IsEnabled = ((IEnabled)entity).IsEnabled;
            else
                item.IsEnabled = false;

            return item;
        }
        
        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IPackageStore> items)
        {
            // Pages are one-based: with PageSize 10 and currentPage 3, the first 20 items are
            // skipped and the next 10 are mapped.
            return items.Skip((PageSize) * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }
		
		#endregion
    }
}
