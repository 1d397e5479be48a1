/*
 * Edits one solution record through the SolutionRepository of the directory feature, which is
 * fetched from the manager again on every use. SetupVM copies Name, Description and Notes from the
 * entity, or clears them when there is none. SaveRecord calls UpdateEntity, then adds or updates
 * the entity, saves it and stores its parameters. SaveRecord and RemoveRecord both set IsSaving
 * and push updates around their work, and report the outcome through ViewModelItemChanged.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components.Solution;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using System;
using System.Linq;
using static ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

namespace ElviLor.Web.ViewModel.Engine.Directory.Solution
{
	public class EngineSolutionEditVM : BaseDirectoryComponentVM<EngineSolutionEditVM, ISolution, ISolutionComponent>
	{
		public EngineSolutionEditVM()
			: base()
		{
		}

		public EngineSolutionEditVM(string id)
			: base(id)
		{
		}

		public EngineSolutionEditVM(ISolution entity)
			: base(entity)
		{
		}

		public override void InitVM()
		{
			base.InitVM();

			IsLoaded = true;
		}

		public override ISolution CreateEntity()
		{
			ISolution entity = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository.Create();
			entity.Name = "New Solution";
			// The new entity takes the key of the first item in ComponentListVM; an empty
			// component list leaves it as GuidString.Empty.
			entity.ComponentGuid = ComponentListVM.GetItems().FirstOrDefault()?.Key ?? GuidString.Empty;
			return entity;
		}

		public override void SetupVM()
		{
			base.SetupVM();
			if (Entity is not null)
			{
				Name = Entity.Name;
				Description = Entity.Description;
				Notes = Entity.Notes;
			}
			else
			{
				Name = null;
				Description = null;
				Notes = null;
			}

			ResetTracking(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
		}

		public override ISolution GetEntity(GuidString guid)
		{
			// An empty guid returns null without querying the repository.
			if (guid == GuidString.Empty)
			{
				return null;
			}
			return GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository.Find(guid);
		}

		/// <summary>
		/// The model argument is not used; the record removed is this view model's current Entity.
		/// </summary>
		public override bool RemoveRecord(EngineSolutionEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();

			try
			{
				var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;

				repo.Remove(Entity);
				repo.Save();

				// The success event is raised only if Remove and Save return; an exception still
				// passes through the finally block, which clears IsSaving.
				ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Solution removed successfully." });
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}

			return true;
		}

		public override bool SaveRecord(EngineSolutionEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();

			try
			{
				var repo = GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SolutionRepository;

				// Entity is updated before the duplicate check, so the check sees the values being
				// saved.
				UpdateEntity();

				if (IsAdd)
				{
					// Duplicates are checked only when adding; the early return still runs the
					// finally block.
					if (this.DuplicateExists(repo))
					{
						ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = false, Message = $"Solution '{Name}' already exists." });
						return false;
					}

					repo.Add(Entity);
				}
				else
				{
					repo.Update(Entity);
				}

				repo.Save();

				// Parameters are stored only after the entity itself has been saved.
				repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
				ResetTracking(this);

				// The entity's guid is kept after a successful save.
				_guid = Entity.Guid;

				ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Solution saved successfully." });
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}

			return true;
		}
	}
}
