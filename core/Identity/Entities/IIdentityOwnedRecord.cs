using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities;

/// <summary>A record that belongs to another record of the identity store, its owner.</summary>
public interface IIdentityOwnedRecord : IEntity
{
    GuidString OwnerGuid { get; set; }
}
