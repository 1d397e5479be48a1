/*
 * Backs the edit form for a directory application record: it loads an entity's fields into
 * bindable properties, lets lookup lists supply the selected Guids, and writes the edited values
 * back through the application repository. InitVM must run first, since it builds the eight lookup
 * lists and the four sub-setting view models that CreateEntity and SetupVM read or replace.
 * SetupVM copies the entity into the properties, or clears them when there is no entity, then
 * resets tracking; UpdateEntity copies them back. SaveRecord and RemoveRecord wrap repository
 * calls in an IsSaving flag that is pushed to the view before and after, and report the outcome
 * through ViewModelItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Application;
using ElviLor.Configuration;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Extensions;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Engine.Directory.Contact;
using ElviLor.Web.ViewModel.Engine.Directory.Country;
using ElviLor.Web.ViewModel.Engine.Directory.Culture;
using ElviLor.Web.ViewModel.Engine.Directory.Currency;
using ElviLor.Web.ViewModel.Engine.Directory.IdentityProvider;
using ElviLor.Web.ViewModel.Engine.Directory.Timezone;
using ElviLor.Web.ViewModel.Engine.User;



namespace ElviLor.Web.ViewModel.Engine.Directory.Application
{
    /// <summary>
    /// Edit view model for IApplication; it passes itself as the first type argument, so the
    /// overridden RemoveRecord and SaveRecord take this type as their optional model.
    /// </summary>
    public class EngineApplicationEditVM : BaseDirectoryComponentVM<EngineApplicationEditVM, IApplication, IApplicationComponent>
    {
        #region Properties

        /// <summary>
        /// Lookup that supplies run-as user choices; InitVM creates it, and CreateEntity and
        /// SetupVM take its first item as the default RunAsUserGuid.
        /// </summary>
        public EngineUserLookupVM RunAsUserListVM
        {
            get => Get<EngineUserLookupVM>();
            set => Set(value);
        }
             
        /// <summary>
        /// Unlike the other Guid selections, UpdateEntity writes this to the entity even when
        /// empty, and SetupVM fills it from the lookup's first item when it is null or empty.
        /// </summary>
        public GuidString? RunAsUserGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineCultureLookupVM CultureListVM
        {
            get => Get<EngineCultureLookupVM>();
            set => Set(value);
        }
             
        public GuidString? CultureGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineTimeZoneLookupVM TimeZoneListVM
        {
            get => Get<EngineTimeZoneLookupVM>();
            set => Set(value);
        }
             
        public GuidString? TimezoneGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineCurrencyLookupVM CurrencyListVM
        {
            get => Get<EngineCurrencyLookupVM>();
            set => Set(value);
        }
             
        public GuidString? CurrencyGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineCountryLookupVM CountryListVM
        {
            get => Get<EngineCountryLookupVM>();
            set => Set(value);
        }
             
        /// <summary>
        /// Replaced in InitVM and again on every SetupVM call; each new instance gets a handler
        /// that raises Changed for this property and pushes updates, so edits inside the nested
        /// settings reach the form.
        /// </summary>
        public EngineApplicationBindingVM BindingVM
        {
            get => Get<EngineApplicationBindingVM>();
            set => Set(value);
        }
             
        public EngineApplicationProxyVM ProxyVM
        {
            get => Get<EngineApplicationProxyVM>();
            set => Set(value);
        }
             
        public EngineApplicationRewriteVM RewriteVM
        {
            get => Get<EngineApplicationRewriteVM>();
            set => Set(value);
        }
             
        public EngineApplicationFiltersVM FiltersVM
        {
            get => Get<EngineApplicationFiltersVM>();
            set => Set(value);
        }
             
        public GuidString? CountryGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineContactLookupVM ContactListVM
        {
            get => Get<EngineContactLookupVM>();
            set => Set(value);
        }
             
        public GuidString? ContactGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineApplicationLookupVM DependantApplicationListVM
        {
            get => Get<EngineApplicationLookupVM>();
            set => Set(value);
        }
             
        public GuidString? DependantApplicationGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public string SiteName
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Builds a new list on every read, pairing each StartupType's int value with its label;
        /// only Manual and Automatic are offered, so a stored value outside these two has no entry
        /// here.
        /// </summary>
        public List<KeyValuePair<int, string>> StartupTypeList
        {
            get
            {
                return new List<KeyValuePair<int, string>>()
                {
                    new KeyValuePair<int, string>((int)StartupType.Manual, "Manual"),
                    new KeyValuePair<int, string>((int)StartupType.Automatic, "Automatic"),
                };
            }
        }
        /// <summary>
        /// Defaults to Manual both in CreateEntity and in SetupVM when there is no entity.
        /// </summary>
        public StartupType StartupType
        {
            get => Get<StartupType>();
            set => Set(value);
        }
             
        public string BaseRootPath
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string BaseRootPathHelp
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string ContentRootPath
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string ContentRootPathHelp
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string WebRootPath
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string WebRootPathHelp
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string ProxyRoute
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string SiteAddressUrl
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string Email
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string Encoding
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public string MessageOfTheDay
        {
            get => Get<string>();
            set => Set(value);
        }
             
        public GuidString? IdentityProviderGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
             
        public EngineIdentityProviderLookupVM IdentityProviderListVM
        {
            get => Get<EngineIdentityProviderLookupVM>();
            set => Set(value);
        }
            
        #endregion // Properties

        #region Constructors

        public EngineApplicationEditVM()
        {
            
        }

        public EngineApplicationEditVM(string id) 
            : base(id)
        {
            
        }

        public EngineApplicationEditVM(IApplication entity)
            : base(entity)
        {

        }

        #endregion //Constructors

        #region IViewModel Members

        /// <summary>
        /// Builds the lookup lists and sub-setting view models, links each selected-Guid property
        /// to its lookup, then marks the model loaded; CreateEntity and SetupVM read
        /// RunAsUserListVM, so this has to run before them.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            
            // Each lookup is created with Refresh set and paging turned off, so its items come as
            // one unpaged list, which is what the first-item defaults below rely on.
            RunAsUserListVM = new EngineUserLookupVM();
            RunAsUserListVM.Refresh = true;
            RunAsUserListVM.IsPaged = false;
                        
            ContactListVM = new EngineContactLookupVM();
            ContactListVM.Refresh = true;
            ContactListVM.IsPaged = false;
                        
            IdentityProviderListVM = new EngineIdentityProviderLookupVM();
            IdentityProviderListVM.Refresh = true;
            IdentityProviderListVM.IsPaged = false;

            CultureListVM = new EngineCultureLookupVM();
            CultureListVM.Refresh = true;
            CultureListVM.IsPaged = false;

            TimeZoneListVM = new EngineTimeZoneLookupVM();
            TimeZoneListVM.Refresh = true;
            TimeZoneListVM.IsPaged = false;

            CurrencyListVM = new EngineCurrencyLookupVM();
            CurrencyListVM.Refresh = true;
            CurrencyListVM.IsPaged = false;

            CountryListVM = new EngineCountryLookupVM();
            CountryListVM.Refresh = true;
            CountryListVM.IsPaged = false;

            DependantApplicationListVM = new EngineApplicationLookupVM();
            DependantApplicationListVM.Refresh = true;
            DependantApplicationListVM.IsPaged = false;
                        
// These four instances are replaced when SetupVM runs; until then their handlers raise Changed for
// the matching property and push updates to the view.
BindingVM = new EngineApplicationBindingVM(this);
BindingVM.OnChange += () =>
{
    Changed(() => BindingVM);
    PushUpdates();
};
ProxyVM = new EngineApplicationProxyVM(this);
ProxyVM.OnChange += () =>
{
    Changed(() => ProxyVM);
    PushUpdates();
};
RewriteVM = new EngineApplicationRewriteVM(this);
RewriteVM.OnChange += () =>
{
    Changed(() => RewriteVM);
    PushUpdates();
};
FiltersVM = new EngineApplicationFiltersVM(this);
FiltersVM.OnChange += () =>
{
    Changed(() => FiltersVM);
    PushUpdates();
};
                // Each Binding.Create call passes an expression that compares a selected-Guid
                // property with the matching lookup's Key; the eight calls cover every lookup
                // created above, one each.
                Binding.Create<bool>(()=>
                IdentityProviderGuid
                == 
                IdentityProviderListVM
                .Key);
                
                
                
                Binding.Create<bool>(()=>
                ContactGuid
                == 
                ContactListVM
                .Key);
                
                
                
                Binding.Create<bool>(()=>
                RunAsUserGuid
                == 
                RunAsUserListVM
                .Key);

                Binding.Create<bool>(() => CultureGuid == CultureListVM.Key);
                Binding.Create<bool>(() => TimezoneGuid == TimeZoneListVM.Key);
                Binding.Create<bool>(() => CurrencyGuid == CurrencyListVM.Key);
                Binding.Create<bool>(() => CountryGuid == CountryListVM.Key);
                Binding.Create<bool>(() => DependantApplicationGuid == DependantApplicationListVM.Key);
                
                
                
            // Set last, after every lookup, sub-model and binding exists.
            IsLoaded = true;
        }
        
        /// <summary>
        /// Asks the application repository for a new entity and fills defaults: a placeholder name,
        /// Manual startup, relative content and web roots, the first component and the first run-as
        /// user.
        /// </summary>
        public override IApplication CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .ApplicationRepository
                .Create();
                
            entity.Name = "New Application";
                
                
                
                            
                entity.StartupType = StartupType.Manual;
                
                
                
                entity.ContentRootPath = "content";
                
                
                
                entity.WebRootPath = "wwwroot";
                
                // ComponentGuid is set only when the component list has items; otherwise it keeps
                // whatever the repository's Create gave it.
                var components = ComponentListVM.GetItems();
                if (components != null && components.Any())
                {
                    entity.ComponentGuid = components.FirstOrDefault().Key;
                }

                // Needs RunAsUserListVM, which InitVM creates.
                entity.RunAsUserGuid = RunAsUserListVM.GetItems().FirstOrDefault().Key;
                
            return entity;
        }

        /// <summary>
        /// Copies the entity into the form properties or clears them, rebuilds the four sub-setting
        /// models, defaults the run-as user, and resets tracking last.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();
            if (Entity != null)
            {
                
                    // Every form field is copied straight from the entity, nulls included.
                    RunAsUserGuid = Entity.RunAsUserGuid;
                    
                    CultureGuid = Entity.CultureGuid;
                    
                    TimezoneGuid = Entity.TimezoneGuid;
                    
                    CurrencyGuid = Entity.CurrencyGuid;
                    
                    CountryGuid = Entity.CountryGuid;
                    
                    ContactGuid = Entity.ContactGuid;
                    
                    DependantApplicationGuid = Entity.DependantApplicationGuid;
                    
                    SiteName = Entity.SiteName;
                    
                    StartupType = Entity.StartupType;
                    
                    BaseRootPath = Entity.BaseRootPath;
                    
                    ContentRootPath = Entity.ContentRootPath;
                    
                    WebRootPath = Entity.WebRootPath;
                    
                    ProxyRoute = Entity.ProxyRoute;
                    
                    SiteAddressUrl = Entity.SiteAddressUrl;
                    
                    Email = Entity.Email;
                    
                    Encoding = Entity.Encoding;
                    
                    MessageOfTheDay = Entity.MessageOfTheDay;
                    
                    IdentityProviderGuid = Entity.IdentityProviderGuid;
                    
                
                
                // Each sub-model is rebuilt with a fresh handler and given the entity's Guid as
                // SelectedGuid, tying it to the record being edited; the instances made in InitVM
                // are replaced.
                BindingVM = new EngineApplicationBindingVM(this);
                BindingVM.OnChange += () =>
                {
                    Changed(() => BindingVM);
                    PushUpdates();
                };
                BindingVM.SelectedGuid = Entity.Guid;
                ProxyVM = new EngineApplicationProxyVM(this);
                ProxyVM.OnChange += () =>
                {
                    Changed(() => ProxyVM);
                    PushUpdates();
                };
                ProxyVM.SelectedGuid = Entity.Guid;
                RewriteVM = new EngineApplicationRewriteVM(this);
                RewriteVM.OnChange += () =>
                {
                    Changed(() => RewriteVM);
                    PushUpdates();
                };
                RewriteVM.SelectedGuid = Entity.Guid;
                FiltersVM = new EngineApplicationFiltersVM(this);
                FiltersVM.OnChange += () =>
                {
                    Changed(() => FiltersVM);
                    PushUpdates();
                };
                FiltersVM.SelectedGuid = Entity.Guid;
            }
            else
            {
                
                    // Only the text fields, StartupType and RunAsUserGuid are reset here;
                    // CultureGuid, TimezoneGuid, CurrencyGuid, CountryGuid, ContactGuid,
                    // DependantApplicationGuid and IdentityProviderGuid keep their previous
                    // values.
                    SiteName = null;
                    
                    StartupType = StartupType.Manual;
                    
                    BaseRootPath = null;
                    
                    ContentRootPath = null;
                    
                    WebRootPath = null;
                    
                    ProxyRoute = null;
                    
                    SiteAddressUrl = null;
                    
                    Email = null;
                    
                    Encoding = null;
                    
                    MessageOfTheDay = null;
                    
                
                // Cleared to Empty so the check after this branch picks the lookup's first user.
                RunAsUserGuid = GuidString.Empty;
                // With no entity, the sub-settings are rebuilt without a SelectedGuid, so they
                // start unbound.
                BindingVM = new EngineApplicationBindingVM(this);
                BindingVM.OnChange += () =>
                {
                    Changed(() => BindingVM);
                    PushUpdates();
                };
                ProxyVM = new EngineApplicationProxyVM(this);
                ProxyVM.OnChange += () =>
                {
                    Changed(() => ProxyVM);
                    PushUpdates();
                };
                RewriteVM = new EngineApplicationRewriteVM(this);
                RewriteVM.OnChange += () =>
                {
                    Changed(() => RewriteVM);
                    PushUpdates();
                };
                FiltersVM = new EngineApplicationFiltersVM(this);
                FiltersVM.OnChange += () =>
                {
                    Changed(() => FiltersVM);
                    PushUpdates();
                };
            }

            // Covers both branches: an entity with no run-as user, or no entity at all, gets the
            // lookup's first item; skipped when InitVM has not yet built the lookup.
            if(RunAsUserGuid.IsNullOrEmpty() && RunAsUserListVM != null)
            {
                RunAsUserGuid = RunAsUserListVM.GetItems().FirstOrDefault().Key;
            }
            
            // Runs after every assignment above, so all loaded values are in place before tracking
            // is reset.
            ResetTracking(this);
        }
        
        /// <summary>
        /// Writes form values back into Entity after the base update; nothing more happens when
        /// Entity is null.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();
            if (Entity != null)
            {
                    
                        // Written unconditionally, so an empty RunAsUserGuid replaces the entity's
                        // stored value.
                        Entity.RunAsUserGuid = RunAsUserGuid;
                        
                        // The optional Guids are written only when set: an empty CultureGuid, for
                        // example, leaves Entity.CultureGuid at its stored value, so a selection
                        // can't be cleared through this method.
                        if(!CultureGuid.IsNullOrEmpty())
                        {
                            Entity.CultureGuid = CultureGuid;
                        }
                        if(!TimezoneGuid.IsNullOrEmpty())
                        {
                            Entity.TimezoneGuid = TimezoneGuid;
                        }
                        if(!CurrencyGuid.IsNullOrEmpty())
                        {
                            Entity.CurrencyGuid = CurrencyGuid;
                        }
                        if(!CountryGuid.IsNullOrEmpty())
                        {
                            Entity.CountryGuid = CountryGuid;
                        }
                        if(!ContactGuid.IsNullOrEmpty())
                        {
                            Entity.ContactGuid = ContactGuid;
                        }
                        if(!DependantApplicationGuid.IsNullOrEmpty())
                        {
                            Entity.DependantApplicationGuid = DependantApplicationGuid;
                        }
                        
                        // Text fields and StartupType are copied as-is, so null or empty form
                        // values overwrite the entity.
                        Entity.SiteName = SiteName;
                        
                        Entity.StartupType = StartupType;
                        
                        Entity.BaseRootPath = BaseRootPath;
                        
                        Entity.ContentRootPath = ContentRootPath;
                        
                        Entity.WebRootPath = WebRootPath;
                        
                        Entity.ProxyRoute = ProxyRoute;
                        
                        Entity.SiteAddressUrl = SiteAddressUrl;
                        
                        Entity.Email = Email;
                        
                        Entity.Encoding = Encoding;
                        
                        Entity.MessageOfTheDay = MessageOfTheDay;
                        
                        if(!IdentityProviderGuid.IsNullOrEmpty())
                        {
                            Entity.IdentityProviderGuid = IdentityProviderGuid;
                        }
                        
                
            }
        }

        /// <summary>
        /// Returns null for GuidString.Empty without touching the repository; any other Guid goes
        /// to the repository's Find, whose result is returned unchanged.
        /// </summary>
        public override IApplication GetEntity(GuidString guid)
        {
            if(guid == GuidString.Empty)
            {
                return null;
            }
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .ApplicationRepository
                .Find(guid);
        }
        
        /// <summary>
        /// Removes Entity and saves the repository, then reports success through
        /// ViewModelItemChanged; it returns true whenever it returns, because a failure in Remove
        /// or Save propagates as an exception once the finally block has run.
        /// </summary>
        public override bool RemoveRecord(EngineApplicationEditVM model = null)
        {
            // IsSaving is pushed to the view before the work and reset in finally, so it is
            // cleared after success and after an exception alike.
            IsSaving = true;
            PushUpdates();
            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                    .GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .ApplicationRepository;
                    
                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs{
                    Success = true,
                    Message = $"Application removed successfully."
                });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }
        
        /// <summary>
        /// Copies the form into the entity, adds or updates it, saves, stores parameters and resets
        /// tracking; it returns false only when a new record duplicates an existing one.
        /// </summary>
        public override bool SaveRecord(EngineApplicationEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();
            try 
            {
                IApplicationRepository repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                    .GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .ApplicationRepository;
                    
                // UpdateEntity runs before the duplicate check, so the check sees the current form
                // values, such as an edited Name.
                UpdateEntity();
                if(IsAdd)
                {
                    // The duplicate check applies only when adding; on this early return the
                    // finally block still clears IsSaving and pushes updates.
                    if(this.DuplicateExists<IApplication>(repository))
                    {
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs{
                            Success = false,
                            Message = $"Application '{Name}' already exists."
                        });
                        return false;
                    }
                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }
                repository.Save();
                // Parameters are saved in a separate step after the main Save; UpdateEntity has
                // already refused a missing required parameter.
                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
                // Reached only after both saves return, so an exception from either one skips the
                // tracking reset.
                ResetTracking(this);
                // Stores the saved entity's Guid in _guid, keeping the model pointed at this
                // record after an add.
                _guid = Entity.Guid;
                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs{
                    Success = true,
                    Message = $"Application saved successfully."
                });

            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }

            return true;
        }

        #endregion // IViewModel Members

    }
}
