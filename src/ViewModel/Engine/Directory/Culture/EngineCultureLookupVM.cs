/*
 * Builds the name-sorted list of cultures for a lookup, read from the directory feature's culture
 * repository. The constructor turns paging off and marks the view model loaded, and PostLoad only
 * sets Refresh. GetItems applies FilterText, stores the match count in Count, sorts by Name and
 * maps each culture through ToListItemModel. It pages through Paginate only when IsPaged is set.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Culture
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ElviLor.Abstractions;
	using ElviLor.Abstractions.Types;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using ElviLor.Web.Models;
	using ElviLor.Web.ViewModel.Base.List;
	using BaseManager = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

	public class EngineCultureLookupVM : BaseListVM
	{
		public EngineCultureLookupVM()
		{
			IsPaged = false;
			IsLoaded = true;
		}

		// Retrieve data
		public override Task PostLoad()
		{
			Refresh = true;
			return Task.CompletedTask;
		}

		// Required Overrides
		public IRepository<ICulture> GetContext()
		{
			return BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CultureRepository;
		}

		public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
		{
			var items = new List<DirectoryListItemModel<string>>();

			// With no repository the list is empty and Count is left unchanged.
			if (GetContext() is null) return items;

			IEnumerable<ICulture> entities = new List<ICulture>();

			// The filter and the sort use Name, while the item text uses DisplayName.
			if (!string.IsNullOrEmpty(FilterText))
			{
				entities = GetContext().Where(x => x.Name.IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1);
			}
			else
			{
				entities = GetContext().AsQueryable();
			}

			// Count holds all matches before paging.
			Count = entities.Count();

			if (IsPaged)
				items = Paginate(entities.OrderBy(x => x.Name)).ToList();
			else
				items = entities.OrderBy(x => x.Name)
					.Select(ToListItemModel).ToList();

			return items;
		}

		public DirectoryListItemModel<string> ToListItemModel(ICulture entity)
		{
			// A null DisplayName gives an empty label rather than a null one.
			var item = new DirectoryListItemModel<string>(entity.Guid, $"{entity.DisplayName ?? ""}");

			if (Key == entity.Guid)
			{
				item.IsSelected = true;
			}

			item.Owner = entity.UpdatedBy;
			item.Date = entity.UpdatedDate;

			// Cultures that do not implement IEnabled are shown as disabled.
			if (entity is IEnabled enabled)
			{
				item.IsEnabled = enabled.IsEnabled;
			}
			else
			{
				item.IsEnabled = false;
			}

			return item;
		}

		// Helpers
		public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<ICulture> items)
		{
			// Pages are 1-based: with PageSize 25 and currentPage 2, items 26 to 50 are returned.
			return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize)
				.Select(ToListItemModel);
		}
	}
}
