/*
 * Holds the solution chosen for a menu and builds that menu from the current Component. Setting
 * SolutionGuid looks up the matching solution and then calls UpdateVM, which reports Menu as
 * changed, fires OnChange and pushes updates. Menu is built again on every read.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components.Solution;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Solution;
using ElviLor.Web.Models.Solution;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json;
using System;
using System.Linq;
using static ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution
{
	public class EngineSolutionMenuVM : BaseVM
	{
		public GuidString SolutionGuid
		{
			get => Get<GuidString>();
			set
			{
				Set(value);
				// An empty guid keeps the previously loaded Solution, but UpdateVM still runs.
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

		public ISolutionMenuModel Menu
		{
			get
			{
				// With no Component, an empty SolutionMenuModel is returned instead of null.
				ISolutionMenuModel model = new SolutionMenuModel();
				if (Component is not null)
				{
					model = Component.LoadSolutionMenu();
				}

				return model;
			}
		}

		public event Action OnChange = delegate () { };

		public void UpdateVM()
		{
			Changed(() => Menu);
			OnChange?.Invoke();
			PushUpdates();
		}

		private ISolutionItemRepository GetSolutionItemRepository()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionItemRepository;
		}

		private ISolutionRepository GetSolutionRepository()
		{
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;
		}
	}
}
