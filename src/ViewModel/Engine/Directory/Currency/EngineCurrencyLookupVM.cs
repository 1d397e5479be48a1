/*
 * Builds the name-sorted list of currencies for a lookup, read from the directory feature's
 * currency repository. The constructor turns paging off and marks the view model loaded, and
 * PostLoad only sets Refresh. GetItems applies FilterText, stores the match count in Count, sorts
 * by name and maps each currency through ToListItemModel. It uses Paginate only when IsPaged is
 * set.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.Currency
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

	public class EngineCurrencyLookupVM : BaseListVM
	{
		public EngineCurrencyLookupVM()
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
		public IRepository<ICurrency> GetContext()
		{
			return BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CurrencyRepository;
		}

		public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
		{
			var items = new List<DirectoryListItemModel<string>>();

			// With no repository the list is empty and Count is left unchanged.
			if (GetContext() is null) return items;

			IEnumerable<ICurrency> entities = new List<ICurrency>();

			// The filter is a case-insensitive substring match on Name under the current culture.
			if (!string.IsNullOrEmpty(FilterText))
			{
				entities = GetContext().Where(x => x.Name.IndexOf(FilterText, System.StringComparison.CurrentCultureIgnoreCase) != -1);
			}
			else
			{
				entities = GetContext().AsQueryable();
			}

			// Count is the total number of matches before paging, not the size of the page.
			Count = entities.Count();

			if (IsPaged)
				items = Paginate(entities.OrderBy(x => x.Name)).ToList();
			else
				items = entities.OrderBy(x => x.Name)
					.Select(ToListItemModel).ToList();

			return items;
		}

		public DirectoryListItemModel<string> ToListItemModel(ICurrency entity)
		{
			// The label is the currency name followed by its Code in brackets.
			var item = new DirectoryListItemModel<string>(entity.Guid, $"{entity.Name} ({entity.Code})");

			if (Key == entity.Guid)
			{
				item.IsSelected = true;
			}

			item.Owner = entity.UpdatedBy;
			item.Date = entity.UpdatedDate;

			// Currencies that do not implement IEnabled are shown as disabled.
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
		public virtual IEnumerable<DirectoryListItemModel<string>> Paginate(IEnumerable<ICurrency> items)
		{
			// Pages are 1-based: with PageSize 10 and currentPage 1, nothing is skipped and the
			// first 10 items are returned.
			return items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize)
				.Select(ToListItemModel);
		}
	}
}
