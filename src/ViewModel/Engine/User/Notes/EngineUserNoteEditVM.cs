/*
 * Backs the editor for a single user note, holding its name, body and attachment lists as
 * observable properties. Most actions arrive as property setters: setting Guid loads a note
 * through the notes feature and copies it in, SaveNote adds a new note or updates the loaded one,
 * DeleteNote removes it, and RemoveAttachment drops one pending attachment. Attachments live in
 * two parallel lists, NoteAttachmentGuids and NoteAttachments, plus the HasAttachments flag, and
 * the paths that change attachments update all three together. Refresh flags the linked list view
 * model for reload, so ListVM must be assigned before any setter that calls Refresh runs.
 */
namespace ElviLor.Web.ViewModel.Engine.User.Notes;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Extensions;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using global::System.Collections.Generic;
using global::System.Xml.Serialization;
using Newtonsoft.Json;

    public class EngineUserNoteEditVM : EditableEntityVM<EngineUserNoteEditVM, IUserNote>
    {
        #region Constructor

        public EngineUserNoteEditVM()
        {
            // Starts loaded and in edit mode; only NewNote switches to add mode.
            IsLoaded = true;
            IsAdd = false;

            // The lists are created here so the first Clear, Add or Remove has a list to work on.
            this.NoteAttachmentGuids = new List<GuidString>();
            this.NoteAttachments = new List<UserNoteAttachmentModel>();
        }

        /// <summary>
        /// Only the note's Guid is used; assigning it runs the Guid setter, which fetches the note
        /// again and fills the view model.
        /// </summary>
        public EngineUserNoteEditVM(IUserNote note) : this() =>
            Guid = note.Guid;

        #endregion

        #region Properties

        /// <summary>
        /// Kept out of XML and JSON output; the master view model assigns it, and Refresh depends
        /// on it.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public EngineUserNoteListVM ListVM { get; internal set; }


        public bool HasAttachments
        {
            get => Get<bool>();
            set => Set(value);
        }

		public List<GuidString> NoteAttachmentGuids
        {
            get => Get<List<GuidString>>();
            set => Set(value);
        }

        public List<UserNoteAttachmentModel> NoteAttachments
        {
            get => Get<List<UserNoteAttachmentModel>>();
            set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public string Body
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Any assignment, true or false, deletes the loaded note; with an empty Guid it only
        /// unloads and refreshes the list.
        /// </summary>
        public bool DeleteNote
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (!Guid.IsEmpty)
                {
                    var note = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IUserNotesFeature>().GetNoteByGuid(Guid);

                    BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IUserNotesFeature>().DeleteNote(Guid, true);
                }

                // Marks that no entity is loaded any more, whether or not a note was deleted.
                EntityLoaded = false;

                Refresh();
            }
        }

        /// <summary>
        /// Any assignment leaves the editor without saving: the entity is unloaded and the list
        /// refreshed.
        /// </summary>
        public bool CancelNote
        {
            get => Get<bool>();
            set
            {
                EntityLoaded = false;
                Refresh();
            }
        }

		/// <summary>
		/// Every assignment reloads: the value is stored, the note is fetched by it, and UpdateVM
		/// copies its name, body and attachments over any unsaved edits.
		/// </summary>
		public override GuidString Guid
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                var note = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserNotesFeature>().GetNoteByGuid(value);

                UpdateVM(note);
            }
        }

        /// <summary>
        /// Assigning a file GUID removes that attachment only from the pending lists; the stored
        /// note changes on the next save, when NoteAttachmentGuids is passed to UpdateNote.
        /// </summary>
        public GuidString RemoveAttachment
        {
            get => Get<GuidString>();
            set
            {
                Set(value);

                // A GUID not in the list is ignored and raises no notifications.
                if (NoteAttachmentGuids.Contains(value))
                {
                    NoteAttachmentGuids.Remove(value);
                    // Removes every model with that FileGuid, keeping NoteAttachments in step with
                    // NoteAttachmentGuids.
                    NoteAttachments.RemoveAll(x => x.FileGuid == value);

                    HasAttachments = NoteAttachmentGuids.Count > 0;

                    // The lists are changed in place rather than through Set, so change
                    // notifications are raised here by hand.
                    Changed(() => NoteAttachmentGuids);
                    Changed(() => NoteAttachments);
                    Changed(() => HasAttachments);

                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Any assignment saves. Both success paths reload the note from storage, report success
        /// and refresh the list; the failure paths return early so unsaved edits stay on screen.
        /// </summary>
        public bool SaveNote
        {
            get => Get<bool>();
            set
            {
                Set(value);

                if (IsAdd)
                {
                    // A null or empty name stops the add with a failure message and no refresh.
                    if (Name.IsNotNullOrEmpty())
                    {
                        // The note is created with the current attachment GUIDs; on success the
                        // out parameter supplies the new Guid.
                        if (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                .GetFeature<IUserNotesFeature>().AddNote(Name, Body, GuidString.Empty, out var note,
                                NoteAttachmentGuids))
                        {
                            IsAdd = false;
                            // Setting Guid reloads the view from the new note.
                            Guid = note.Guid;
                        }
                        else
                        {
                            ViewModelItemChanged(this,
                                new VMItemChangedEventArgs() { Success = false, Message = "Note has not been saved." });
                            return;
                        }
                    }
                    else
                    {
                        ViewModelItemChanged(this,
                            new VMItemChangedEventArgs() { Success = false, Message = "Note requires a Name." });
                        return;
                    }
                }
                else
                {
                    // Edit path: the stored note is fetched again by Guid and overwritten by
                    // _Save.
                    _Save(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IUserNotesFeature>().GetNoteByGuid(Guid));

                    IsAdd = false;
                }

                // Reloading shows exactly what was stored, e.g. the attachment list after a
                // removal.
                UpdateVM(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserNotesFeature>().GetNoteByGuid(Guid));

                ViewModelItemChanged(this,
                    new VMItemChangedEventArgs() { Success = true, Message = "Note saved successfully." });

                Refresh();
            }
        }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Default name given to notes started by NewNote; it is static, so all instances share it.
        /// </summary>
        public static string NewNoteName = "New Note";

        public override IUserNote GetEntity(GuidString guid)
        {
            return null;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Called by the list view model's AddNote setter. IsAdd is set so that the next SaveNote
        /// takes the add path, and the attachment lists are emptied so a new note starts without
        /// files.
        /// </summary>
        internal void NewNote()
        {
            EntityLoaded = true;
            IsAdd = true;
            NotificationMessage = null;

            Name = NewNoteName;
            Body = string.Empty;

            NoteAttachments.Clear();
            NoteAttachmentGuids.Clear();
            HasAttachments = false;

            Changed(() => NoteAttachmentGuids);
            Changed(() => NoteAttachments);
            Changed(() => HasAttachments);
            PushUpdates();

            Refresh();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only flags the list for reload; ListVM must be set.
        /// </summary>
        public void Refresh()
        {
            ListVM.Refresh = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies a note into the view model, rebuilding both attachment lists in the same order so
        /// position i in one matches position i in the other. Null Attachments leaves them empty,
        /// and the method always ends in edit mode with the entity loaded.
        /// </summary>
        private void UpdateVM(IUserNote note)
        {
            NotificationMessage = null;
            Name = note.Name;
            Body = note.Body;

            NoteAttachments.Clear();
            NoteAttachmentGuids.Clear();

            if (note.Attachments != null)
            {
                foreach (var fileAttachment in note.Attachments)
                {
                    NoteAttachments.Add(new UserNoteAttachmentModel(fileAttachment));
                    NoteAttachmentGuids.Add(fileAttachment.FileGuid);
                }
                // List notifications are raised only when the note has an attachment collection.
                Changed(() => NoteAttachments);
                Changed(() => NoteAttachmentGuids);
            }

            HasAttachments = NoteAttachments.Count > 0;
            Changed(() => HasAttachments);

            IsAdd = false;

            EntityLoaded = true;

            PushUpdates();
        }

        /// <summary>
        /// Writes Name and Body onto the fetched note and passes it with the current attachment
        /// GUIDs to UpdateNote, so removals made through RemoveAttachment take effect here.
        /// </summary>
        private void _Save(IUserNote note)
        {
            note.Name = Name;
            note.Body = Body;

            BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IUserNotesFeature>().UpdateNote(note, NoteAttachmentGuids);

            PushUpdates();
        }

        #endregion

    }
