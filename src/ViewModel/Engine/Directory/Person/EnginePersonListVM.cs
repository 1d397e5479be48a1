/*
 * Builds the person list from the directory person repository. All persons are counted into Count,
 * ordered by last update date, and converted to rows by ToListItemModel. When paging is on, the
 * ordered sequence is sliced before conversion. Each row is labelled with the person's contact
 * guid rather than a name.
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

namespace ElviLor.Web.ViewModel.Engine.Directory.Person
{
    public class EnginePersonListVM : EngineListVM<IPerson>
    {
        public EnginePersonListVM()
        {
            IsPaged = true;
            IsLoaded = true;
       }
        
       public override IDirectoryRepository<IPerson> GetContext()
       {
            return 
                 GetManager<ICarbonManagerAdapter>()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .PersonRepository;
       }

       public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
           IEnumerable<DirectoryListItemModel<string>> items = new List<DirectoryListItemModel<string>>();
           
           // No repository means an empty result.
           if(GetContext() == null)
           {
               return items;
           }
           
           IEnumerable<IPerson> entities = new List<IPerson>();

           entities = GetContext().AsQueryable();
                
                // Count covers every person, not only the current page.
                Count = entities.Count();
                
                if(IsPaged) 
                {
                    items = Paginate(entities.OrderBy(x => x.UpdatedDate));
                }
                else
                {
                    items = entities.OrderBy(x => x.UpdatedDate).Select(ToListItemModel);
                }
            
            return items;
        }

        public DirectoryListItemModel<string> ToListItemModel(IPerson entity)
        {
            // The row label is the contact guid's string form.
            var item = new DirectoryListItemModel<string>(entity.Guid,$"{entity.ContactGuid}"); 
            
            // Marks the row matching the current Key as selected.
            if(Key == entity.Guid)
            {
                item.IsSelected = true;
            }

            item.Owner = entity.UpdatedBy;
            item.Date = entity.UpdatedDate; 

            // Rows for entities without IEnabled are shown disabled.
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

        public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<IPerson> items)
        {
            // The current page is 1-based: page 2 at PageSize 25 skips 25 rows and takes the next
            // 25.
            return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize).Select(ToListItemModel);
        }       
    }
}
