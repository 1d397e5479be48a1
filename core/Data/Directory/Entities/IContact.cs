/*
 * Declares a directory entity holding a contact's names, salutation, job and company details,
 * phone and fax numbers, email, web and social links, photo, description and notes.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IContact : IDirectoryEntity
{
    string AssistantName { get; set; }

    string AssistantPhone { get; set; }

    /// <summary>
    /// BirthDate is nullable, so an unknown birth date is held as null rather than a placeholder
    /// date.
    /// </summary>
    DateTime? BirthDate { get; set; }

    string BlogUrl { get; set; }

    string BusinessNumber { get; set; }

    string CompanyName { get; set; }

    string CompanyNumber { get; set; }

    string Description { get; set; }

    /// <summary>
    /// DoNotCallFlag and the two opt-out flags are plain booleans that record contact preferences;
    /// this interface only stores them.
    /// </summary>
    bool DoNotCallFlag { get; set; }

    string EmailAddress { get; set; }

    string FirstName { get; set; }

    string FlickrUrl { get; set; }

    bool HasOptedOutOfEmailFlag { get; set; }

    bool HasOptedOutOfFaxFlag { get; set; }

    string HomeFax { get; set; }

    string HomePhone { get; set; }

    bool IsHTMLEMailFlag { get; set; }

    string JobTitle { get; set; }

    string LastName { get; set; }

    /// <summary>
    /// Latitude and Longitude are separate nullable decimals, so a contact may have no position
    /// recorded at all.
    /// </summary>
    decimal? Latitude { get; set; }

    string LinkedInUrl { get; set; }

    decimal? Longitude { get; set; }

    string MiddleName { get; set; }

    string Notes { get; set; }

    string PhotoUrl { get; set; }

    string PinterestUrl { get; set; }

    string Salutation { get; set; }

    string SkypeName { get; set; }

    string Title { get; set; }

    string WebSiteUrl { get; set; }

    string WorkFax { get; set; }

    string WorkPhone { get; set; }

    string YouTubeUrl { get; set; }
}
