/*
 * Edit view model for a single certificate record, following the same flow as the calendar editor:
 * it creates, finds, saves and removes records through the directory feature's certificate
 * repository. Saving applies UpdateEntity first and, for a new record, refuses a name that
 * DuplicateExists reports. It then saves the entity and writes its parameters, resets tracking and
 * takes the entity's guid. IsSaving is raised before any repository call and cleared in finally
 * blocks.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Certificate;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base.Directory;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Certificate
{
	public class EngineCertificateEditVM : BaseDirectoryComponentVM<EngineCertificateEditVM, ICertificate, ICertificateComponent>
	{
		#region Constructors

		public EngineCertificateEditVM()
			: base() { }
		public EngineCertificateEditVM(string id)
			: base(id) { }
		public EngineCertificateEditVM(ICertificate entity)
			: base(entity) { }

		#endregion

		#region Properties

		/// <summary>
		/// Bindable string kept in the base property store; SetupVM and UpdateEntity here do not
		/// copy it to or from the entity.
		/// </summary>
		public string Thumbprint { get => Get<string>(); set => Set(value, nameof(Thumbprint)); }

		public string Subject { get => Get<string>(); set => Set(value, nameof(Subject)); }

		#endregion

		#region Inherited Methods

		public override void InitVM()
		{
			base.InitVM();
			IsLoaded = true;
		}

		public override ICertificate CreateEntity()
		{
			ICertificate newEntity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository.Create();
			newEntity.Name = "New Certificate";
			var components = this.ComponentListVM.GetItems();
			if (components != null && components.Any())
			{
				// Only when components are listed does the new certificate get one, and it is
				// always the first entry's key.
				newEntity.ComponentGuid = components.FirstOrDefault().Key;
			}

			return newEntity;
		}

		public override void SetupVM()
		{
			base.SetupVM();
			var entity = this.Entity;

			ResetTracking(this);
		}

		public override void UpdateEntity()
		{
			base.UpdateEntity();
			var entity = this.Entity;
		}

		public override ICertificate GetEntity(GuidString guid)
		{
			// An empty guid short-circuits to null, so an unsaved form never reaches Find.
			if (guid == GuidString.Empty) { return null; }
			return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository.Find(guid);
		}

		public override bool RemoveRecord(EngineCertificateEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();
			try
			{

				var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository;
				// Remove and Save run in sequence; if either throws, the success event is skipped
				// but the finally block still clears IsSaving.
				repo.Remove(Entity);
				repo.Save();
				ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = true, Message = $"Certificate removed successfully." });
			}
			finally
			{
				IsSaving = false;
				PushUpdates();
			}
			return true;
		}

		public override bool SaveRecord(EngineCertificateEditVM model = null)
		{
			IsSaving = true;
			PushUpdates();
			try
			{
				var repo = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().CertificateRepository;

				// apply entity changes to bound entity
				UpdateEntity();

				if (IsAdd)
				{
					if (DuplicateExists(repo))
					{
						ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = false, Message = $"Certificate '{this.Name}' already exists." });
						// On a duplicate, the false return is the only sign besides the failure
						// event, since no exception is thrown.
						return false;
					}
					repo.Add(Entity);
				}
				else
				{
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

				ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs { Success = true, Message = $"Certificate saved successfully." });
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
