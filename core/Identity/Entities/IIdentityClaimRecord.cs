namespace ElviLor.Identity.Entities;

/// <summary>A claim (type and value) of a user or a role.</summary>
public interface IIdentityClaimRecord : IIdentityOwnedRecord
{
    string Type { get; set; }

    string Value { get; set; }
}
