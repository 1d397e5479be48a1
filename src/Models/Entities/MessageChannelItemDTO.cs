/*
 * Builds the view of one channel message and its attachments. ToModel copies the entity's fields,
 * resolves the sender's user name through the identity feature, and loads each attached file guid
 * from the directory feature's file repository. Each loaded file becomes a
 * MessageChannelItemFileModel, which flattens it into name, size, MIME type and media flags.
 * Unlike the directory models, nothing is cached, so each mapping queries the identity and file
 * stores again.
 */
namespace ElviLor.Web.Models.Entities;

using System.Runtime.Serialization;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Models;
using ElviLor.Web.Models.Entities.Base;
using Data.Directory.Entities;
using Data.Directory.Enums;
using Newtonsoft.Json;
using ViewModel.Attributes.Grid.Kendo;
using ViewModel.Attributes.Grid.DataTables;

[KendoGridSource]
[DataTablesGridSource]
public class MessageChannelItemDTO : AuditableModel<IMessageChannelItem>
{
    public DateTime? Sent
    {
        get;
        set;
    }
    public DateTime? Received
    {
        get;
        set;
    }
    public string? DisplayName
    {
        get;
        set;
    }
    public string? Topic
    {
        get;
        set;
    }
    public string? Subject
    {
        get;
        set;
    }
    public string? Body
    {
        get;
        set;
    }


    public bool HasFiles { get; set; }
    
    public DateTime? LastRead
    {
        get;
        set;
    }
    
    public IEnumerable<string>? Tags
    {
        get;
        set;
    }
    
    public MetaDataModel? MetaData
    {
        get;
        set;
    }

    public IEnumerable<GuidString>? FileGuids
    {
        get;
        set;
    }

    /// <summary>
    /// Replaced with a new list each time ToModel runs with a non-null entity.
    /// </summary>
    public virtual List<MessageChannelItemFileModel> Files { set; get; } 

    public MessageChannelItemType ItemType
    {
        get;
        set;
    }

    public GuidString? FromUserAccountGuid
    {
        get;
        set;
    }

    public IEnumerable<GuidString>? ToUserAccounts
    {
        get;
        set;
    }

    public GuidString? MessageChannelGuid
    {
        get;
        set;
    }

    public override void ToModel(IMessageChannelItem entity)
    {
        if(entity != null)
        { 
            Sent = entity.Sent;
            Received = entity.Sent;
            Topic = entity.Topic;
            Subject = entity.Subject;
            Body = entity.Body;
            LastRead = entity.LastRead;
            Tags = entity.Tags;
            MetaData = entity.MetaData;
            // FileGuids keeps the raw guid list; Files below holds only the guids that resolve to
            // a file.
            FileGuids = entity.Files;
            ItemType = entity.ItemType;
            FromUserAccountGuid = entity.FromUserAccountGuid;
            ToUserAccounts = entity.ToUserAccounts;
            MessageChannelGuid = entity.MessageChannelGuid;

            // Stays "(Unknown)" when there is no sender guid or the identity feature finds no
            // account for it.
            DisplayName = "(Unknown)";
            var identityFeature = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<Identity.Feature.IIdentityCarbonFeature>();
            if (!FromUserAccountGuid.IsNullOrEmpty())
            {
                
                var user = identityFeature.GetUserAccountByGuid(FromUserAccountGuid!.Value);
                if (user != null)
                {
                    DisplayName = user.UserName;
                }
            }
                
            Files = new List<MessageChannelItemFileModel>();
            if (FileGuids != null)
            {
                // With using var, the context is disposed when the if block ends, after every file
                // has been looked up.
                using var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
                foreach (var file in FileGuids)
                {
                    // A file that is no longer there is left out.
                    if (context.FileRepository.Find(file) is { } found)
                        Files.Add(new MessageChannelItemFileModel(found));
                }
            }
            
            // Computed from Files, so guids that did not resolve do not count; with no guids,
            // Files is empty and this is false.
            HasFiles = Files.Any();
        }
        // Runs after the message fields are set, and also when entity is null.
        base.ToModel(entity);

    }
}

/// <summary>
/// Newtonsoft serializes every public member except File, and the data contract preserves object
/// references.
/// </summary>
[Serializable]
[JsonObject(MemberSerialization.OptOut)]
[DataContract(Namespace = "http://schemas.example/v1.0", IsReference = true)]
public class MessageChannelItemFileModel : ICloneable
{
    public virtual GuidString Guid
    {
        get;
        set;
    }
    
    public virtual GuidString FileGuid
    {
        get;
        set;
    }

    public virtual string Name
    {
        get;
        set;
    }

    public virtual long ContentSize
    {
        get;
        set;
    }

    /// <summary>
    /// Recomputed from ContentSize on every read with the "#.#" format, which allows at most one
    /// decimal digit.
    /// </summary>
    public virtual string ContentSizeString => ByteSize.FromBytes(ContentSize).ToString("#.#");

    public virtual string ContentType
    {
        get;
        set;
    }

    public virtual bool IsImage
    {
        get;
        set;
    }

    public virtual bool IsAudio
    {
        get;
        set;
    }

    public virtual bool IsVideo
    {
        get;
        set;
    }

    public virtual string? Content
    {
        get;
        set;
    }

    [JsonIgnore]
    public virtual IFile? File
    {
        get;
        set;
    }

    public MessageChannelItemFileModel() { }
    /// <summary>
    /// file must not be null: the ! only silences the compiler, so a null argument throws on the
    /// first line. Guid and Content are not assigned here. A missing original size counts as 0, and
    /// a null MIME type leaves all three media flags false.
    /// </summary>
    public MessageChannelItemFileModel(IFile? file)
    {
        FileGuid = file!.Guid;
        Name = file.Name;
        ContentSize = (file.OriginalContentSize ?? 0);
        ContentType = file.MimeType;
        File = file;
        IsImage = ContentType != null && ElviLor.Utils.MimeUtils.IsImageMimeType(ContentType);
        IsVideo = ContentType != null && ElviLor.Utils.MimeUtils.IsVideoMimeType(ContentType);
        IsAudio = ContentType != null && ElviLor.Utils.MimeUtils.IsAudioMimeType(ContentType);
    }

    /// <summary>
    /// A copy with every field carried over.
    /// </summary>
    public virtual object Clone()
    {
        // File is copied by reference, so both models share one IFile instance.
        return new MessageChannelItemFileModel()
        {
            FileGuid = this.FileGuid,
            Guid = this.Guid,
            Name = this.Name,
            ContentSize = this.ContentSize,
            ContentType = this.ContentType,
            Content = this.Content,
            File = this.File,
            IsImage = this.IsImage,
            IsVideo = this.IsVideo,
            IsAudio = this.IsAudio
        };
    }
}
