using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Managers.Engine;
using ElviLor.Data.Directory.Enums;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Lookup;
using ElviLor.Web.ViewModel.Engine.Directory.Currency;
using ElviLor.Web.ViewModel.Engine.Directory.Culture;
using ElviLor.Web.ViewModel.Engine.Directory.Country;
using ElviLor.Web.ViewModel.Engine.Directory.Source;
using ElviLor.Web.ViewModel.Engine.Directory.Timezone;
using ElviLor.Web.ViewModel.Engine.Directory;
using ElviLor.Web.ViewModel.Engine.User;
using ElviLor.Utils;

namespace ElviLor.Web.ViewModel.Engine.Directory.ClientAccount
{
    /// <summary>
    /// View Model for <see cref="IClientAccount"/>
    ///	</summary>
    public class EngineClientAccountEditVM : EditableEntityVM<EngineClientAccountEditVM, IClientAccount>
    {
        public EngineClientAccountEditVM() : base()
        {
        }
        
        public EngineClientAccountEditVM(String id) : base(id)
        {
        }

        /// <summary>
        /// Constructor for <see cref="IClientAccount"/> with initial entity value.
        /// </summary>
        /// <param name="entity"><see cref="IClientAccount"/> entity to initial view model with</param>
        public EngineClientAccountEditVM(IClientAccount entity) : base(entity)
        {
        }

        public String Title
        {
            get => Get<String>();
            set => Set(value);
        }

        public String FirstName
        {
            get => Get<String>();
            set => Set(value);
        }

        public String LastName
        {
            get => Get<String>();
            set => Set(value);
        }

        public String DisplayName
        {
            get => Get<String>();
            set => Set(value);
        }

        public String Email
        {
            get => Get<String>();
            set => Set(value);
        }

        public String PhoneNumber
        {
            get => Get<String>();
            set => Set(value);
        }

        public String MobilePhoneNumber
        {
            get => Get<String>();
            set => Set(value);
        }
        public String FaxNumber
        {
            get => Get<String>();
            set => Set(value);
        }
        public String CompanyName
        {
            get => Get<String>();
            set => Set(value);
        }

        public String AboutMe
        {
            get => Get<String>();
            set => Set(value);
        }

        public DateTime? DateofBirth
        {
            get => Get<DateTime?>();
            set => Set(value);
        }
        //SourceListVM
        public GuidString SourceGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }
        //SourceListVM
        public EngineSourceLookupVM SourceListVM
        {
            get => Get<EngineSourceLookupVM>();
            set => Set(value);
        }

        //UserListVM
        public GuidString UserAccountGuid
        {
            get => Get<GuidString>();
            set => Set(value);
        }
        //UserListVM
        public EngineUserLookupVM UserListVM
        {
            get => Get<EngineUserLookupVM>();
            set => Set(value);
        }

        //GenderListVM
        public String GenderType
        {
            get => Get<String>();
            set => Set(value);
        }
        //GenderListVM
        public EnumLookupVM<GenderType> GenderListVM
        {
            get => Get<EnumLookupVM<GenderType>>();
            set => Set(value);
        }

        //CountryListVM
        public GuidString? CountryGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
        //CountryListVM
        public EngineCountryLookupVM CountryListVM
        {
            get => Get<EngineCountryLookupVM>();
            set => Set(value);
        }

        //CurrencyListVM
        public GuidString? CurrencyGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
        //CurrencyListVM
        public EngineCurrencyLookupVM CurrencyListVM
        {
            get => Get<EngineCurrencyLookupVM>();
            set => Set(value);
        }

        //CultureListVM
        public GuidString? CultureGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
        //CultureListVM
        public EngineCultureLookupVM CultureListVM
        {
            get => Get<EngineCultureLookupVM>();
            set => Set(value);
        }

        //TimezoneListVM
        public GuidString? TimezoneGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }
        //TimezoneListVM
        public EngineTimeZoneLookupVM TimezoneListVM
        {
            get => Get<EngineTimeZoneLookupVM>();
            set => Set(value);
        }

        //UserProfileImage
        public GuidString? UserProfileImageFileGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }

        //UserProfileCoverImage
        public GuidString? UserCoverImageFileGuid
        {
            get => Get<GuidString?>();
            set => Set(value);
        }

        public override void InitVM()
        {
            base.InitVM();

            //Setup lookup list VM for Source
            SourceListVM = new EngineSourceLookupVM();
            // Lookups are loaded unpaged so the whole list is available for selection in the edit
            // screen.
            SourceListVM.Refresh = true;
            SourceListVM.IsPaged = false;
            SourceListVM.IsEnabled = true;

            // Each binding ties the selected key of a lookup list to the matching guid property,
            // so choosing an item in the list updates the value that UpdateEntity writes to the
            // entity.
            Binding.Create(() => SourceGuid == SourceListVM.Key);

            //Setup lookup list VM for User
            UserListVM = new EngineUserLookupVM();
            UserListVM.Refresh = true;
            UserListVM.IsPaged = false;
            UserListVM.IsEnabled = true;

            Binding.Create(() => UserAccountGuid == UserListVM.Key);

            //Setup lookup list VM for Gender
            GenderListVM = new EnumLookupVM<GenderType>();
            // The gender lookup is built from the GenderType enum, so it has no paging setting.
            GenderListVM.Refresh = true;

            GenderListVM.IsEnabled = true;

            Binding.Create(() => GenderType == GenderListVM.Key);

            //Setup lookup list VM for Country
            CountryListVM = new EngineCountryLookupVM();
            CountryListVM.Refresh = true;
            CountryListVM.IsPaged = false;
            CountryListVM.IsEnabled = true;

            Binding.Create(() => CountryGuid == CountryListVM.Key);

            //Setup lookup list VM for Currency
            CurrencyListVM = new EngineCurrencyLookupVM();
            CurrencyListVM.Refresh = true;
            CurrencyListVM.IsPaged = false;
            CurrencyListVM.IsEnabled = true;

            Binding.Create(() => CurrencyGuid == CurrencyListVM.Key);

            //Setup lookup list VM for Culture
            CultureListVM = new EngineCultureLookupVM();
            CultureListVM.Refresh = true;
            CultureListVM.IsPaged = false;
            CultureListVM.IsEnabled = true;

            Binding.Create(() => CultureGuid == CultureListVM.Key);

            //Setup lookup list VM for Timezone
            TimezoneListVM = new EngineTimeZoneLookupVM();
            TimezoneListVM.Refresh = true;
            TimezoneListVM.IsPaged = false;
            TimezoneListVM.IsEnabled = true;

            Binding.Create(() => TimezoneGuid == TimezoneListVM.Key);

            //Set initialized flag
            IsLoaded = true;
        }

        public override IClientAccount CreateEntity()
        {
            //Create new entity
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .ClientAccountRepository
                .Create();

            //Initialize default values
            entity.DisplayName = "New User";

            //Return new entity
            return entity;
        }

        public override void SetupVM()
        {
            base.SetupVM();

            //If entity is valid, configure VM
            if (Entity != null)
            {
                // Update ViewModel
                DisplayName = Entity.DisplayName;
                Email = Entity.EmailAddress;
                PhoneNumber = Entity.PhoneNumber;
                MobilePhoneNumber = Entity.MobilePhoneNumber;
                FaxNumber = Entity.Fax;
                CompanyName = Entity.CompanyName;
                Title = Entity.Title;
                FirstName = Entity.FirstName;
                LastName = Entity.LastName;
                AboutMe = Entity.AboutMe;
                DateofBirth = Entity.BirthDate;
                // Gender is held as the enum member name so it can be matched against the enum
                // lookup keys; UpdateEntity parses it back with Enum.Parse, so the text must stay
                // an exact member name.
                GenderType = Entity.Gender.ToString();

                //Map source details.
                SourceGuid = Entity.SourceGuid;

                //Map user details
                UserAccountGuid = Entity.UserAccountGuid;

                // Map cover and profile images
                UserProfileImageFileGuid = new GuidString(Entity.ProfileImageFileGUID);
                // Both stored file guids are strings on the entity and are read here into
                // GuidString values; an account without a picture gets the empty guid.
                UserCoverImageFileGuid = new GuidString(Entity.ProfileCoverImageFileGUID);

                // Map more values
                CountryGuid = Entity.CountryGuid;
                CurrencyGuid = Entity.CurrencyGuid;
                CultureGuid = Entity.CultureGuid;
                TimezoneGuid = Entity.TimezoneGuid;
            }
            else
            {
                //Empty details.
                DisplayName = null;
                Email = null;
                PhoneNumber = null;
                MobilePhoneNumber = null;
                FaxNumber = null;
                CompanyName = null;
                Title = null;
                FirstName = null;
                LastName = null;
                AboutMe = null;
                // DateofBirth and the nullable guids reset to default, which is null for these
                // nullable types.
                DateofBirth = default;
                GenderType = null;

                //Empty source
                SourceGuid = GuidString.Empty;

                //Empty user
                UserAccountGuid = GuidString.Empty;

                // Empty profile and cover image guids
                UserProfileImageFileGuid = default;
                UserCoverImageFileGuid = default;

                // Empty more values
                CountryGuid = default;
                CurrencyGuid = default;
                CultureGuid = default;
                TimezoneGuid = default;
            }

            //Setup binding tracking.
            ResetTracking(this);
        }

        public override void UpdateEntity()
        {
            base.UpdateEntity();

            //Update entity
            if (Entity != null)
            {
                // Update Entity
                Entity.DisplayName = DisplayName;
                Entity.EmailAddress = Email;
                Entity.PhoneNumber = PhoneNumber;
                Entity.MobilePhoneNumber = MobilePhoneNumber;
                Entity.Fax = FaxNumber;
                Entity.CompanyName = CompanyName;
                Entity.Title = Title;
                Entity.FirstName = FirstName;
                Entity.LastName = LastName;
                Entity.AboutMe = AboutMe;
                Entity.BirthDate = DateofBirth;
                // An empty or null selection maps back to no gender; any other text must name a
                // GenderType member or Enum.Parse throws.
                Entity.Gender = String.IsNullOrEmpty(GenderType)
                    ? (GenderType?)null
                    : (GenderType)Enum.Parse(typeof(GenderType), GenderType);

                // Update source values
                Entity.SourceGuid = SourceGuid;

                // Update user values
                Entity.UserAccountGuid = UserAccountGuid;

                // Country, currency, culture and time zone are nullable, so a cleared lookup
                // writes null to the entity.
                Entity.CountryGuid = CountryGuid;
                Entity.CurrencyGuid = CurrencyGuid;
                Entity.CultureGuid = CultureGuid;
                Entity.TimezoneGuid = TimezoneGuid;
            }
        }

        //This method will fetch the record identified by the guid specified.
        public override IClientAccount GetEntity(GuidString guid)
        {
            //Ensure guid is valid
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .ClientAccountRepository
                .Find(guid);
        }

        public override Boolean RemoveRecord(EngineClientAccountEditVM model = null)
        {
            //Set status
            IsSaving = true;

            //Push updates
            PushUpdates();

            //Perform operations
            try
            {
                //Remove item from collection.
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .ClientAccountRepository;
                // The current entity is removed and saved in one step; the success message is sent
                // only if neither call throws.
                repository.Remove(Entity);
                repository.Save();

                //Send update
                ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Client Account removed successfully."
                });
            }
            finally
            {
                //Set status
                IsSaving = false;

                //Push updates
                PushUpdates();
            }

            //Return flag
            return true;
        }

        /// <summary>
        /// Saves record for current view model instance. based on current entity guid.
        /// </summary>
        /// <returns>Boolean flag determining if operation was successful.</returns>
        public override Boolean SaveRecord(EngineClientAccountEditVM model = null)
        {
            //Set status
            IsSaving = true;

            //Push updates
            PushUpdates();

            //Perform operations
            try
            {
                //Update Value
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .ClientAccountRepository;

                //Update entity
                UpdateEntity();

                //Check if adding new record or updating existing record.
                if (IsAdd)
                {
                    //Add record
                    repository.Add(Entity);
                }
                else
                {
                    //Update record
                    repository.Update(Entity);
                }

                //Save changes
                repository.Save();

                //Reset tracking since we have now persisted changes of entity.
                //This will ensure our isdirty flags return to proper modified state.
                ResetTracking(this);

                //Add guid to track saved instance
                _guid = Entity.Guid;

                //Send update
                ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Client Account saved successfully."
                });
            }
            finally
            {
                //Set status
                IsSaving = false;

                //Push updates
                PushUpdates();
            }

            //Return flag
            return true;
        }

        /// <summary>
        /// Write-only trigger: assigning a data URL string stores it as the profile picture and
        /// updates the account immediately, outside of SaveRecord. Reading always yields null so
        /// the binding never echoes the image back.
        /// </summary>
        public String SaveProfileImage
        {
            get { return null; }
            set
            {
                IsSaving = true;

                // The value is expected as a data URL such as "data:image/png;base64,AAAA"; the
                // regex captures everything after the first comma as the base64 payload. A value
                // that is not an image data URL is refused.
                if (!String.IsNullOrEmpty(value) && value.StartsWith("data:image/"))
                {
                    using (var dbProvider = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IDirectoryCarbonFeature>()
                        .GetContext())
                    {
                        var fileRepository = dbProvider.FileRepository;

                        //Lookup file entry
                        var file = fileRepository.FirstOrDefault(o => o.Guid == UserProfileImageFileGuid);

                        //Get file value
                        var content = Convert
                            .FromBase64String(System.Text.RegularExpressions.Regex.Match(value, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"]
                            .Value);
                        var mimeType = "image/" + System.Text.RegularExpressions.Regex.Match(value, @"data:image/(?<type>[^;,]+)").Groups["type"].Value;

                        //Check if file exists
                        if (file == null)
                        {
                            //Create new file entry
                            file = fileRepository.Create();

                            //Set properties
                            file.ComponentGuid = Components.Constants.CarbonComponents.DefaultFileComponentGuid;
                            file.Name = "Profile Picture";
                            file.MimeType = mimeType;
                            file.Content = content;
                            file.ContentSize = content.Length;

                            //Add file.
                            fileRepository.Add(file);
                        }
                        else
                        {
                            //Update entry
                            file.MimeType = mimeType;
                            file.Content = content;
                            file.ContentSize = content.Length;

                            //Update file.
                            fileRepository.Update(file);
                        }

                        //Save repo changes
                        fileRepository.Save();

                        //Update profile entry
                        Entity.ProfileImageFileGUID = file.Guid.ToString();
                        UserProfileImageFileGuid = file.Guid;

                        //Get repo
                        var clientAccountRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                            .GetFeature<IDirectoryCarbonFeature>()
                            .GetContext()
                            .ClientAccountRepository;

                        //Update user profile details
                        clientAccountRepository.Update(Entity);

                        //Save changes
                        clientAccountRepository.Save();

                        //Notify update
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = true,
                            Message = "User profile image successfully updated."
                        });
                    }
                }
                else
                {
                    //Notify update
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = false,
                        Message = "Profile image has not been set!"
                    });
                }

                // This flag is reset only on the normal path; if decoding or saving throws, it
                // stays true because there is no finally block here, unlike SaveRecord and
                // RemoveRecord.
                IsSaving = false;

                //Update VM
                UpdateVM();
            }
        }

        /// <summary>
        /// Write-only trigger: assigning a data URL string stores it as the cover picture and
        /// updates the account immediately, outside of SaveRecord. Reading always yields null.
        /// </summary>
        public String SaveCoverImage
        {
            get { return null; }
            set
            {
                IsSaving = true;

                // The value is expected as a data URL such as "data:image/png;base64,AAAA"; the
                // regex captures everything after the first comma as the base64 payload. A value
                // that is not an image data URL is refused.
                if (!String.IsNullOrEmpty(value) && value.StartsWith("data:image/"))
                {
                    using (var dbProvider = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                        .GetFeature<IDirectoryCarbonFeature>()
                        .GetContext())
                    {
                        var fileRepository = dbProvider.FileRepository;

                        //Lookup file entry
                        var file = fileRepository.FirstOrDefault(o => o.Guid == UserCoverImageFileGuid);

                        //Get file value
                        var content = Convert
                            .FromBase64String(System.Text.RegularExpressions.Regex.Match(value, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"]
                            .Value);
                        var mimeType = "image/" + System.Text.RegularExpressions.Regex.Match(value, @"data:image/(?<type>[^;,]+)").Groups["type"].Value;

                        //Check if file exists
                        if (file == null)
                        {
                            //Create new file entry
                            file = fileRepository.Create();

                            //Set properties
                            file.ComponentGuid = Components.Constants.CarbonComponents.DefaultFileComponentGuid;
                            file.Name = "Cover Picture";
                            file.MimeType = mimeType;
                            file.Content = content;
                            file.ContentSize = content.Length;

                            //Add file.
                            fileRepository.Add(file);
                        }
                        else
                        {
                            //Update entry
                            file.MimeType = mimeType;
                            file.Content = content;
                            file.ContentSize = content.Length;

                            //Update file.
                            fileRepository.Update(file);
                        }

                        //Save repo changes
                        fileRepository.Save();

                        //Update profile entry
                        Entity.ProfileCoverImageFileGUID = file.Guid.ToString();
                        UserCoverImageFileGuid = file.Guid;

                        //Get repo
                        var clientAccountRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                            .GetFeature<IDirectoryCarbonFeature>()
                            .GetContext()
                            .ClientAccountRepository;

                        //Update user profile details
                        clientAccountRepository.Update(Entity);

                        //Save changes
                        clientAccountRepository.Save();

                        //Notify update
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = true,
                            Message = "User cover image successfully updated."
                        });
                    }
                }
                else
                {
                    //Notify update
                    ViewModelItemChanged(this, new VMItemChangedEventArgs()
                    {
                        Success = false,
                        Message = "Cover image has not been set!"
                    });
                }

                // This flag is reset only on the normal path; if decoding or saving throws, it
                // stays true because there is no finally block here.
                IsSaving = false;

                //Update VM
                UpdateVM();
            }
        }
    }
}
