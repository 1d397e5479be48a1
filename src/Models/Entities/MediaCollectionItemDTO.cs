/*
 * Flat view model for one media collection item and the file behind it, filled by its constructors
 * rather than by a ToModel override. One constructor copies the item entity and, when a file is
 * given, overlays the file guid, size, MIME type and the image, video and audio flags. The other
 * builds an item from a file alone. Apart from the inherited Name, these properties are plain
 * auto-properties and do not go through the base Get and Set calls.
 */
namespace ElviLor.Web.Models.Entities;

using ElviLor.Abstractions.Types;
using ElviLor.Utils;
using Data.Directory.Entities;
using ViewModel.Attributes.Grid;
using ViewModel.Attributes.Grid.DataTables;
using ViewModel.Attributes.Grid.Kendo;
using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Enums;
using Newtonsoft.Json;

[KendoGridSource]
[DataTablesGridSource]
public class MediaCollectionItemDTO : BaseDirectoryDTO<IMediaCollectionItem>
{

    public int ViewCount
    {
        get;
        set;
    }

    public DateTime? LastViewedDate
    {
        get;
        set;
    }

    public decimal Rating
    {
        get;
        set;
    }

    public string? Caption
    {
        get;
        set;
    }


    public string? AltText
    {
        get;
        set;
    }

    public string? Url
    {
        get;
        set;
    }

    public string? Svg
    {
        get;
        set;
    }

    public string? ThumbnailUrl
    {
        get;
        set;
    }

    public string? ThumbnailSvg
    {
        get;
        set;
    }

    public string? BadgeHtml
    {
        get;
        set;
    }

    public string? BadgeCssClass
    {
        get;
        set;
    }

    public string? BadgeSvg
    {
        get;
        set;
    }

    public int Sequence
    {
        get;
        set;
    }

    public double? AdultClassificationScore
    {
        get;
        set;
    }

    public bool? IsImageAdultClassifiedFlag
    {
        get;
        set;
    }

    public double? RacyClassificationScore
    {
        get;
        set;
    }
    
    public bool? IsImageRacyClassifiedFlag
    {
        get;
        set;
    }


    public MediaCollectionItemType ItemType
    {
        get;
        set;
    }

    public string? MediaCollectionGUID
    {
        get;
        set;
    }

    public GuidString? ParentGuid
    {
        get;
        set;
    }

    public GuidString? FileGuid
    {
        get;
        set;
    }

    public GuidString? ThumbnailGuid
    {
        get;
        set;
    }

    public long ContentSize
    {
        get;
        set;
    }

    /// <summary>
    /// Computed on each read from ContentSize with ByteSize and the "#.#" format, which allows at
    /// most one decimal digit.
    /// </summary>
    public string ContentSizeString => ByteSize.FromBytes(ContentSize).ToString("#.#");

    public string? ContentType
    {
        get;
        set;
    }


    public bool IsImage
    {
        get;
        set;
    }
    public bool IsVideo
    {
        get;
        set;
    }
    
    public bool IsAudio
    {
        get;
        set;
    }

    public bool IsSelected
    {
        set;
        get;
        
    }

    /// <summary>
    /// Kept out of Newtonsoft JSON output, so serialized items carry only the flattened file
    /// fields.
    /// </summary>
    [JsonIgnore]
    public IFile? File
    {
        get;
        set;
    }

    /// <summary>
    /// Copies identity, name, caption, alt text, size, content type, the file reference and
    /// IsImage. The copy keeps defaults for every other property, and its File points at the same
    /// IFile instance.
    /// </summary>
    public object Clone()
    {
       var clone = new MediaCollectionItemDTO();
       clone.FileGuid = this.FileGuid;
       
       clone.Guid = Guid;
       clone.Name = Name;
       clone.AltText = AltText;
       clone.Caption = Caption;
       clone.ContentSize = ContentSize;
       clone.ContentType = ContentType;
       clone.File = File;
       clone.IsImage = IsImage;
       return clone;
    }

    public MediaCollectionItemDTO() { }

    /// <summary>
    /// FileGuid is first taken from the entity, then replaced by file.Guid when a file is passed.
    /// Without a file, size, content type and the media flags stay at their defaults. The inherited
    /// Description and Notes are not set here.
    /// </summary>
    public MediaCollectionItemDTO(IMediaCollectionItem entity, IFile? file)
    {
        Guid = entity.Guid;
        Name = entity.Name;
        FileGuid = entity.FileGuid;
        Caption = entity.Caption;
        AltText = entity.AltText;
        ItemType = entity.ItemType;
        MediaCollectionGUID = entity.MediaCollectionGuid.ToString();
        Sequence = entity.Sequence;
        Rating = entity.Rating;
        ViewCount = entity.ViewCount;
        Url = entity.Url;

        if (file != null)
        {
            this.FileGuid = file.Guid;
            // A missing original size counts as 0 bytes, and a null MIME type leaves all three
            // media flags false.
            this.ContentSize = (file.OriginalContentSize ?? 0);
            this.ContentType = file.MimeType;
            this.File = file;
            this.IsImage = this.ContentType != null && MimeUtils.IsImageMimeType(this.ContentType);
            this.IsVideo = this.ContentType != null && MimeUtils.IsVideoMimeType(this.ContentType);
            this.IsAudio = this.ContentType != null && MimeUtils.IsAudioMimeType(this.ContentType);
        }
        IsSelected = false;
    }

    /// <summary>
    /// The item's Guid is set to the file's guid, so it equals FileGuid. A null file gives an empty
    /// model with only IsSelected assigned.
    /// </summary>
    public MediaCollectionItemDTO(IFile? file)
    {
        if (file != null)
        {
            this.FileGuid = file.Guid;
            Guid = file.Guid;
            Name = file.Name;
            ContentSize = (file.OriginalContentSize ?? 0);
            this.ContentType = file.MimeType;
            this.File = file;
            this.IsImage = this.ContentType != null && MimeUtils.IsImageMimeType(this.ContentType);
            this.IsVideo = this.ContentType != null && MimeUtils.IsVideoMimeType(this.ContentType);
            this.IsAudio = this.ContentType != null && MimeUtils.IsAudioMimeType(this.ContentType);
        }
        IsSelected = false;
    }
}
