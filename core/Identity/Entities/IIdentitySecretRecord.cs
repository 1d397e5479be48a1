namespace ElviLor.Identity.Entities;

/// <summary>A secret of a client or an API resource; its value is kept only as a hash.</summary>
public interface IIdentitySecretRecord : IIdentityOwnedRecord
{
    string Description { get; set; }

    string Value { get; set; }

    DateTime? Expiration { get; set; }
}
