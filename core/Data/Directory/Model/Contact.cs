/*
 * A contact record holding a person's names, job and company details, phone, fax and email, web
 * and social profile links, location and notes. Through DirectoryRecord it also carries tenant,
 * source, version and audit columns.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Contact : DirectoryRecord, IContact
{
    public string AssistantName { get; set; }

    public string AssistantPhone { get; set; }

    /// <summary>
    /// Nullable, so a contact can be saved with no birth date.
    /// </summary>
    public DateTime? BirthDate { get; set; }

    public string BlogUrl { get; set; }

    public string BusinessNumber { get; set; }

    public string CompanyName { get; set; }

    public string CompanyNumber { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// These bool flags default to false on a new instance, so each must be set explicitly to opt a
    /// contact out.
    /// </summary>
    public bool DoNotCallFlag { get; set; }

    public string EmailAddress { get; set; }

    public string FirstName { get; set; }

    public string FlickrUrl { get; set; }

    public bool HasOptedOutOfEmailFlag { get; set; }

    public bool HasOptedOutOfFaxFlag { get; set; }

    public string HomeFax { get; set; }

    public string HomePhone { get; set; }

    public bool IsHTMLEMailFlag { get; set; }

    public string JobTitle { get; set; }

    public string LastName { get; set; }

    /// <summary>
    /// Latitude and Longitude are separate nullable decimals, so either can be null without the
    /// other.
    /// </summary>
    public decimal? Latitude { get; set; }

    public string LinkedInUrl { get; set; }

    public decimal? Longitude { get; set; }

    public string MiddleName { get; set; }

    public string Notes { get; set; }

    public string PhotoUrl { get; set; }

    public string PinterestUrl { get; set; }

    public string Salutation { get; set; }

    public string SkypeName { get; set; }

    public string Title { get; set; }

    public string WebSiteUrl { get; set; }

    public string WorkFax { get; set; }

    public string WorkPhone { get; set; }

    public string YouTubeUrl { get; set; }
}
