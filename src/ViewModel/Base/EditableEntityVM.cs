using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Abstractions;
using ElviLor.Extensions;
using ElviLor.Logging;
using ElviLor.Web.Attributes;
using ElviLor.Web.Events;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace ElviLor.Web.ViewModel.Base
{
    /// <summary>
    /// Use this to have more managed control over CRUD functionalities
    /// </summary>
    public abstract class EditableEntityVM<TModel, TEntity> : EditableVM<TModel>
        where TModel : BaseVM
          where TEntity : IEntity
    {
        /// <summary>
        /// Loads the entity with the given guid.
        /// </summary>
        public abstract TEntity GetEntity(GuidString guid);

        /// <summary>
        /// Event when <see cref="RemoveRecord(TModel?)"/> is being executed.
        /// </summary>
        public event Action OnRemoveBefore = () => { };

        /// <summary>
        /// Event when <see cref="RemoveRecord(TModel?)"/> has failed.
        /// </summary>
        public event Action OnRemoveFail = () => { };

        /// <summary>
        /// Event when <see cref="RemoveRecord(TModel?)"/> has executed successfully.
        /// </summary>
        public event Action OnRemoveSuccess = () => { };

        /// <summary>
        /// Event when an Add command is issued before <see cref="EditableVM{TModel}.AddRecord(TModel?)"/>
        /// </summary>
        public event Action OnAddBefore = () => { };

        /// <summary>
        /// Event when an Add command is fail from <see cref="EditableVM{TModel}.AddRecord(TModel?)"/>
        /// </summary>
        public event Action OnAddFail = () => { };

        /// <summary>
        /// Event when an Add command is issued after <see cref="EditableVM{TModel}.AddRecord(TModel?)"/>
        /// </summary>
        public event Action OnAddSuccess = () => { };

        /// <summary>
        /// Event when an Save command is issued before <see cref="EditableVM{TModel}.SaveRecord(TModel?)"/>
        /// </summary>
        public event Action OnSaveBefore = () => { };

        /// <summary>
        /// Event when an Save command is issued after <see cref="EditableVM{TModel}.SaveRecord(TModel?)"/>
        /// </summary>
        public event Action OnSaveSuccess = () => { };

        /// <summary>
        /// Event when an Save command is fail from <see cref="EditableVM{TModel}.SaveRecord(TModel?)"/>
        /// </summary>
        public event Action OnSaveFail = () => { };


        /// <summary>
        /// Event when an UpdateEntityVM command is issued before <see cref="UpdateVM"/>
        /// </summary>
        public event Action OnUpdateVM = () => { };

        /// <summary>
        /// Event when an ClearEntityVM command is issued before <see cref="ClearVM"/>
        /// </summary>
        public event Action OnClearVM = () => { };

        protected GuidString _selectedGuid = GuidString.Empty;

        protected GuidString _guid = GuidString.Empty;

        /// <summary>
        /// Order matters: ClearVM resets IsAdd, Entity and the message first, InitVM runs next, and
        /// only then is a fresh entity created and marked as an add, so SetupVM sees the add state.
        /// </summary>
        public EditableEntityVM(string id) : base(id)
        {
            ClearVM();
            InitVM();
            Entity = CreateEntity();
            IsAdd = true;
            SetupVM();
            UpdateVM();
        }

        public EditableEntityVM() : this(null)
        {            
        }

        /// <summary>
        /// A null entity is replaced with CreateEntity and marked as an add. A non-null entity is a
        /// stored record: it is edited, not added, under its own Guid.
        /// </summary>
        public EditableEntityVM(string id, TEntity entity) : base(id)
        {
            ClearVM();
            InitVM();
            if (entity == null)
            {
                entity = CreateEntity();
                IsAdd = true;
                SetupVM();
            }
            else
            {
                Entity = entity;
                IsAdd = false;
                _guid = entity.Guid;
                SetupVM();
            }
            this.Entity = entity;
            UpdateVM();
        }

        public EditableEntityVM(TEntity entity) : this(null, entity)
        {            
        }

        
        public bool EntityLoaded
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
                PushUpdates();
            }
        }

        [Ignore]
        [JsonIgnoreInternal]
        public TEntity Entity { get; set; }

        /// <summary>
        /// Setting this starts a new record. Valid JSON for TEntity becomes the entity; null, empty
        /// or invalid JSON falls back to CreateEntity. The form is always cleared first, so earlier
        /// edits are dropped.
        /// </summary>
        public string AddEntity
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                ClearVM();
                if (!string.IsNullOrEmpty(value))
                {
                    if (value.IsValidJson<TEntity>())
                    {
                        Entity = JsonConvert.DeserializeObject<TEntity>(value);
                    }
                    else
                    {
                        Entity = CreateEntity();
                    }
                }
                else
                {
                    Entity = CreateEntity();
                }
                IsAdd = true;
                SetupVM();
                UpdateVM();
            }
        }

        /// <summary>
        /// Any value, true or false, clears and refreshes the form. The value is not stored, so the
        /// getter keeps returning whatever Set last wrote.
        /// </summary>
        public virtual bool CancelEntity
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                ClearVM();
                UpdateVM();
            }
        }

        /// <summary>
        /// Nothing is removed while Guid is empty, so an unsaved add record cannot be deleted.
        /// After a removal the form is cleared, but a failure leaves it as it was.
        /// </summary>
        public virtual bool DeleteEntity
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
                try
                {
                    if (!Guid.IsEmpty)
                    {
                        OnRemoveBefore?.Invoke();
                        if (RemoveRecord(this as TModel))
                        {
                            OnRemoveSuccess?.Invoke();
                            ClearVM();
                            UpdateVM();
                        }
                        else
                        {
                            // OnRemoveFail
                            OnRemoveFail?.Invoke();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A thrown exception is logged, the fail event is raised, and the base
                    // exception message is sent to the page instead of being rethrown.
                    CarbonLogger.CreateFromException(ex.GetBaseException()).Log();
                    OnRemoveFail?.Invoke();
                    ViewModelItemChanged.Invoke
                    (
                        this,
                        new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Error: {ex.GetBaseException().Message}."
                        }
                    );
                }                
            }
        }

        [Ignore]
        [JsonIgnoreInternal]
        public GuidString SelectedGuid
        {
            get
            {
                return _selectedGuid;
            }
            // An empty guid does not clear Entity; the current entity stays and its Guid is copied
            // back. A non-empty guid loads through GetEntity and switches to edit mode.
            set
            {
                _selectedGuid = value;
                Changed(() => SelectedGuid);
                if (!value.IsEmpty)
                {
                    Entity = GetEntity(value);
                    IsAdd = false;
                }
                // GetEntity may return null, so Guid is only updated when an entity is present.
                if (Entity != null)
                {
                    Guid = Entity.Guid;
                }
                SetupVM();
                UpdateVM();
            }
        }


        /// <summary>
        /// The change notice is raised only when the value really differs, which avoids redundant
        /// pushes to the page.
        /// </summary>
        public virtual GuidString Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                if (value != _guid)
                {
                    _guid = value;
                    Changed(() => Guid);
                }
            }
        }

        /// <summary>
        /// Valid JSON replaces Entity before saving. Otherwise the current Entity is saved as it
        /// stands, and null is handled the same way, which is how the SaveEntity command works.
        /// IsAdd chooses between AddRecord and SaveRecord.
        /// </summary>
        public string SaveEntity
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
                if (value.IsValidJson<TEntity>())
                {
                    Entity = JsonConvert.DeserializeObject<TEntity>(value);
                }
                if (IsAdd)
                {
                    try
                    {
                        OnAddBefore?.Invoke();
                        if (AddRecord(this as TModel))
                        {
                            // After a successful add the record counts as existing, so the next
                            // save goes through SaveRecord; the page and the bindings on Guid
                            // learn the Guid it was stored under.
                            IsAdd = false;
                            Changed(() => Guid);
                            OnAddSuccess?.Invoke();
                        }
                        else
                        {
                            OnAddFail?.Invoke();
                        }
                    }
                    catch (Exception ex)
                    {
                        CarbonLogger.CreateFromException(ex.GetBaseException()).Log();
                        OnAddFail?.Invoke();
                        ViewModelItemChanged.Invoke
                        (
                            this,
                            new VMItemChangedEventArgs()
                            {
                                Success = false,
                                Message = $"Error: {ex.GetBaseException().Message}."
                            }
                        );
                    }
                }
                else
                {
                    try
                    {
                        OnSaveBefore?.Invoke();
                        if (SaveRecord(this as TModel))
                        {
                            IsAdd = false;
                            OnSaveSuccess?.Invoke();
                        }
                        else
                        {
                            // OnSaveFail
                            OnSaveFail?.Invoke();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the other handlers, this one logs the full exception, while the
                        // page still gets only the base message.
                        CarbonLogger.CreateFromException(ex).Log();
                        OnSaveFail?.Invoke();
                        ViewModelItemChanged.Invoke
                        (
                            this,
                            new VMItemChangedEventArgs()
                            {
                                Success = false,
                                Message = $"Error: {ex.GetBaseException().Message}."
                            }
                        );
                    }
                }                
                // The form is refreshed after the add or save, whether it succeeded, failed or
                // threw.
                UpdateVM();
            }
        }
        
        public virtual void UpdateEntity()
        {
        }

        public virtual void InitVM()
        {
        }

        public virtual void SetupVM()
        {
        }


        /// <summary>
        /// EntityLoaded follows whether Entity is null. Its setter already pushes once, and the
        /// push at the end sends the notices raised here.
        /// </summary>
        public virtual void UpdateVM()
        {
            if (Entity != null)
            {
                EntityLoaded = true;
            }
            else
            {
                EntityLoaded = false;
            }
            OnUpdateVM?.Invoke();
            Changed(() => IsAdd);
            Changed(() => EntityLoaded);
            Changed(() => NotificationMessage);
            PushUpdates();
        }

        /// <summary>
        /// Command names are matched case-insensitively. Unknown commands are ignored. Add and Save
        /// pass null, so a new default entity is made or the current one is saved.
        /// </summary>
        public override void ExecuteVMCommand(ViewModelCommandEventArgs args)
        {
            if ("AddEntity".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
            {
                AddEntity = null;
                return;
            }
            else if ("SaveEntity".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
            {
                SaveEntity = null;
                return;
            }
            else if ("CancelEntity".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
            {
                CancelEntity = true;
                return;
            }
            else if ("DeleteEntity".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
            {
                DeleteEntity = true;
                return;
            }
        }
        
        /// <summary>
        /// By default this returns default(TEntity), which is null for reference types, so
        /// EntityLoaded stays false unless a subclass overrides it.
        /// </summary>
        public virtual TEntity CreateEntity()
        {
            return default(TEntity);
        }

        /// <summary>
        /// Only the notices are raised here and nothing is pushed; the caller must call UpdateVM,
        /// or PushUpdates, to send them to the page. The Guid is emptied with the entity, so nothing
        /// of the previous record is loaded for the next one.
        /// </summary>
        public virtual void ClearVM()
        {
            IsAdd = true;
            Entity = default(TEntity);
            _guid = GuidString.Empty;
            EntityLoaded = false;
            NotificationMessage = null;
            OnClearVM?.Invoke();
            SetupVM();
            Changed(() => IsAdd);
            Changed(() => EntityLoaded);
            Changed(() => NotificationMessage);
            Changed(() => Guid);
        }
    }
}
