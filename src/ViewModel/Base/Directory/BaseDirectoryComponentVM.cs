/*
 * Edit view model for a directory record that refers to a component by guid and holds its name,
 * description, notes, enabled flag and effective dates. SetupVM copies these from the entity, or
 * fills defaults for a new record, and UpdateEntity copies them back. Setting ComponentGuid can
 * reload parameters, and InitVM links it to a lookup that lists only components of type
 * TComponent. The Component property activates the chosen component through the components feature
 * when it is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Extensions;
using ElviLor.Features.Components;
using ElviLor.Identity.Extensions;
using ElviLor.Identity.Managers;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Utils;
using ElviLor.Web.Extensions;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Base.Api.Engine.Directory.Component;
using ElviLor.Web.ViewModel.Engine.Directory.Component;
using ElviLor.Web.ViewModel.Enums;

namespace ElviLor.Web.ViewModel.Base.Directory;

public abstract class BaseDirectoryComponentVM<TModel, TEntity, TComponent>
	: BaseDirectoryParameterisedVM<TModel, TEntity>
	where TModel : BaseVM
	where TEntity : Data.Directory.Entities.Base.IDirectoryComponent
	where TComponent : ICarbonComponent
{
	/// <summary>
	/// Cached activated component, valid only while _componentGuid matches ComponentGuid.
	/// </summary>
	private TComponent _component;
	private GuidString _componentGuid = GuidString.Empty;

	protected BaseDirectoryComponentVM(string id)
		: this(id, default(TEntity))
	{
	}

	protected BaseDirectoryComponentVM()
		: this(default(TEntity))
	{ }

	protected BaseDirectoryComponentVM(TEntity entity)
		: this(null, entity)
	{ }

	/// <summary>
	/// All other constructors chain here, so the no-parameters message is always set.
	/// </summary>
	protected BaseDirectoryComponentVM(string id, TEntity entity)
		: base(id, entity)
	{
		NoParametersMessage = "Select a Component to view parameters.";
	}

	[EditField(1, "Name", FieldType.TextInput)]
	public string Name
	{
		get => Get<string>();
		set => Set(value);
	}

	[EditField(1, "Enabled", FieldType.Checkbox)]
	public bool EnabledFlag
	{
		get => Get<bool>();
		set => Set(value);
	}

	[EditField(2, "Description", FieldType.TextArea)]
	public string Description
	{
		get => Get<string>();
		set => Set(value);
	}

	[EditField(3, "Notes", FieldType.TextArea)]
	public string Notes
	{
		get => Get<string>();
		set => Set(value);
	}

	public DateTime EffectiveFromDate
	{
		// The stored value is converted to user time on every read, while the setter stores what
		// it is given; UpdateEntity converts back with FromUserDateTime.
		get => Get<DateTime>().ToUserDateTime();
		set => Set(value);
	}

	public DateTime? EffectiveToDate
	{
		get => Get<DateTime?>().ToUserDateTime();
		set => Set(value);
	}

	public GuidString ComponentGuid
	{
		get => Get<GuidString>();
		// Parameters are reloaded only for a non-empty guid and only once ParameterDefinitions is
		// set; clearing the guid leaves the loaded parameters in place.
		protected set { Set(value); if (!value.IsEmpty && ParameterDefinitions != null) LoadParameters(Guid, value); }
	}

	public override bool DisplayParameters => true;

	[Ignore]
	public TComponent Component
	{
		get
		{
			// The component is activated lazily from its guid and cached until the guid changes.
			// Nothing is activated while the guid is empty.
			if (_componentGuid != ComponentGuid)
			{
				_component = default(TComponent);
				_componentGuid = ComponentGuid;
			}
			if (_component == null && ComponentGuid != GuidString.Empty)
			{
				var featureComponents = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
					.GetFeature<IComponentsCarbonFeature>();
				_component = (TComponent)featureComponents
					.ActivateComponentByGuid(ComponentGuid);

			}
			return _component;
		}

		set
		{
			_component = value;
			// Recording the current guid stops the getter from discarding the assigned component
			// until ComponentGuid changes.
			_componentGuid = ComponentGuid;
			Changed(() => Component);
		}
	}

	public EngineComponentLookupVM ComponentListVM
	{
		get => Get<EngineComponentLookupVM>();
		set => Set(value);
	}

	public override List<IObjectParameterDefinition> ParameterDefinitions { get; set; }

	public override List<IObjectParameter> ObjectParameters { get; set; }

	public override void InitVM()
	{
		base.InitVM();

		// The lookup must exist before the binding below refers to its Key; it offers only
		// TComponent types, unpaged.
		this.ComponentListVM =
			new EngineComponentLookupVM(new Type[] { typeof(TComponent) })
			{
				Refresh = true,
				IsPaged = false
			};

		Binding.Create(() => this.ComponentGuid == this.ComponentListVM.Key);
	}

	public override void UpdateEntity()
	{
		base.UpdateEntity();

		// If the entity is null or not an IDirectoryComponent, nothing is copied.
		var component = (this.Entity as IDirectoryComponent);

		if (component != null)
		{
			component.Name = this.Name;
			component.Description = this.Description;
			component.Notes = this.Notes;

			component.EnabledFlag = this.EnabledFlag;
			component.EffectiveFromDate = this.EffectiveFromDate.FromUserDateTime();
			component.EffectiveToDate = this.EffectiveToDate.FromUserDateTime();
			component.ComponentGuid = this.ComponentGuid;
		}
	}

	public override void SetupVM()
	{
		base.SetupVM();

		if (this.Entity != null)
		{
			var component = (this.Entity as IDirectoryComponent);

			if (component != null)
			{
				this.Name = component.Name;
				this.Description = component.Description;
				this.Notes = component.Notes;
				this.EnabledFlag = component.EnabledFlag;
				this.EffectiveFromDate = component.EffectiveFromDate;
				this.EffectiveToDate = component.EffectiveToDate;
				// Assigning the guid here runs its setter, which may load the component's
				// parameters.
				this.ComponentGuid = component.ComponentGuid;
			}
		}
		else
		{
			// A new record starts empty and disabled, in effect from now on.
			Name = string.Empty;
			Description = string.Empty;
			Notes = string.Empty;
			EnabledFlag = false;
			// Stored as UTC; the EffectiveFromDate getter shows it in user time.
			EffectiveFromDate = SystemClock.UtcNow;
			EffectiveToDate = null;
			ComponentGuid = GuidString.Empty;
		}
	}

	public override bool DuplicateExists<TDupEntity>(IRepository<TDupEntity> repository)
	{
		// Any record whose Name equals this one under ordinal, case-sensitive comparison counts as
		// a duplicate; each entity is cast to INamedDirectoryEntity.
		return repository.FirstOrDefault(x => ((INamedDirectoryEntity)x).Name.Equals(Name)) != null;
	}
}
