using ElviLor.Identity.Entities;
using IdentityServer4.Models;

namespace ElviLor.Web.ViewModel.Engine.Security;

/// <summary>
/// Edits a secret of a client or an API resource. The value typed is stored only as its SHA-256
/// hash and never shown again; left empty, the stored hash stays.
/// </summary>
public abstract class IdentitySecretEditVM<TModel, TRecord> : IdentityRecordEditVM<TModel, TRecord>
    where TModel : IdentitySecretEditVM<TModel, TRecord>
    where TRecord : class, IIdentitySecretRecord, new()
{
    public string Description
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Value
    {
        get => Get<string>();
        set => Set(value);
    }

    public DateTime? Expiration
    {
        get => Get<DateTime?>();
        set => Set(value);
    }

    protected override string RecordName => "Secret";

    public override void SetupVM()
    {
        Description = Entity?.Description;
        Value = null;
        Expiration = Entity?.Expiration;
    }

    public override void UpdateEntity()
    {
        Entity.Description = Description;
        if (!string.IsNullOrEmpty(Value))
            Entity.Value = Value.Sha256();
        Entity.Expiration = Expiration;
    }
}
