/*
 * Declares a client account profile with names, company, contact numbers, email, birth date,
 * gender and profile image references, tied to a source and a user account by guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface IClientAccount : IEntity
{
    string AboutMe { get; set; }

    DateTime? BirthDate { get; set; }

    string CompanyName { get; set; }

    /// <summary>
    /// Country, culture, currency and timezone links are nullable guids, so any of them may be
    /// unset, unlike SourceGuid and UserAccountGuid.
    /// </summary>
    GuidString? CountryGuid { get; set; }

    GuidString? CultureGuid { get; set; }

    GuidString? CurrencyGuid { get; set; }

    string DisplayName { get; set; }

    string EmailAddress { get; set; }

    string Fax { get; set; }

    string FirstName { get; set; }

    GenderType? Gender { get; set; }

    string LastName { get; set; }

    string MobilePhoneNumber { get; set; }

    string PhoneNumber { get; set; }

    string ProfileCoverImageFileGUID { get; set; }

    string ProfileImageFileGUID { get; set; }

    GuidString SourceGuid { get; set; }

    GuidString? TimezoneGuid { get; set; }

    string Title { get; set; }

    GuidString UserAccountGuid { get; set; }
}
