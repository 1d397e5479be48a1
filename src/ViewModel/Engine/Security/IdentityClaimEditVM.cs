/*
 * Edits the type and value of a claim owned by a user or a role. The shared record editor does the
 * loading, the ownership and the saving.
 */
using ElviLor.Identity.Entities;

namespace ElviLor.Web.ViewModel.Engine.Security;

/// <summary>Edits a claim of a user or a role: its type and value.</summary>
public abstract class IdentityClaimEditVM<TModel, TRecord> : IdentityRecordEditVM<TModel, TRecord>
    where TModel : IdentityClaimEditVM<TModel, TRecord>
    where TRecord : class, IIdentityClaimRecord, new()
{
    public string Type
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Value
    {
        get => Get<string>();
        set => Set(value);
    }

    protected override string RecordName => "Claim";

    public override void SetupVM()
    {
        Type = Entity?.Type;
        Value = Entity?.Value;
    }

    /// <summary>
    /// The base calls this during a save, after setting the owner on a new claim and before adding
    /// or updating it.
    /// </summary>
    public override void UpdateEntity()
    {
        Entity.Type = Type;
        Entity.Value = Value;
    }
}
