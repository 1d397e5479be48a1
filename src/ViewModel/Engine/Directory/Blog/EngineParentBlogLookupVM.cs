/*
 * Lists candidate parent blogs, leaving out the blog whose Guid is in BlogGuid. Setting BlogGuid
 * queues a refresh. GetItems then filters the repository by name, counts the matches, sorts them
 * and turns them into list items. The edit view binds its own Guid to BlogGuid, so a blog is not
 * offered as its own parent.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineParentBlogLookupVM : EngineDirectoryListVM<Data.Directory.Entities.IBlog>
    {
        #region Constructors and Destructors

        public EngineParentBlogLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        #endregion

        #region Public and Private Properties

        public GuidString BlogGuid
        {
            get => Get<GuidString>();
            // Refresh is set on every assignment, even when the value does not change.
            set
            {
                Set(value);
                Refresh = true;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override Data.Directory.Services.Base.IDirectoryRepository<Data.Directory.Entities.IBlog> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                           .GetFeature<IDirectoryCarbonFeature>()
                           .GetContext()
                           .BlogRepository;
        }

        public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
        {
            var list = new List<Models.DirectoryListItemModel<string>>();

            // A null repository yields an empty list and leaves Count as it was.
            if (GetContext() is null)
            {
                return list;
            }

            IEnumerable<Data.Directory.Entities.IBlog> items = new List<Data.Directory.Entities.IBlog>();

            // Name matching is a case-insensitive substring test under the current culture; for
            // example, the filter "news" matches "Daily News". Both branches still drop the entry
            // whose Guid equals BlogGuid.
            if (!string.IsNullOrEmpty(FilterText))
            {
                items = GetContext().Where(
                    x => x.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1
                    && x.Guid != BlogGuid
                );
            }
            else
            {
                items = GetContext().Where(
                    x => x.Guid != BlogGuid
                ).AsQueryable();
            }

            // Count is the total of all matches, taken before any paging.
            Count = items.Count();

            // Results are sorted by Name, with UpdatedDate breaking ties. The constructor turns
            // paging off, so the unpaged branch runs unless IsPaged is changed.
            if (IsPaged)
            {
                list = Paginate(items.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate)).ToList();
            }
            else
            {
                list = items.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate).Select(ToListItemModel).ToList();
            }

            return list;
        }

        #endregion
    }
}
