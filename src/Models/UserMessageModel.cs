using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;
using ElviLor.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ElviLor.Extensions;
using ElviLor.Features.ClientAccount;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Features.Directory;
using ElviLor.Utils;

namespace ElviLor.Web.Models
{

    /// <summary>
    ///     View model for a UserMessage.
    /// </summary>
    [Serializable]
    public class UserMessageModel : Observable, ICloneable
    {

        /// <summary>
        /// All three lists start empty, not null, so the record constructor and Clone can add to
        /// them directly.
        /// </summary>
        public UserMessageModel()
        {
            IsRead = false;
            ToUserGuids = new List<GuidString>();
            MessageAttachmentGuids = new List<GuidString>();
            MessageAttachments = new List<UserMessageAttachmentModel>();
            HasAttachments = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMessageModel"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public UserMessageModel(IUserMessage message): this()
        {
            // Chaining to this() makes the lists exist before the Adds below. The managers are
            // fetched on every construction; message must not be null.
            var clientFeature = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IClientAccountCarbonFeature>();
            var identityFeature =
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>();
            var userManager = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager();
            Guid = message.Guid;
            // Only null is replaced; an empty subject is kept as is.
            Subject = (message.Subject ?? "(No Subject)");
            Body = message.Body;
            UserMessagePriority = message.UserMessagePriority;
            UserMessageFolder = message.UserMessageFolder;
            MessageType = message.MessageType;
            // CreatedDate is shifted into user time through the client feature; that conversion
            // must yield a value, since .Value throws on null.
            var sent = clientFeature.ToUserDateTime(message.CreatedDate).Value;

            // MessageDate holds the short TimeOrDate form; FullMessageDate uses the "f" pattern,
            // long date with short time, in the current UI culture.
            MessageDate = sent.TimeOrDate();
            FullMessageDate = sent.ToString("f", CultureInfo.CurrentUICulture);
            FromUserGuid = message.FromUserAccountGuid;
            // A sender equal to the current identity shows as "Me"; otherwise the account's user
            // name, or "(Unknown)" when the account or its name is missing.
            if (FromUserGuid == userManager.Identity.UserAccountGuid)
            {
                FromUser = ("Me");
            }
            else
            {
                var fromAccount = identityFeature.GetUserAccountByGuid(message.FromUserAccountGuid);

                FromUser = (fromAccount?.UserName ?? "(Unknown)");
            }

            // Same rule for the recipient.
            if (message.ToUserAccountGuid == userManager.Identity.UserAccountGuid)
            {
                ToUser = ("Me");
            }
            else
            {
                var returnUser = identityFeature.GetUserAccountByGuid(message.ToUserAccountGuid) ;
                ToUser = (returnUser?.UserName ?? "(Unknown)");
            }

            // A stored record has one recipient, so ToUserGuids ends with exactly that one entry.
            ToUserGuids.Add(message.ToUserAccountGuid);
            // Any LastRead value counts as read; the time itself is not kept.
            if (message.LastRead != null)
            {
                IsRead = true;
            }

            // A null Attachments collection means no attachments. Models and Guids are added in
            // the same pass, so the two lists stay index-aligned. The Guids are those of the
            // attached files, which is what sending a message takes.
            if (message.Attachments != null)
            {
                foreach (var attachment in message.Attachments)
                {
                    MessageAttachments.Add(new UserMessageAttachmentModel(attachment));
                    MessageAttachmentGuids.Add(attachment.FileGuid);
                }
            }

            // Derived from the Guid list, so it matches the attachments just added.
            HasAttachments = MessageAttachmentGuids.Count > 0;
        }

        /// <summary>
        /// Builds one new outgoing message per entry in ToUserGuids, always from the current
        /// identity and always as a normal-priority user message in the Inbox; this model's folder,
        /// priority, type and attachments are not carried over. Empty ToUserGuids gives an empty
        /// list; a repeated Guid gives a repeated message.
        /// </summary>
        public virtual List<IUserMessage> ToMessages()
        {
            List<IUserMessage> messages= new List<IUserMessage>();
            var context =
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext();
           
            

            var userManager = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager();
            foreach (var guid in ToUserGuids)
            {
                var msg = context.UserMessageRepository.Create();
                msg.ToUserAccountGuid = guid;
                msg.FromUserAccountGuid = userManager.Identity.UserAccountGuid;
                msg.Subject = this.Subject;
                msg.Body = this.Body;
                msg.MessageType = UserMessageType.User;
                msg.UserMessageFolder = UserMessageFolder.Inbox;
                msg.UserMessagePriority = UserMessagePriority.Normal;
                messages.Add(msg);
            }

            return messages;
        }

        public virtual GuidString Guid { get; set; }

        public virtual String Subject { get; set; }

        public virtual String Body { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public virtual UserMessageFolder UserMessageFolder { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public virtual UserMessagePriority UserMessagePriority { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public virtual UserMessageType MessageType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsRead { get; set; }

        /// <summary>
        /// Gets or sets the formatted message date.
        /// </summary>
        /// <value>
        /// The message date.
        /// </value>
        public virtual String MessageDate { get; set; }

        public virtual String FullMessageDate { get; set; }

        /// <summary>
        /// Gets or sets from user.
        /// </summary>
        /// <value>
        /// From user.
        /// </value>
        public virtual String FromUser { get; set; }
        public virtual GuidString FromUserGuid { get; set; }

        /// <summary>
        /// Gets or sets to user.
        /// </summary>
        /// <value>
        /// To user.
        /// </value>
        public virtual String ToUser { get; set; }

        /// <summary>
        /// Gets or sets to user GUID.
        /// </summary>
        /// <value>
        /// To user GUID.
        /// </value>
        public virtual List<GuidString> ToUserGuids { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this message has attachments.
        /// </summary>
        /// <value>
        /// <c>true</c> if this message has attachments; otherwise, <c>false</c>.
        /// </value>
        public virtual bool HasAttachments
        {
            // These three attachment properties are held by Observable's Get and Set, unlike the
            // plain auto-properties above.
            get { return Get<bool>(); }
            set { Set(value); }

        }

        public virtual List<GuidString> MessageAttachmentGuids
        {
            get { return Get<List<GuidString>>(); }
            set { Set(value); }

        }

        public virtual List<UserMessageAttachmentModel> MessageAttachments
        {
            get { return Get<List<UserMessageAttachmentModel>>(); }
            set { Set(value); }

        }


        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Attachment models are cloned one by one and the attachment Guid list is copied, so
            // changes to those lists on the clone do not reach the source.
            var model = new UserMessageModel
            {
                Guid = Guid,
                Subject = Subject,
                Body = Body,
                UserMessageFolder = UserMessageFolder,
                UserMessagePriority = UserMessagePriority,
                MessageType = MessageType,
                MessageDate = MessageDate,
                FullMessageDate = FullMessageDate,
                FromUser = FromUser,
                FromUserGuid = FromUserGuid,
                ToUser = ToUser,
                ToUserGuids = ToUserGuids,
                IsRead = IsRead,
                MessageAttachmentGuids = new List<GuidString>(MessageAttachmentGuids)
            };
            foreach (var attachment in MessageAttachments)
            {
                model.MessageAttachments.Add(attachment.Clone() as UserMessageAttachmentModel);
            }

            // Recomputed from the copied Guid list rather than copied from HasAttachments.
            model.HasAttachments = model.MessageAttachmentGuids.Count > 0;
            return model;
        }

        /// <summary>
        /// Gets the attachment contents.
        /// </summary>
        public virtual void GetAttachmentContent()
        {
            // Fills Content with each file's bytes as Base64; an attachment without a File gets
            // null, replacing any earlier Content.
            foreach (var attachment in MessageAttachments)
            {
                attachment.Content = attachment.File?.ReadStream().ToBase64String();
            }
        }


    }

    /// <summary>
    ///     View model for a message attachment.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://carbon.rentalio.net/v1.0")]
    [JsonObject(MemberSerialization.OptOut)]
    public class UserMessageAttachmentModel : ICloneable
    {
        /// <summary>
        /// Gets or sets the guid of the attachment.
        /// </summary>
        /// <value>
        /// The attachment guid.
        /// </value>
        public virtual GuidString Guid { get; set; }

        /// <summary>
        /// Gets or sets the file GUID.
        /// </summary>
        /// <value>
        /// The file GUID.
        /// </value>
        public virtual GuidString FileGuid { get; set; }

        /// <summary>
        /// Gets or sets the name of the attachment.
        /// </summary>
        /// <value>
        /// The name of the attachment.
        /// </value>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets the size of the attachment.
        /// </summary>
        public virtual long ContentSize { get; set; }

        /// <summary>
        /// Gets the size of the content.
        /// </summary>
        public virtual string ContentSizeString
        {
            // One decimal at most with a unit from ByteSize, so 1536 bytes reads as 1.5 KB.
            get { return ByteSize.FromBytes(ContentSize).ToString("#.#"); }
        }

        /// <summary>
        /// Gets or sets the type of the content.
        /// </summary>
        /// <value>
        /// The type of the content.
        /// </value>
        public virtual string ContentType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is image.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is image; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsImage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UserMessageAttachmentModel"/> is audio.
        /// </summary>
        /// <value>
        ///   <c>true</c> if audio; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsAudio { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UserMessageAttachmentModel"/> is video.
        /// </summary>
        /// <value>
        ///   <c>true</c> if video; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsVideo { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        public virtual string Content { get; set; }

        /// <summary>
        /// Not serialized to JSON; Content carries the bytes once GetAttachmentContent has run.
        /// </summary>
        [JsonIgnore]
        public virtual IFile File { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserMessageAttachmentModel"/> class.
        /// </summary>
        public UserMessageAttachmentModel()
        {
                
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserMessageAttachmentModel"/> class.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        public UserMessageAttachmentModel(IUserMessageAttachment attachment)
        {
            // With no File, size is 0, ContentType is null and all three media flags are false.
            FileGuid = attachment.FileGuid;
                
            this.Guid = attachment.Guid;
            this.Name = attachment.Name;
            this.ContentSize = attachment.File?.OriginalContentSize ?? 0;
            this.ContentType = attachment.File?.MimeType;
            File = attachment.File;
            // Each flag is false when ContentType is null; the three are checked independently.
            IsImage = ContentType != null && ContentType.IsImageMimeType();
            IsVideo = ContentType != null && ContentType.IsVideoMimeType();
            IsAudio = ContentType != null && ContentType.IsAudioMimeType();

        }

        /// <summary>
        /// Returns a new <see cref="T:System.Object" /> that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public virtual object Clone()
        {
            // The clone refers to the same File object as the source; the other members are values
            // or strings.
            return new UserMessageAttachmentModel
            {
                FileGuid= FileGuid,
                Guid = Guid,
                Name = Name,
                ContentSize = ContentSize,
                ContentType = ContentType,
                Content = Content,
                File = File,
                IsImage = IsImage,
                IsVideo = IsVideo,
                IsAudio = IsAudio
            };
        }
    }
}
