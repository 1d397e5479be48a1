/*
 * Shows a component's solution objects as a filtered, sorted and paged list of guid and text
 * items. GetItems loads the objects from Component and keeps an unfiltered copy in
 * SolutionObjects. It then filters by FilterText, sets Count to the filtered total and orders the
 * items by Text before paging. Changing FilterText rebuilds Items and pagination at once. Setting
 * SolutionGuid instead looks up Solution and only sets Refresh through UpdateVM.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components.Solution;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.List;
using ElviLor.Web.Models;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElviLor.Solution;
using static ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution
{
	public class EngineSolutionObjectListVM : BaseListVM
	{
		/// <summary>
		/// The constructor uses this value as the page size.
		/// </summary>
		private static readonly int s_recordsPerPage = 12;

		public event Action OnChange = delegate () { };

		public EngineSolutionObjectListVM()
			: base()
		{
			IsPaged = true;
			IsLoaded = true;
			PageSize = s_recordsPerPage;
		}

		public GuidString SolutionGuid
		{
			get => Get<GuidString>();
			set
			{
				Set(value);

				// An empty guid keeps the previous Solution, but UpdateVM still runs.
				if (value != GuidString.Empty)
				{
					var repo = GetSolutionRepository();

					Solution = repo.FirstOrDefault(i => i.Guid == value);
				}
				
				UpdateVM();
			}
		}

		public ISolution Solution
		{
			get => Get<ISolution>();
			set => Set(value);
		}

		public ISolutionComponent Component
		{
			get => Get<ISolutionComponent>();
			set => Set(value);
		}

		public IEnumerable<ISolutionObjectModel> SolutionObjects
		{
			get => Get<IEnumerable<ISolutionObjectModel>>();
			set => Set(value);
		}

		public void UpdateVM()
		{
			Refresh = true;

			OnChange?.Invoke();
			PushUpdates();
		}

		public override Task PostLoad()
		{
			Refresh = true;
			return Task.CompletedTask;
		}

		public string FilterText
		{
			get => Get<string>();
			set
			{
				Set(value);
				// Items is rebuilt before pagination is updated, so pagination works from the new
				// Count.
				Items = GetItems();
				UpdatePagination();
				PushUpdates();
				OnChange?.Invoke();
			}
		}

		public override IEnumerable<ListItemModel<GuidString, string>> GetItems()
		{
			IEnumerable<ListItemModel<GuidString, string>> list = new List<ListItemModel<GuidString, string>>();

			// With no Component, an empty list is returned and SolutionObjects and Count are left
			// as they were.
			if (Component is null)
			{
				return list;
			}

			IEnumerable<ISolutionObjectModel> objects = Component.LoadSolutionObjects();

			// The copy is stored before filtering, so SolutionObjects always holds every loaded
			// object.
			SolutionObjects = new List<ISolutionObjectModel>(objects);
			Changed(() => SolutionObjects);

			if (!string.IsNullOrEmpty(FilterText))
			{
				// This is a case-insensitive substring match in the current culture; for example,
				// the filter "pump" matches "Main Pump".
				objects = objects.Where(x => x.Text.IndexOf(FilterText, StringComparison.CurrentCultureIgnoreCase) != -1);
			}

			// Count is the filtered total, taken before paging, so pagination covers every match
			// rather than a single page.
			Count = objects.Count();

			if (IsPaged)
			{
				list = Paginate(objects.OrderBy(x => x.Text));
			}
			else
			{
				list = objects.OrderBy(x => x.Text).Select(ToListItemModel);
			}

			return list;
		}

		public ListItemModel<GuidString, string> ToListItemModel(ISolutionObjectModel entity)
		{
			return new ListItemModel<GuidString, string>(entity.ObjectGuid, entity.Text);
		}

		public IEnumerable<ListItemModel<GuidString, string>> Paginate(IEnumerable<ISolutionObjectModel> items)
		{
			// currentPage starts at 1. With PageSize 12 and page 3, the first 24 items are skipped
			// and items 25 to 36 are taken; a page past the end gives an empty result.
			IEnumerable<ISolutionObjectModel> matching = items.Skip(PageSize * (Pagination.currentPage - 1)).Take(PageSize);

			return matching.Select(ToListItemModel);
		}

		private ISolutionRepository GetSolutionRepository()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
		}
	}
}
