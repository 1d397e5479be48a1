using ElviLor.Data.Directory.Entities;
using Microsoft.AspNetCore.Identity;

namespace ElviLor.Identity.Feature;

/// <summary>Whether a change to an account succeeded, why not, and the account it made.</summary>
public class IdentityOperationResult
{
    public bool Succeeded => !Errors.Any();

    public IEnumerable<IdentityError> Errors { get; init; } = Array.Empty<IdentityError>();

    public IUserAccount Entity { get; init; }

    public static IdentityOperationResult Failed(string description) => new() { Errors = new[] { new IdentityError { Description = description } } };
}
