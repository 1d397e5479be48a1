/*
 * Carries one note attachment to the view, copying its identifiers, name and file details from an
 * attachment entity and deriving media-type flags from the MIME type. It is marked for binary,
 * data-contract and JSON serialization, with the File reference kept out of JSON. Clone makes a
 * shallow copy: each field is copied, and File refers to the same object.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Notes;

using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Utils;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

    [Serializable]
    [DataContract(Namespace = "http://carbon.rentalio.net/v1.0", IsReference = true)]
    [JsonObject(MemberSerialization.OptOut)]
    public class UserNoteAttachmentModel : ICloneable
    {
		public GuidString Guid { get; set; }

        public GuidString FileGuid { get; set; }

        public string Name { get; set; }

		public long ContentSize { get; set; }

		/// <summary>
		/// Formats ContentSize through ByteSize with at most one decimal place, and is computed
		/// again on each read.
		/// </summary>
		public string ContentSizeString
        {
            get
            {
                return Abstractions.Types.ByteSize.FromBytes(ContentSize).ToString("#.#");
            }
        }

        public string ContentType { get; set; }

        public bool IsImage { get; set; }

        public bool IsAudio { get; set; }

        public bool IsVideo { get; set; }

        /// <summary>
        /// The entity constructor does not fill Content; only the setter or Clone sets it.
        /// </summary>
        public string Content { get; set; }

        [JsonIgnore]
        public IFile File { get; set; }

        #region Constructors

        public UserNoteAttachmentModel()
        {
        }

        public UserNoteAttachmentModel(IUserNoteAttachment attachment)
        {
            FileGuid = attachment.FileGuid;
            Guid = attachment.Guid;
            Name = attachment.Name;
            // Without a file, the size is 0 and ContentType is null, which makes all three media
            // flags false.
            ContentSize = attachment.File?.OriginalContentSize ?? 0;
            ContentType = attachment.File?.MimeType;
            File = attachment.File;
            IsImage = ContentType != null && MimeUtils.IsImageMimeType(ContentType);
            IsVideo = ContentType != null && MimeUtils.IsVideoMimeType(ContentType);
            IsAudio = ContentType != null && MimeUtils.IsAudioMimeType(ContentType);
        }

        #endregion

        #region ICloneable

        /// <inheritdoc />
        public object Clone()
        {
            return new UserNoteAttachmentModel()
            {
                FileGuid = FileGuid,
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

        #endregion
    }
