/*
 * Document editor view model that EditorVMConverter turns into JSON. Content and Cooked raise
 * their own change events after storing the new value, and StatusText pushes updates as soon as it
 * is set. IncludeContent starts true and is cleared by the converter once content has been sent.
 * The text travels again only after the flag is set back to true. The constructor starts
 * EditorOptions as an empty dictionary.
 */
using ElviLor.Components.Document;
using ElviLor.Components.Document.Toolbar;
using ElviLor.Enums;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviLor.Web.ViewModel.Engine
{
    [JsonConverter(typeof(EditorVMConverter))]
    public class EngineEditorVM : BaseVM
    {
        /// <summary>
        /// Each event starts with a no-op handler, so raising it works with no subscriber.
        /// </summary>
        public event Action OnContentChange = (() => { });
        public event Action OnCookedChange = (() => { });

        public EngineEditorVM()
            :base()
        {
            IsLoaded = true;
            IncludeContent = true;
            EditorOptions = new Dictionary<string, object>();
        }

        public IDocumentComponent  Component
        {
            get { return Get<IDocumentComponent>(); }
            set { Set(value); }
        }

        /// <summary>
        /// A plain auto-property, not stored through Get and Set; the converter reads it to decide
        /// whether to send Content and Cooked.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool IncludeContent { get; set; }

        public string Content
        {
            get { return Get<string>(); }
            set
            {
                // The value is stored before the event fires, so handlers read the new content.
                Set(value);
                OnContentChange?.Invoke();
            }
        }

        public string Cooked
        {
            get { return Get<string>(); }
            set 
            {
                // As with Content, handlers see the new cooked value.
                Set(value);
                OnCookedChange?.Invoke();
            }
        }

        public string MimeType
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Encoding
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The class converter writes this value itself as the enum name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public DocumentEditorType EditorType
        {
            get { return Get<DocumentEditorType>(); }
            set { Set(value); }
        }

        public Dictionary<string, object> EditorOptions
        {
            get { return Get<Dictionary<string, object>>(); }
            set { Set(value); }
        }

        public List<DocumentEditorToolbarItem> ToolbarOptions
        {
            get { return Get<List<DocumentEditorToolbarItem>>(); }
            set { Set(value); }
        }

        public string StatusText
        {
            get { return Get<string>(); }
            set 
            {
                Set(value);
                // Only this setter calls PushUpdates, so a status change is sent right away.
                PushUpdates();
            }
        }

        public string Output
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
