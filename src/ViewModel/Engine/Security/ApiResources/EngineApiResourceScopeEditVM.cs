/*
 * Edits one scope of an API resource. SetupVM fills Name, DisplayName and Description from the
 * scope found by its Guid in the identity context. SaveRecord writes them back with the resource
 * Guid, adds or updates the row as IsAdd says, and reports the outcome. Setting CancelEntity also
 * raises OnCancel, so the parent panel can close the editor.
 */
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Feature;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources;

/// <summary>Edits one scope of the API resource in ApiResourceGuid.</summary>
public class EngineApiResourceScopeEditVM : EditableEntityVM<EngineApiResourceScopeEditVM, CarbonApiScope>
{
    [Ignore, JsonIgnore]
    public EngineApiResourceEditVM ParentVM { get; set; }

    public event Action OnCancel = () => { };

    public GuidString ApiResourceGuid
    {
        get => Get<GuidString>();
        set => Set(value);
    }

    public string Name
    {
        get => Get<string>();
        set => Set(value);
    }

    public string DisplayName
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Description
    {
        get => Get<string>();
        set => Set(value);
    }

    public override bool CancelEntity
    {
        get => base.CancelEntity;
        set
        {
            base.CancelEntity = value;
            // OnCancel is raised after the base has taken the value, for either value, so
            // listeners see the cancelled state. Its empty default means it never needs a null
            // check.
            OnCancel();
        }
    }

    public override CarbonApiScope CreateEntity() => new();

    public override CarbonApiScope GetEntity(GuidString guid) =>
        GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ApiScopeRepository.Find(guid);

    public override void SetupVM()
    {
        // With no entity, as for a new scope, all three fields become null.
        Name = Entity?.Name;
        DisplayName = Entity?.DisplayName;
        Description = Entity?.Description;
    }

    public override bool SaveRecord(EngineApiResourceScopeEditVM model = null)
    {
        // Each save opens its own identity context and disposes it when the method returns.
        using var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        // The resource Guid is written on edits too, so an existing scope follows the current
        // ApiResourceGuid.
        Entity.ApiResourceGuid = ApiResourceGuid;
        Entity.Name = Name;
        Entity.DisplayName = DisplayName;
        Entity.Description = Description;
        if (IsAdd)
            context.ApiScopeRepository.Add(Entity);
        else
            context.ApiScopeRepository.Update(Entity);
        context.SaveChanges();
        // Copying the saved Guid back gives a newly added scope its key before listeners hear of
        // the change.
        Guid = Entity.Guid;
        ViewModelItemChanged(this, new VMItemChangedEventArgs { Success = true, Message = "Scope saved." });
        return true;
    }
}
