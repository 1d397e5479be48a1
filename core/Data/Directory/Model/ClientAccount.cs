/*
 * Implements IClientAccount as a Record whose members are plain auto-properties with no logic, so
 * each value, null strings included, is stored exactly as given.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Model;

public class ClientAccount : Record, IClientAccount
{
    public string AboutMe { get; set; }

    public DateTime? BirthDate { get; set; }

    public string CompanyName { get; set; }

    public GuidString? CountryGuid { get; set; }

    public GuidString? CultureGuid { get; set; }

    public GuidString? CurrencyGuid { get; set; }

    public string DisplayName { get; set; }

    public string EmailAddress { get; set; }

    public string Fax { get; set; }

    public string FirstName { get; set; }

    /// <summary>
    /// Gender is a nullable GenderType, so an unknown gender stays null instead of taking the
    /// enum's default value.
    /// </summary>
    public GenderType? Gender { get; set; }

    public string LastName { get; set; }

    public string MobilePhoneNumber { get; set; }

    public string PhoneNumber { get; set; }

    /// <summary>
    /// Both profile image file references are plain strings, not GuidString, unlike the other guid
    /// members in this class.
    /// </summary>
    public string ProfileCoverImageFileGUID { get; set; }

    public string ProfileImageFileGUID { get; set; }

    /// <summary>
    /// SourceGuid and UserAccountGuid are non-nullable, while the country, culture, currency and
    /// timezone guids may be null.
    /// </summary>
    public GuidString SourceGuid { get; set; }

    public GuidString? TimezoneGuid { get; set; }

    public string Title { get; set; }

    public GuidString UserAccountGuid { get; set; }
}
