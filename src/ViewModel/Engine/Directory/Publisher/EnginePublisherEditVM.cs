/*
 * Edits a single publisher: it creates a new entity with a default name and component, loads one
 * by Guid, and saves or removes it through the publisher repository. Save and remove both set
 * IsSaving and push updates before touching the repository. They clear the flag in a finally
 * block, so it drops even on an exception. Each reports its outcome through ViewModelItemChanged.
 */
using ElviLor.Web.Events;
using ElviLor.Components.Publisher;
using ElviLor.Data.Directory.Entities;
using ElviLor.Web.ViewModel.Base.Directory;

namespace ElviLor.Web.ViewModel.Engine.Directory.Publisher
{
	public class EnginePublisherEditVM : BaseDirectoryComponentVM<EnginePublisherEditVM, IPublisher, IPublisherComponent>
	{
		public EnginePublisherEditVM() { }
		public EnginePublisherEditVM(string id) : base(id) { }
		public EnginePublisherEditVM(IPublisher entity) : base(entity) { }

		public override void InitVM()
		{
			base.InitVM();

			IsLoaded = true;
		}

		public override void SetupVM()
		{
			base.SetupVM();

			var entity = this.Entity;
			// Tracking is reset only after the base setup has run.
			this.ResetTracking(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();

			var entity = this.Entity;
		}

		public override IPublisher CreateEntity()
		{
			IPublisher entity = CurrentContext.PublisherRepository.Create();
			entity.Name = "New Publisher";

			var items = ComponentListVM.GetItems();

			// The component defaults to the first item's key; with no items, the value from Create
			// is kept.
			if (items is not null && items.Any()) entity.ComponentGuid = items.FirstOrDefault().Key;

			return entity;
		}

		public override IPublisher GetEntity(GuidString guid)
		{
			// An empty Guid returns null without a repository lookup.
			if (guid == GuidString.Empty) return null;

			return CurrentContext.PublisherRepository.Find(guid);
		}

		public override bool SaveRecord(EnginePublisherEditVM model = null)
		{
			this.IsSaving = true;
			PushUpdates();
			try
			{
				var publisherRepository = CurrentContext.PublisherRepository;

				// Edits are copied into Entity before the duplicate check and before the add or
				// update.
				UpdateEntity();
				if (IsAdd)
				{
					if (DuplicateExists(publisherRepository))
					{
						ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = false, Message = $"Publisher '{Name}' already exists." });
						// A duplicate adds and saves nothing; the finally block still clears
						// IsSaving.
						return false;
					}
					else
					{
						publisherRepository.Add(Entity);
					}
				}
				else publisherRepository.Update(Entity);

				publisherRepository.Save();
				// Parameters are written only after the entity itself is saved.
				publisherRepository.SaveParameters(this.Entity, this.ParameterDefinitions, this.ConvertParameters());

				this.ResetTracking(this);

				// _guid is taken from the saved entity's Guid.
				this._guid = Entity.Guid;

				ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = $"Publisher saved successfully." });
			}
			finally
			{
				this.IsSaving = false;
				PushUpdates();
			}

			return true;
		}

		public override bool RemoveRecord(EnginePublisherEditVM model = null)
		{
			this.IsSaving = true;
			PushUpdates();
			try
			{
				var publisherRepository = CurrentContext.PublisherRepository;

				publisherRepository.Remove(Entity);
				publisherRepository.Save();

				ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = $"Publisher removed successfully." });
			}
			finally
			{
				this.IsSaving = false;
				PushUpdates();
			}

			return true;
		}
	}
}
