using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Features.ClientAccount;

/// <summary>The client accounts of users: the signed-in user's, and times in its time zone.</summary>
public interface IClientAccountCarbonFeature
{
    /// <summary>The client account of the signed-in user, or null.</summary>
    IClientAccount ClientAccount { get; }

    IClientAccount GetClientAccountByGuid(GuidString guid);

    /// <summary>The time zone of the signed-in user's client account; UTC while it has none.</summary>
    TimeZoneInfo UserTimeZone { get; }

    /// <summary>A UTC time in the signed-in user's time zone.</summary>
    DateTime? ToUserDateTime(DateTime? value);
}
