/*
 * Builds the list of posts a user can pick as a parent. It leaves out the post whose Guid is in
 * PostGuid, and when FilterText is set it keeps only names that contain it, ignoring case.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Web.Models;
using ElviLor.Data.Directory.Entities.Base;
using System.Linq.Expressions;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
	public class EngineParentPostLookupVM : EngineDirectoryListVM<IPost>
	{
		public EngineParentPostLookupVM()
		{
			IsPaged = false;
			IsLoaded = true;
		}

		public GuidString PostGuid
		{
			get => Get<GuidString>();
			// Storing a new excluded post also sets Refresh.
			set { Set(value); Refresh = true; }
		}

		public override IDirectoryRepository<IPost> GetContext()
		{
			return CurrentContext.PostRepository;
		}

		public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
		{
			var items = new List<DirectoryListItemModel<string>>();

			if (GetContext() is null)
			{
				return items;
			}

			IEnumerable<IPost> posts = new List<IPost>();

			if (!String.IsNullOrEmpty(FilterText))
			{
				//	searching...
				posts = GetContext().Where(x => x.Name.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) > -1
					&& x.Guid != PostGuid);
			}
			else
			{
				// With no filter text, every post except the one in PostGuid is a candidate.
				posts = GetContext().Where(x => x.Guid != PostGuid).AsQueryable();
			}

			// Count is taken over the whole filtered set, before sorting.
			Count = posts.Count();

			// The constructor turns paging off, so the second branch runs unless IsPaged is
			// changed; both branches sort by Name, then UpdatedDate.
			if(IsPaged) items = Paginate(posts.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate)).ToList();
			else items = posts.OrderBy(x => x.Name).ThenBy(x => x.UpdatedDate).Select(ToListItemModel).ToList();

			return items;
		}
	}
}
