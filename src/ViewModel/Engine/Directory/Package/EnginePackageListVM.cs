/*
 * Builds the package list from the directory package repository. Packages are optionally narrowed
 * to names containing FilterText, counted into Count, sorted by name and then by last update date,
 * and turned into rows by ToListItemModel. When paging is on, the sorted sequence is sliced by
 * PageSize and the current page before conversion, so only the visible rows are built.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ElviLor.Managers.Engine;
using ElviLor.Features.Directory;
using ElviLor.Managers;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.ViewModel.Base.List;
using ElviLor.Web.Models;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Package
{
    public class EnginePackageListVM : EngineListVM<IPackage>
    {
        public EnginePackageListVM()
        {
            IsPaged = true;
            IsLoaded = true;
       }
        
       public override IDirectoryRepository<IPackage> GetContext()
       {
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PackageRepository;
       }

       public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
           IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();
           
           // A missing repository yields the empty list instead of a query.
           if(GetContext() == null)
           {
               return items;
           }
           
           IEnumerable<IPackage> entities = new List<IPackage>();

            if(!string.IsNullOrEmpty(FilterText))
            {
                // A case-insensitive substring test in the current culture, so filter "box" keeps
                // "Toolbox" and "BOXES"; packages with a null name are left out.
                entities = GetContext().Where(x => x.Name != null && x.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1);
            }
            else
            {
                entities = GetContext().AsQueryable();
            }
                
                // Count is taken from the filtered set before paging, so it is the total number of
                // matches, not the size of the page.
                Count = entities.Count();
                
                if(IsPaged) 
                {
                    items = Paginate(entities.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate));
                }
                else
                {
                    items = entities.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate).Select(ToListItemModel);
                }
            
            return items;
        }

        public DirectoryListItemModel<string> ToListItemModel(IPackage entity)
        {
            // A null name becomes an empty label.
            var item = new DirectoryListItemModel<string>(entity.Guid, entity.Name ?? ""); 
            
            // The row whose guid equals the current Key is flagged as selected.
            if(Key == entity.Guid)
            {
                item.IsSelected = true;
            }

            item.Owner = entity.UpdatedBy;
            item.Date = entity.UpdatedDate; 

            // Entities that do not implement IEnabled are shown as disabled.
            if(entity is IEnabled isEnabled)
            {
                item.IsEnabled = isEnabled.IsEnabled;
            }
            else 
            {
                item.IsEnabled = false;
            }
            return item;
        }

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IPackage> items)
        {
            // Pages are 1-based: with PageSize 10 and currentPage 3, 20 rows are skipped and the
            // next 10 are converted.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }       
    }
}
