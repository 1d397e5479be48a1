using ElviLor.Configuration;
using ElviLor.Data;
using ElviLor.Engine.Service;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Enums;
using ElviLor;
using System;
using System.Linq;
using ElviLor.ViewModel.Attributes;
using Newtonsoft.Json;
using ElviLor.Logging;
using ElviLor.Web.Events;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base.Parameters;
using ElviLor.Definition;
using ElviLor.Utils.Dynamic;
using ElviLor.Web.Interfaces;

namespace ElviLor.Web.ViewModel.Base.Service
{
    /// <summary>
    /// Represents a base view model for service management, providing properties and commands for configuring, starting,
    /// pausing, and stopping a service within an MVVM architecture.
    /// </summary>
    /// <typeparam name="TModel">The type of the model associated with the service view model. Must inherit from BaseVM.</typeparam>
    public abstract class BaseServiceVM<TModel> : EditableVM<TModel> where TModel : BaseVM
    {
        /// <summary>
        /// Initializes a new instance of the BaseServiceVM class using the specified identifier.
        /// </summary>
        /// <param name="id">The unique identifier to associate with this service view model.</param>
        public BaseServiceVM(string id) : base(id)
        {
            // LoadSettings is abstract and called from the base constructor. An override therefore
            // runs before the derived constructor body and must not rely on state that body sets.
            LoadSettings();
        }

        /// <summary>
        /// Initializes a new instance of the BaseServiceVM class.
        /// </summary>
        protected BaseServiceVM() : this(null)
        {
        }

        /// <summary>
        /// Gets the underlying service associated with the current object.
        /// </summary>
        [JsonIgnore]
        public abstract ICarbonService Service { get; }

        public GuidString Guid
        {
            // A new value on every read, so two reads are never equal.
            get => GuidString.NewGuid();
        }

        public bool DisplayParameters
        {
            get => false;
        }

        public string Legend { get; set; }

        /// <summary>
        /// Gets the date and time when the service was started, or null if the service has not been started.
        /// </summary>
        public DateTime? ServiceStarted
        {
            // Service is read on every access, so it must be non-null whenever these status
            // properties are read.
            get => Service.Started;
        }

        public string ServiceStartedString 
        {
            // "G" uses the current culture's short date and long time pattern. Null while the
            // service has not started.
            get => ServiceStarted?.ToString("G");
        }

        /// <summary>
        /// Gets a value indicating whether the service has been started.
        /// </summary>
        public bool IsStarted
        {
            get => Service.IsStarted;
        }

        /// <summary>
        /// Gets or sets the startup type for the service, determining how the service is initiated when the application
        /// starts.
        /// </summary>
        [EditField(0, "StartupType", FieldType.MultiSelect, Required = true)]
        public StartupType StartupType
        {
            get => Get<StartupType>();
            set => Set(value);
        }

        public string Name
        {
            get => Legend;
        }

        [EditCommand(0, "Save", "Save", CommandType = CommandType.Submit, ButtonClass = "btn-primary")]
        [EditFieldConfig("disable", "IsSaving")]
        public bool SaveService { get; set; }

        public abstract void LoadSettings();

        /// <summary>
        /// Assigning any value triggers a start. The assigned value is ignored and not stored.
        /// </summary>
        public bool StartService
        {
            get => Get<bool>();
            set
            {
                // .Result blocks the caller until the start completes, and a fault surfaces as an
                // AggregateException. The manager is fetched on every call.
                if (Service.StartAsync(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()).Result)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = true,
                        Message = "Service started successfully."
                    });
                    // These properties are computed from Service and have no stored value, so
                    // their changes are announced explicitly before the update is pushed. The
                    // failure branch announces nothing.
                    Changed(() => IsStarted);
                    Changed(() => ServiceStarted);
                    Changed(() => ServiceStartedString);
                    PushUpdates();
                }
                else
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = false,
                        Message = "Unable to start service."
                    });
                }
            }
        }

        public bool PauseService
        {
            get => Get<bool>();
            set { }
        }

        public bool StopService
        {
            get => Get<bool>();
            set
            {
                // Mirrors StartService: it blocks on the stop, then notifies the same derived
                // properties only on success.
                if (Service.StopAsync(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()).Result)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = true,
                        Message = "Service stopped successfully."
                    });
                    Changed(() => IsStarted);
                    Changed(() => ServiceStarted);
                    Changed(() => ServiceStartedString);
                    PushUpdates();
                }
                else
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = false,
                        Message = "Unable to stop service."
                    });
                }
            }
        }
    }
}
