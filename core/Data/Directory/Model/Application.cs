/*
 * Holds one application's settings as a component record: root, content and web paths, site name
 * and address, email, encoding, proxy route, startup type and message of the day, plus guid links
 * to a contact, country, culture, currency, timezone, identity provider, run-as user and a
 * dependant application.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Configuration;

namespace ElviLor.Data.Directory.Model;

public class Application : ComponentRecord, IApplication
{
    public string BaseRootPath { get; set; }

    public GuidString? ContactGuid { get; set; }

    public string ContentRootPath { get; set; }

    public GuidString? CountryGuid { get; set; }

    public GuidString? CultureGuid { get; set; }

    public GuidString? CurrencyGuid { get; set; }

    /// <summary>
    /// Every guid link in this class is nullable, so each one may be left unset.
    /// </summary>
    public GuidString? DependantApplicationGuid { get; set; }

    public string Email { get; set; }

    public string Encoding { get; set; }

    public GuidString? IdentityProviderGuid { get; set; }

    public string MessageOfTheDay { get; set; }

    public string ProxyRoute { get; set; }

    public GuidString? RunAsUserGuid { get; set; }

    public string SiteAddressUrl { get; set; }

    public string SiteName { get; set; }

    public StartupType StartupType { get; set; }

    public GuidString? TimezoneGuid { get; set; }

    public string WebRootPath { get; set; }
}
