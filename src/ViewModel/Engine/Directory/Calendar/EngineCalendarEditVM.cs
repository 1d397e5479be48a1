/*
 * Edit view model for a single calendar record, loading it, creating a new one, and saving or
 * removing it through the directory feature's calendar repository. SetupVM copies the entity's
 * read-only flag into the bindable IsReadOnly, and UpdateEntity copies it back before SaveRecord
 * writes anything. Both save and remove raise IsSaving and push updates before any repository
 * work, then clear it in a finally block, so the flag is reset even when an exception escapes.
 * Each outcome is reported through ViewModelItemChanged rather than only through the return value.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Calendar;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Calendar
{
	public class EngineCalendarEditVM : BaseDirectoryComponentVM<EngineCalendarEditVM, ICalendar, ICalendarComponent>
	{
		#region Constructors

		public EngineCalendarEditVM()
			: base() { }
		public EngineCalendarEditVM(string id)
			: base(id) { }
		public EngineCalendarEditVM(ICalendar entity)
			: base(entity) { }

		#endregion

		#region Properties

		/// <summary>
		/// Bindable copy of the entity's read-only flag, held in the base property store under its
		/// own name.
		/// </summary>
		public bool IsReadOnly { get => Get<bool>(); set => Set(value, nameof(IsReadOnly)); }

		#endregion

		#region Inherited Methods

		public override void InitVM()
		{
			base.InitVM();
			IsLoaded = true;
		}

		public override ICalendar CreateEntity()
		{
			// The repository creates the blank entity, and the name is then given a fixed default.
			ICalendar newEntity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository.Create();
			newEntity.Name = "New Calendar";
			var components = this.ComponentListVM.GetItems();
			// With no components listed, ComponentGuid keeps whatever value the repository gave
			// it; otherwise the first listed component's key is used.
			if (components != null && components.Any())
			{
				newEntity.ComponentGuid = components.FirstOrDefault().Key;
			}

			return newEntity;
		}

		public override void SetupVM()
		{
			base.SetupVM();
			var entity = this.Entity;
			if (entity != null)
			{
				IsReadOnly = entity.IsReadOnly;
			}
			else
			{
				// Without a bound entity, as when nothing has loaded yet, the form starts
				// editable.
				IsReadOnly = false;
			}

			// Runs after IsReadOnly is assigned, so that assignment happens before tracking is
			// reset.
			ResetTracking(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var entity = this.Entity;
			if (entity != null)
			{
				entity.IsReadOnly = this.IsReadOnly;
			}
		}

		public override ICalendar GetEntity(GuidString guid)
		{
			// An empty guid returns null without querying the repository.
			if (guid == GuidString.Empty) { return null; }
			return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository.Find(guid);
		}

		public override bool RemoveRecord(EngineCalendarEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();
			try
			{

				var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository;
				repo.Remove(Entity);
				repo.Save();
				ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = true, Message = $"Calendar removed successfully." });
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}
			return true;
		}

		public override bool SaveRecord(EngineCalendarEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();
			try
			{
				var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CalendarRepository;

				// apply entity changes to bound entity
				UpdateEntity();

				if (IsAdd)
				{
					if (DuplicateExists(repo))
					{
						ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = false, Message = $"Calendar '{this.Name}' already exists." });
						// Returning here still runs the finally block, so IsSaving is cleared, but
						// nothing is added or saved even though UpdateEntity has already changed
						// the bound entity.
						return false;
					}
					repo.Add(Entity);
				}
				else
				{
					// Any record that is not new is updated in place; only new records are checked
					// for duplicates.
					repo.Update(Entity);
				}

				// save entity changes to database
				repo.Save();
				// Parameters are written only after the entity is saved; UpdateEntity has already
				// refused a missing required parameter.
				repo.SaveParameters(Entity, this.ParameterDefinitions, base.ConvertParameters());

				// reset tracking
				ResetTracking(this);

				// update Guid
				this._guid = Entity.Guid;

				ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = true, Message = $"Calendar saved successfully." });
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}
			return true;
		}

		#endregion
	}
}
