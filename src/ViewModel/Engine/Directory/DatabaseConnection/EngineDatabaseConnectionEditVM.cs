/*
 * Edits a single database connection record: its connection string, its linked identity and the
 * parameters saved with it. SetupVM copies the entity into the properties and UpdateEntity copies
 * them back. SaveRecord and RemoveRecord wrap repository writes with IsSaving and report the
 * outcome through ViewModelItemChanged. Setting TestConnection runs a ping through the activated
 * component and reports the result through the same event. InitVM creates the identity lookup that
 * supplies IdentityGuid.
 */
namespace ElviLor.Web.ViewModel.Engine.Directory.DatabaseConnection
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ElviLor.Abstractions.Managers;
	using ElviLor.Abstractions.Types;
	using ElviLor.Components.DatabaseConnection;
	using ElviLor.Data.Directory.Entities;
	using ElviLor.Data.Directory.Entities.Base;
	using ElviLor.Data.Directory.Services;
	using ElviLor.Extensions;
	using ElviLor.Features.Components;
	using ElviLor.Features.Directory;
	using ElviLor.Managers.Engine;
	using static ElviLor.Utils.Binding;
	using ElviLor.Web.Events;
	using ElviLor.Web.ViewModel.Base.Directory;
	using ElviLor.Web.ViewModel.Base.List;
	using ElviLor.Web.ViewModel.Engine.Directory.Identity;
	using BaseManager = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>;

	public class EngineDatabaseConnectionEditVM : BaseDirectoryComponentVM<EngineDatabaseConnectionEditVM, IDatabaseConnection, IDatabaseConnectionComponent>
	{
		public EngineDatabaseConnectionEditVM() { }

		public EngineDatabaseConnectionEditVM(string id) : base(id) { }

		public EngineDatabaseConnectionEditVM(IDatabaseConnection entity) : base(entity)
		{
			IsTesting = false;
		}

		public string ConnectionString
		{
			get => Get<string>();
			set => Set(value);
		}

		public bool TestConnection
		{
			get => Get<bool>();
			// The test runs synchronously inside the setter. IsTesting is pushed as true before
			// the work starts and reset afterwards, so the view can show progress. If Entity is
			// null, no event is raised.
			set
			{
				Set(value);
				IsTesting = true;
				Changed(() => IsTesting);
				PushUpdates();

				if (Entity is not null)
				{
					try
					{
						// The component is activated from the entity's settings, which decide the
						// concrete component type.
						var component = (IDatabaseConnectionComponent)BaseManager.GetManager().GetFeature<IComponentsCarbonFeature>().ActivateDirectoryComponent(Entity);

						if (component is not null)
						{
							var timespan = new TimeSpan();
							var messages = new List<string>();
							// The ping uses the connection string as currently entered in the view
							// model, not the one last saved.
							component.ConnectionString = ConnectionString;

							if (component.Ping(ref timespan, ref messages))
							{
								ViewModelItemChanged(this, new VMItemChangedEventArgs
								{
									Success = true,
									Message = $"Success!"
								});
							}
							else
							{
								// The messages filled in by Ping are joined with ", ". For example,
								// two entries "a" and "b" give "Errors: a, b".
								var message = $"Errors: {string.Join(", ", messages.ToArray())}";

								ViewModelItemChanged(this, new VMItemChangedEventArgs
								{
									Success = false,
									Message = message
								});
							}
						}
						else
						{
							ViewModelItemChanged(this, new VMItemChangedEventArgs
							{
								Success = false,
								Message = $"Unable to active Component for '{Entity.Name}'"
							});
						}
					}
					catch (Exception ex)
					{
						ViewModelItemChanged(this, new VMItemChangedEventArgs
						{
							Success = false,
							Message = ex.Message
						});
					}
				}

				IsTesting = false;
				Changed(() => IsTesting);
				PushUpdates();
			}
		}

		public bool IsTesting
		{
			get => Get<bool>();
			set => Set(value);
		}

		public GuidString? IdentityGuid
		{
			get => Get<GuidString?>();
			set => Set(value);
		}

		public EngineIdentityLookupVM IdentityListVM
		{
			get => Get<EngineIdentityLookupVM>();
			set => Set(value);
		}

		public override void InitVM()
		{
			base.InitVM();

			// The identity lookup lists every identity on one page.
			IdentityListVM = new EngineIdentityLookupVM
			{
				Refresh = true,
				IsPaged = false,
				IsEnabled = true,
			};

			Create(() => IdentityGuid == IdentityListVM.Key);
			IsLoaded = true;
		}

		public override IDatabaseConnection CreateEntity()
		{
			var repository = BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;
			var entity = repository.Create();

			entity.Name = "New Database Connection";
			// A new connection defaults to the first component in the component list, if that list
			// has any items.
			var components = ComponentListVM.GetItems();

			if (components != null && components.Any())
			{
				entity.ComponentGuid = components.FirstOrDefault().Key;
			}

			return entity;
		}

		public override void SetupVM()
		{
			base.SetupVM();
			var entity = Entity;

			if (entity != null)
			{
				ConnectionString = entity.ConnectionString;
				IdentityGuid = entity.IdentityGuid;
			}
			else
			{
				ConnectionString = null;
				// Without an entity, the connection string is cleared and the identity is set to
				// the empty guid.
				IdentityGuid = GuidString.Empty;
			}

			// Tracking is reset so that it starts from the values just loaded.
			ResetTracking(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var entity = Entity;

			if (entity != null)
			{
				entity.ConnectionString = ConnectionString;

				// An empty selection leaves the entity's existing IdentityGuid unchanged, so an
				// identity can't be cleared from here.
				if (!IdentityGuid.IsNullOrEmpty())
				{
					entity.IdentityGuid = IdentityGuid;
				}
			}
		}

		public override IDatabaseConnection GetEntity(GuidString guid)
		{
			// An empty guid returns null without querying the repository.
			if (guid == GuidString.Empty)
				return null;

			var repository = BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;
			return repository.Find(guid);
		}

		public override bool RemoveRecord(EngineDatabaseConnectionEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();

			// A failure in Remove or Save propagates to the caller with no event raised, though
			// the finally block still clears IsSaving.
			try
			{
				var repository = BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;
				repository.Remove(Entity);
				repository.Save();

				ViewModelItemChanged(this, new VMItemChangedEventArgs
				{
					Success = true,
					Message = $"Database Connection removed successfully."
				});
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}

			return true;
		}

		public override bool SaveRecord(EngineDatabaseConnectionEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();

			try
			{
				var repository = BaseManager.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DatabaseConnectionRepository;

				// The entity is updated before the duplicate check, so the check sees the values
				// as edited.
				UpdateEntity();

				if (IsAdd)
				{
					// When the record is a duplicate, the method returns false without saving; the
					// finally block still clears IsSaving.
					if (this.DuplicateExists(repository))
					{
						ViewModelItemChanged(this, new VMItemChangedEventArgs
						{
							Success = false,
							Message = $"Database Connection '{Name}' already exists."
						});

						return false;
					}

					repository.Add(Entity);
				}
				else
					repository.Update(Entity);

				repository.Save();

				// Parameters are written after Save, so a newly added entity already exists when
				// they are stored.
				repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
				ResetTracking(this);

				// The guid is stored so that later loads refer to the saved record.
				_guid = Entity.Guid;

				ViewModelItemChanged(this, new VMItemChangedEventArgs
				{
					Success = true,
					Message = $"Database Connection saved successfully."
				});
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
