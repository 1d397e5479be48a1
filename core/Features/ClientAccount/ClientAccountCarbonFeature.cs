/*
 * Finds the signed-in user's client account in the directory and converts UTC times into that
 * account's time zone. Each lookup opens and disposes its own directory context, so the returned
 * accounts outlive the context that loaded them.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.User;

namespace ElviLor.Features.ClientAccount;

/// <summary>The client accounts in the directory; the signed-in user is the one the user manager answers for.</summary>
public class ClientAccountCarbonFeature : IClientAccountCarbonFeature
{
    private readonly IDirectoryCarbonFeature _directory;

    public ClientAccountCarbonFeature(IDirectoryCarbonFeature directory)
    {
        _directory = directory;
    }

    public IClientAccount ClientAccount
    {
        get
        {
            // No identity means nobody is signed in, so there is no account.
            var identity = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity;
            if (identity == null)
                return null;
            using var context = _directory.GetContext();
            return context.ClientAccountRepository.FirstOrDefault(x => x.UserAccountGuid == identity.UserAccountGuid);
        }
    }

    public IClientAccount GetClientAccountByGuid(GuidString guid)
    {
        using var context = _directory.GetContext();
        return context.ClientAccountRepository.Find(guid);
    }

    public TimeZoneInfo UserTimeZone
    {
        get
        {
            // Each read looks the account up again, then the zone in a second context. No account,
            // no zone, or a zone name the system does not know all give UTC.
            if (ClientAccount?.TimezoneGuid is not { } zone)
                return TimeZoneInfo.Utc;
            using var context = _directory.GetContext();
            var name = context.TimeZoneRepository.Find(zone)?.Name;
            return name != null && TimeZoneInfo.TryFindSystemTimeZoneById(name, out var info) ? info : TimeZoneInfo.Utc;
        }
    }

    public DateTime? ToUserDateTime(DateTime? value) =>
        value is { } utc ? TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), UserTimeZone) : null;
}
