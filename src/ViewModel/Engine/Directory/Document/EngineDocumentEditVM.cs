/*
 * Edit view model for a document record that pairs the stored entity with an editor view model
 * driven by a document component. InitVM builds the editor and subscribes to ComponentGuid
 * changes, activating each component once and caching it by guid. SetupVM decodes the entity's
 * byte content into editor strings as UTF-8, and UpdateEntity encodes them back, which is why
 * SaveRecord calls UpdateEntity before writing to the document repository. The bool command
 * properties and ExecuteCommand run a component operation whenever they are set: they pass in the
 * current editor text and parameters, then copy the outcome back into the editor.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Components.Document;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Documents;
using ElviLor.Extensions;
using ElviLor.Features.Components;
using ElviLor.Features.Directory;
using ElviLor.Web.Enums;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace ElviLor.Web.ViewModel.Engine.Directory.Document
{
    /// <summary>
    /// ViewModel that represents a Document edit ViewModel in the engine
    /// </summary>
    public class EngineDocumentEditVM : BaseDirectoryDocumentVM<EngineDocumentEditVM, IDocument, IDocumentComponent>
    {
        /// <summary>
        /// Components activated so far, keyed by component guid, so switching back to a component
        /// reuses its instance instead of activating it again. Entries are only ever added here and
        /// live as long as this view model.
        /// </summary>
        private Dictionary<GuidString, IDocumentComponent> _componentCache = new Dictionary<GuidString, IDocumentComponent>();

        #region Constructor(s)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EngineDocumentEditVM() : base() { }

        /// <summary>
        /// Constructor that takes an id.
        /// </summary>
        /// <param name="id">Unique ID of the entity.</param>
        public EngineDocumentEditVM(string id) : base(id) { }

        /// <summary>
        /// Constructor that takes an entity.
        /// </summary>
        /// <param name="entity">Document entity to work with.</param>
        public EngineDocumentEditVM(IDocument entity) : base(entity) { }

#endregion Constructor(s)

#region BaseVM Members

        /// <summary>
        /// Initializes the VM and its editor.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            // The editor only exists from this point, so EditorVM is null before InitVM runs,
            // which is why CreateEntity and SetupVM check it for null.
            EditorVM = new EngineEditorVM();

            EditorVM.StatusText = "Ready.";

            // Nested editor fields are assigned directly throughout this class, and each batch of
            // such assignments is followed by Changed on EditorVM.
            Changed(() => EditorVM);

            // The handler reacts only to ComponentGuid, and an empty guid leaves the current
            // component and editor settings untouched.
            PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                // Update the editor when the component changes.
                if (e.PropertyName == nameof(ComponentGuid))
                {
                    if(ComponentGuid != GuidString.Empty)
                    {
                        if (!_componentCache.ContainsKey(ComponentGuid))
                        {
                            // The first use of a guid activates the component through the engine
                            // manager's components feature and caches it. The cast throws if the
                            // activated object is not an IDocumentComponent.
                            Component = (IDocumentComponent)ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IComponentsCarbonFeature>().ActivateComponentByGuid(ComponentGuid);

                            _componentCache.Add(ComponentGuid, Component);
                        }
                        else
                        {
                            Component = _componentCache[ComponentGuid] as IDocumentComponent;
                        }

                        // Editor type, options and toolbar follow the selected component. These
                        // lines dereference Component without a check, so they expect activation
                        // to have produced an instance.
                        EditorVM.Component = Component;
                        EditorVM.EditorType = Component.EditorType;
                        EditorVM.EditorOptions = Component.EditorOptions;

                        EditorVM.ToolbarOptions = Component.ToolbarItems;

                        Changed(() => EditorVM);

                        PushUpdates();
                    }
                }
            };

            IsLoaded = true;
        }

        #endregion BaseVM Members

        #region IDomainVM<EngineDocumentEditVM,IDocument> Members

        /// <summary>
        /// Creates a Document entity.
        /// </summary>
        /// <returns>Initialized entity.</returns>
        public override IDocument CreateEntity()
        {
            // New documents come from the document repository, named "New Document" and preset to
            // the first component in the component list. With an empty or null list, ComponentGuid
            // keeps whatever the repository gave it.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository.Create();

            entity.Name = "New Document";

            var components = ComponentListVM.GetItems();

            if (components != null && components.Any())
                entity.ComponentGuid = components.FirstOrDefault().Key;

            // When the editor exists it is cleared, so text from a previously loaded document does
            // not carry over into the new one.
            if (EditorVM != null)
            {
                EditorVM.Content = "";
                // IncludeContent is set true wherever the editor text is replaced: here, in
                // SetupVM and in UpdateEditor.
                EditorVM.IncludeContent = true;

                Changed(() => EditorVM);
            }

            return entity;
        }

        /// <summary>
        /// Base method for populating crud after loading the entity.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (EditorVM != null)
            {
                if (entity != null)
                {
                    // Stored bytes are decoded as UTF-8, and a null array becomes an empty string,
                    // the mirror of UpdateEntity storing empty text as null. Example: bytes 0x48
                    // 0x69 decode to "Hi".
                    EditorVM.Content = entity.Content != null ? Encoding.UTF8.GetString(entity.Content) : "";
                    EditorVM.Cooked = entity.CookedContent != null ? Encoding.UTF8.GetString(entity.CookedContent) : "";
                }
                else
                {
                    EditorVM.Content = "";
                    EditorVM.Cooked = "";
                }

                EditorVM.IncludeContent = true;

                // Editor type and options are taken from the component only if one is already set.
                // Otherwise the editor keeps what the ComponentGuid handler last gave it.
                if(Component != null)
                {
                    EditorVM.EditorOptions = Component.EditorOptions;
                    EditorVM.EditorType = Component.EditorType;
                }

                Changed(() => EditorVM);
            }
            // ResetTracking runs here after loading and in SaveRecord after a save, both points
            // where the view model matches the stored entity.
            ResetTracking(this);
        }

        /// <summary>
        /// Base method for updating the entity.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;

            if (entity != null && EditorVM != null)
            {
                // Text is encoded as UTF-8, and an empty or null editor string is stored as null
                // rather than an empty array. A later SetupVM turns that null back into an empty
                // string, so "" survives a round trip.
                entity.Content = EditorVM.Content.IsNotNullOrEmpty() ? Encoding.UTF8.GetBytes(EditorVM.Content) : null;
                entity.CookedContent = EditorVM.Cooked.IsNotNullOrEmpty() ? Encoding.UTF8.GetBytes(EditorVM.Cooked) : null;
            }
        }

        /// <summary>
        /// Gets an entity by the guid.
        /// </summary>
        /// <param name="guid">Unique id of the entity.</param>
        /// <returns>Configured entity if found, else null.</returns>
        public override IDocument? GetEntity(GuidString guid)
        {
            // An empty guid returns null without touching the repository; any other guid returns
            // Find's result, which may itself be null.
            if (guid == GuidString.Empty)
                return null;

            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository.Find(guid);
        }

        /// <summary>
        /// Base method for removing an entity.
        /// </summary>
        /// <param name="model">Entity to operate on.</param>
        /// <returns>True on success.</returns>
        public override bool RemoveRecord(EngineDocumentEditVM model = null)
        {
            // IsSaving is raised and pushed before the repository work and cleared in finally. It
            // therefore drops back even when Remove or Save throws, and the exception still
            // reaches the caller.
            IsSaving = true;

            PushUpdates();

            try
            {
                var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository;

                context.Remove(Entity);

                context.Save();

                // The success event is raised only if Save returned without throwing.
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Document removed successfully."
                });
            }
            finally
            {
                IsSaving = false;

                PushUpdates();
            }

            // Always true when no exception escapes, since failures surface as exceptions rather
            // than as a false result.
            return true;
        }

        /// <summary>
        /// Base method for saving an entity.
        /// </summary>
        /// <param name="model">Entity to operate on.</param>
        /// <returns>True on success, False if a duplicate exists.</returns>
        public override bool SaveRecord(EngineDocumentEditVM model = null)
        {
            IsSaving = true;

            PushUpdates();

            try
            {
                var context = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DocumentRepository;

                // UpdateEntity runs first so the base fields and editor text are copied into
                // Entity before the duplicate check and the write.
                UpdateEntity();

                if (IsAdd)
                {
                    // Duplicates are checked only for new records, and edits go straight to
                    // Update. The early return below still passes through finally, so IsSaving is
                    // cleared.
                    if (DuplicateExists(context))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Document '{Name}' already exists.",
                        });

                        return false;
                    }

                    context.Add(Entity);
                }
                else
                {
                    context.Update(Entity);
                }

                // Order matters here: the entity is saved, then its parameters, then tracking is
                // reset, and only then is _guid taken from Entity, so a newly added record's guid
                // is read after it has been stored.
                context.Save();

                context.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                ResetTracking(this);

                _guid = Entity.Guid;

                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = $"Document saved successfully."
                });
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        #endregion IDomainVM<EngineDocumentEditVM,IDocument> Members

        /// <summary>
        /// Kept in the base Get/Set store. InitVM replaces it with a fresh editor, and other
        /// members fill its fields and then call Changed.
        /// </summary>
        public EngineEditorVM EditorVM
        {
            get { return Get<EngineEditorVM>(); }
            set { Set(value); }
        }

        /// <summary>
        /// These three helpers differ only in the CSS class, icon and label of the HTML paragraph
        /// they build around the text. Each hands the markup to UpdateEditorStatus.
        /// </summary>
        private void UpdateEditorSuccess(string text)
        {
            UpdateEditorStatus($"<p class='font-green-jungle'><strong><i class='fa fa-check-circle'></i> Success:</strong> {text}</p>");
        }

        private void UpdateEditorWarning(string text)
        {
            UpdateEditorStatus($"<p class='font-yellow-lemon'><strong><i class='fa fa-warning'></i> Warning:</strong> {text}</p>");
        }

        private void UpdateEditorError(string text)
        {
            UpdateEditorStatus($"<p class='text-danger'><strong><i class='fa fa-exclamation-circle'></i> Error:</strong> {text}</p>");
        }

        private void UpdateEditorStatus(string text)
        {
            // The markup passes through ExpandVariables before it is stored, and the change is
            // then announced and pushed at once.
            EditorVM.StatusText = text.ExpandVariables();

            Changed(() => EditorVM);

            PushUpdates();
        }

        /// <summary>
        /// Any assignment, true or false, runs the component's Execute, since the setter body does
        /// not look at the value. With no component selected, the value is only stored.
        /// </summary>
        public bool Execute 
        {
            get { return Get<bool>(); }
            set 
            {
                Set(value);

                if (Component != null)
                {
                    // Each command builds a fresh context from the converted parameters and the
                    // current editor and cooked text, so the component works on unsaved edits
                    // rather than on the stored entity.
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    // The return value is discarded, and whatever the out parameter holds, null
                    // included, goes to UpdateEditor.
                    Component.Execute(context, out IDocumentExecuteResult? result);

                    UpdateEditor(context, result);
                }
            }
        }

        /// <summary>
        /// Same pattern as Execute, calling the component's Format.
        /// </summary>
        public bool Format
        {
            get { return Get<bool>(); }
            set 
            { 
                Set(value);

                if (Component != null) 
                {
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    Component.Format(context, out IDocumentFormatResult? result);

                    UpdateEditor(context, result);
                }
            }
        }

        /// <summary>
        /// Same pattern as Execute, calling the component's Parse.
        /// </summary>
        public bool Parse 
        {
            get { return Get<bool>(); }
            set 
            { 
                Set(value);

                if (Component != null)
                {
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    Component.Parse(context, out IDocumentParseResult? result);

                    UpdateEditor(context, result);
                }
            }
        }

        /// <summary>
        /// Same pattern as Execute, calling the component's Compile.
        /// </summary>
        public bool Compile 
        {
            get { return Get<bool>(); }
            set 
            { 
                Set(value);

                if (Component != null)
                {
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    Component.Compile(context, out IDocumentCompileResult? result);

                    UpdateEditor(context, result);
                }
            }
        }

        /// <summary>
        /// Same pattern as Execute, calling the component's Validate.
        /// </summary>
        public bool Validate 
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);

                if (Component != null)
                {
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    Component.Validate(context, out IDocumentValidateResult? result);

                    UpdateEditor(context, result);
                }
            }
        }

        /// <summary>
        /// Setting a method name runs that public method on the component by reflection. GetMethod
        /// matches the exact name; a null name throws ArgumentNullException, and overloads sharing
        /// the name throw AmbiguousMatchException.
        /// </summary>
        public string ExecuteCommand
        {
            get { return Get<string>(); }
            set
            {
                Set(value);

                if (Component != null)
                {
                    var context = new DocumentDataContext(ConvertParameters())
                    {
                        Content = EditorVM.Content,
                        CookedContent = EditorVM.Cooked,
                    };

                    var type = Component.GetType();

                    var method = type.GetMethod(value);

                    IDocumentResult? result = null;

                    // The out argument travels in an object array because Invoke writes the
                    // method's out value back into args[1], which is read after the call.
                    var args = new object[] { context, result };

                    if (method != null && IsDocumentCommand(method))
                    {
                        // The out result is read whatever the method returns; its output is shown
                        // only when the method returns true, its message either way.
                        var success = (bool)method.Invoke(Component, args);

                        result = args[1] as IDocumentResult;

                        if (success)
                        {
                            EditorVM.Output = result?.Output != null ? result.Output.ToString() : null;
                        }

                        EditorVM.StatusText = result?.Message;
                    }
                    else
                    {
                        // A missing method and a method with the wrong signature both end here
                        // with the same message.
                        EditorVM.StatusText = $"Unable to find method {value} on component.";
                    }

                    Changed(() => EditorVM);
                    PushUpdates();
                }
            }
        }

        /// <summary>
        /// Accepts only non-static, non-generic methods that return bool and take two parameters.
        /// The first must accept a DocumentDataContext, and the second must be by-ref with an
        /// IDocumentResult element type. Example: bool Run(IDocumentContext c, out
        /// IDocumentParseResult r) passes, since both conversions hold for those interfaces.
        /// </summary>
        private static bool IsDocumentCommand(MethodInfo method)
        {
            if (method.IsStatic || method.ContainsGenericParameters || method.ReturnType != typeof(bool))
                return false;

            var parameters = method.GetParameters();

            return parameters.Length == 2
                && parameters[0].ParameterType.IsAssignableFrom(typeof(DocumentDataContext))
                && parameters[1].ParameterType.IsByRef
                && typeof(IDocumentResult).IsAssignableFrom(parameters[1].ParameterType.GetElementType());
        }

        /// <summary>
        /// Copies a command's outcome back into the editor. Message and output are copied only when
        /// a result exists, and content only when the component changed it. Cooked content is
        /// copied whenever the context is a DocumentDataContext, which every caller here passes.
        /// </summary>
        private void UpdateEditor(IDocumentContext context, IDocumentResult? result)
        {
            if (result != null)
            {
                EditorVM.StatusText = result.Message;
                EditorVM.Output = result.Output != null ? result.Output.ToString() : null;
            }

            // The flag is set only when the text differs, for example after a Format that rewrote
            // it; unchanged text leaves IncludeContent as it was.
            if (context.Content != EditorVM.Content)
            {
                EditorVM.IncludeContent = true;
                EditorVM.Content = context.Content;
            }

            if (context is DocumentDataContext data)
                EditorVM.Cooked = data.CookedContent;

            Changed(() => EditorVM);
            PushUpdates();
        }

    }
}
