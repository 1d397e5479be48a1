/*
 * Declares the settings of an application record in the directory: its root paths, links to other
 * records by Guid, contact and display details, and startup type.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Configuration;

namespace ElviLor.Data.Directory.Entities;

public interface IApplication : IDirectoryComponent
{
    string BaseRootPath { get; set; }

    /// <summary>
    /// The nullable Guid properties point at other directory records and may be left unset.
    /// </summary>
    GuidString? ContactGuid { get; set; }

    string ContentRootPath { get; set; }

    GuidString? CountryGuid { get; set; }

    GuidString? CultureGuid { get; set; }

    GuidString? CurrencyGuid { get; set; }

    GuidString? DependantApplicationGuid { get; set; }

    string Email { get; set; }

    string Encoding { get; set; }

    GuidString? IdentityProviderGuid { get; set; }

    string MessageOfTheDay { get; set; }

    string ProxyRoute { get; set; }

    GuidString? RunAsUserGuid { get; set; }

    string SiteAddressUrl { get; set; }

    string SiteName { get; set; }

    /// <summary>
    /// StartupType is not nullable, so every application carries a value for it.
    /// </summary>
    StartupType StartupType { get; set; }

    GuidString? TimezoneGuid { get; set; }

    string WebRootPath { get; set; }
}
