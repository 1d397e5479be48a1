/*
 * A plain holder for the product's settings: identity, version strings, contact and link
 * addresses, release notes and social addresses. Every string is kept as given, with no parsing or
 * checks, and starts null, and Social stays null until it is set.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Scaffold.Configuration.ScaffoldProduct;

/// <summary>The product a run builds: its names, versions, addresses and release notes.</summary>
public class ScaffoldProductConfig
{
    public GuidString Guid { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Authors { get; set; }
    public string Company { get; set; }
    public string Copyright { get; set; }
    public string Trademark { get; set; }
    /// <summary>
    /// Version, InformationalVersion, FileVersion and Build are separate free-form strings.
    /// </summary>
    public string Version { get; set; }
    public string InformationalVersion { get; set; }
    public string FileVersion { get; set; }
    public string Build { get; set; }
    public string CommitPoint { get; set; }
    public string SupportEmail { get; set; }
    public string ProductEmail { get; set; }
    public string SupportURL { get; set; }
    public string CompanyURL { get; set; }
    public string LicenseURL { get; set; }
    public string ProductURL { get; set; }
    public string IconURL { get; set; }
    public string StoreURL { get; set; }
    public string ReleaseNotes { get; set; }
    public ScaffoldSocialConfig Social { get; set; }
}
