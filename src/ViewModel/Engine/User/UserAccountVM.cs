/*
 * Edits the signed-in client account's profile, regional settings, profile image and password. The
 * constructor snapshots the current client account and copies its fields into named properties.
 * PostLoad then builds the gender, country, currency, culture and timezone lookups and binds each
 * selection back to its value property. Setting SaveInfoButton, SaveProfileImage or
 * ChangePasswordButton does the save itself. Each save reports its outcome through
 * ViewModelItemChanged, and IsSaving is set while the setter runs.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.Constants;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Data.Directory.Enums;
using ElviLor.Features.ClientAccount;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Utils;
using ElviLor.Web.Attributes;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Lookup;
using ElviLor.Web.ViewModel.Base.List;
using ElviLor.Web.ViewModel.Engine.Directory.Country;
using ElviLor.Web.ViewModel.Engine.Directory.Currency;
using ElviLor.Web.ViewModel.Engine.Directory.Culture;
using ElviLor.Web.ViewModel.Engine.Directory.Timezone;

using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Enums;

namespace ElviLor.Web.ViewModel.Engine.User
{
    public class UserAccountVM : EditableVM<UserAccountVM>
    { 
        /// <summary>
        /// Both features are resolved once, when the instance is built, from the shared manager.
        /// The directory feature supplies database contexts, and the client account feature
        /// supplies the current account and reloads accounts by Guid.
        /// </summary>
        private readonly IDirectoryCarbonFeature _directoryService = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>();
        private readonly IClientAccountCarbonFeature _clientAccountFeature = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IClientAccountCarbonFeature>();

        private readonly IUserAccount _userAccount;
        /// <summary>
        /// This is a snapshot of the client account taken at construction. Setup copies its fields
        /// into the properties, and both save setters use its Guid to reload the stored record.
        /// </summary>
        private readonly IClientAccount _clientAccount;

        /// <summary>
        /// The user manager supplies UserAccount here and ChangePassword for the password setter.
        /// </summary>
        private readonly IUserManagerAdapter _userManager = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager();
      
        /// <summary>
        /// Because of the null-conditional reads, a missing manager or feature leaves a snapshot
        /// null, and Setup then leaves every field unset. Setup runs before IsLoaded is raised, so
        /// the lookups built later in PostLoad start from the copied values.
        /// </summary>
        public UserAccountVM()
        {
            _userAccount = _userManager?.UserAccount;
            _clientAccount = _clientAccountFeature?.ClientAccount;

            Setup();

            IsSettingsLoaded = false;
            IsLoaded = true;
        }

        /// <summary>
        /// This stays false from construction until FillLookups has made its five InvokeAsync
        /// calls.
        /// </summary>
        [JsonIgnoreInternal]
        public bool IsSettingsLoaded
        {
            get => Get<bool>(nameof(IsSettingsLoaded));
            set => Set(value, nameof(IsSettingsLoaded));
        }


        /// <summary>
        /// This makes five separate InvokeAsync calls, one for each lookup. Each one creates its
        /// list, turns on Refresh, paging off (except for gender) and IsEnabled, seeds Key from the
        /// current value, binds the selection back, then raises Changed and PushUpdates so each
        /// list is pushed on its own.
        /// </summary>
        private void FillLookups()
        {
            TaskUtils.InvokeAsync(() =>
            {
                GenderListVM = new EnumLookupVM<GenderType>();
                GenderListVM.Refresh = true;
                GenderListVM.IsEnabled = true;

                // The list starts on the stored choice, as each list below does, and the binding copies
                // each later pick to GenderType, so SaveInfoButton reads the choice from GenderType
                // rather than from the list.
                GenderListVM.Key = GenderType;
                Binding.Create(() => GenderType == GenderListVM.Key);
                Changed(() => GenderListVM);

                PushUpdates();
            });
            TaskUtils.InvokeAsync(() =>
            {
                CountryListVM = new EngineCountryLookupVM();
                CountryListVM.Refresh = true;
                CountryListVM.IsPaged = false;
                CountryListVM.IsEnabled = true;

                // GetValueOrDefault turns a null CountryGuid into the default GuidString, so an
                // account with no country still gives the lookup a key.
                CountryListVM.Key = CountryGuid.GetValueOrDefault();
                // The binding copies each later country pick into CountryGuid, which
                // SaveInfoButton writes to the account. The currency, culture and timezone blocks
                // below follow the same pattern.
                Binding.Create(() => CountryGuid == CountryListVM.Key);
                Changed(() => CountryListVM);

                PushUpdates();
            });

            TaskUtils.InvokeAsync(() =>
            {
                CurrencyListVM = new EngineCurrencyLookupVM();
                CurrencyListVM.Refresh = true;
                CurrencyListVM.IsPaged = false;
                CurrencyListVM.IsEnabled = true;

                CurrencyListVM.Key = CurrencyGuid.GetValueOrDefault();
                Binding.Create(() => CurrencyGuid == CurrencyListVM.Key);
                Changed(() => CurrencyListVM);

                PushUpdates();
            });

            TaskUtils.InvokeAsync(() =>
            {
                CultureListVM = new EngineCultureLookupVM();
                CultureListVM.Refresh = true;
                CultureListVM.IsPaged = false;
                CultureListVM.IsEnabled = true;

                CultureListVM.Key = CultureGuid.GetValueOrDefault();
                Binding.Create(() => CultureGuid == CultureListVM.Key);
                Changed(() => CultureListVM);

                PushUpdates();
            });

            TaskUtils.InvokeAsync(() =>
            {
                TimezoneListVM = new EngineTimeZoneLookupVM();
                TimezoneListVM.Refresh = true;
                TimezoneListVM.IsPaged = false;
                TimezoneListVM.IsEnabled = true;

                TimezoneListVM.Key = TimezoneGuid.GetValueOrDefault();
                Binding.Create(() => TimezoneGuid == TimezoneListVM.Key);
                Changed(() => TimezoneListVM);

                PushUpdates();

            });

            // The flag is raised right after the five InvokeAsync calls are made, and then pushed
            // to the client like the lists.
            IsSettingsLoaded = true;
            Changed(() => IsSettingsLoaded);

            PushUpdates();
        }

        /// <summary>
        /// The lookups are built here rather than in the constructor. Nothing is awaited, so the
        /// returned task is already complete.
        /// </summary>
        public override Task PostLoad()
        {
            FillLookups();

            return Task.CompletedTask;
        }


        /// <summary>
        /// The EditField order values run from 1 to 12 across the edited fields. Only DisplayName
        /// and EMail are marked Required.
        /// </summary>
        [EditField(1, "Display Name", FieldType.TextInput, Required = true)]
        public string DisplayName
        {
            get => Get<string>(nameof(DisplayName));
            set => Set(value, nameof(DisplayName));
        }

        [EditField(2, "EMail", FieldType.TextInput, Required = true)]
        public string EMail
        {
            get => Get<string>(nameof (EMail));
            set => Set(value, nameof (EMail));
        }

        [EditField(3, "Title", FieldType.TextInput)]
        public string Title
        {
            get => Get<string>(nameof (Title));
            set => Set(value, nameof (Title));
        }

        [EditField(4, "First Name", FieldType.TextInput)]
        public string FirstName
        {
            get => Get<string>(nameof (FirstName));
            set => Set(value, nameof (FirstName));
        }

        [EditField(5, "Last Name", FieldType.TextInput)]
        public string LastName
        {
            get => Get<string>(nameof (LastName));
            set => Set(value, nameof (LastName));
        }

        [EditField(6, "Company Name", FieldType.TextInput)]
        public string CompanyName
        {
            get => Get<string>(nameof (CompanyName));
            set => Set(value, nameof (CompanyName));
        }

        [EditField(7, "Mobile", FieldType.TextInput)]
        public string MobilePhoneNumber
        {
            get => Get<string>(nameof (MobilePhoneNumber));
            set => Set(value, nameof (MobilePhoneNumber));
        }

        [EditField(8, "Phone Number", FieldType.TextInput)]
        public string PhoneNumber
        {
            get => Get<string>(nameof (PhoneNumber));
            set => Set(value, nameof (PhoneNumber));
        }

        [EditField(9, "Fax Number", FieldType.TextInput)]
        public string FaxNumber
        {
            get => Get<string>(nameof (FaxNumber));
            set => Set(value, nameof (FaxNumber));
        }

        /// <summary>
        /// This holds the gender as the enum member's name in text. Setup fills it, the
        /// GenderListVM binding updates it, and SaveInfoButton parses it.
        /// </summary>
        [EditField(10, "Gender", FieldType.TextInput)]
        public string GenderType
        {
            get => Get<string>(nameof (GenderType));
            set => Set(value, nameof (GenderType));
        }

        public EnumLookupVM<GenderType> GenderListVM
        {
            get => Get<EnumLookupVM<GenderType>>($"GenderListVM");
            set => Set(value, $"GenderListVM");
        }

        [EditField(11, "Date of Birth", FieldType.DateTime)]
        public DateTime? BirthDate
        {
            get => Get<DateTime?>(nameof (BirthDate));
            set => Set(value, nameof (BirthDate));
        }

        [EditField(12, "About Me", FieldType.TextArea)]
        public string AboutMe
        {
            get => Get<string>(nameof (AboutMe));
            set => Set(value, nameof (AboutMe));
        }

        /// <summary>
        /// The three password fields carry no EditField attribute, and only ChangePasswordButton
        /// reads them.
        /// </summary>
        public string CurrentPassword
        {
            get => Get<string>(nameof (CurrentPassword));
            set => Set(value, nameof (CurrentPassword));
        }

        public string NewPassword
        {
            get => Get<string>(nameof (NewPassword));
            set => Set(value, nameof (NewPassword));
        }

        public string ReTypePassword
        {
            get => Get<string>(nameof (ReTypePassword));
            set => Set(value, nameof (ReTypePassword));
        }


        /// <summary>
        /// Each regional Guid is nullable. Setup copies it from the account, and SaveInfoButton
        /// writes it back unchanged, so a null here clears the stored value.
        /// </summary>
        public GuidString? CountryGuid
        {
            get => Get<GuidString?>(nameof (CountryGuid));
            set => Set(value, nameof (CountryGuid));
        }

        public EngineCountryLookupVM CountryListVM
        {
            get => Get<EngineCountryLookupVM>(nameof (CountryListVM));
            set => Set(value, nameof (CountryListVM));
        }


        public GuidString? CurrencyGuid
        {
            get => Get<GuidString?>(nameof (CurrencyGuid));
            set => Set(value, nameof (CurrencyGuid));
        }

        public EngineCurrencyLookupVM CurrencyListVM
        {
            get => Get<EngineCurrencyLookupVM>(nameof (CurrencyListVM));
            set => Set(value, nameof (CurrencyListVM));
        }


        public GuidString? CultureGuid
        {
            get => Get<GuidString?>(nameof (CultureGuid));
            set => Set(value, nameof (CultureGuid));
        }

        public EngineCultureLookupVM CultureListVM
        {
            get => Get<EngineCultureLookupVM>(nameof (CultureListVM));
            set => Set(value, nameof (CultureListVM));
        }


        public GuidString? TimezoneGuid
        {
            get => Get<GuidString?>(nameof (TimezoneGuid));
            set => Set(value, nameof (TimezoneGuid));
        }

        public EngineTimeZoneLookupVM TimezoneListVM
        {
            get => Get<EngineTimeZoneLookupVM>(nameof (TimezoneListVM));
            set => Set(value, nameof (TimezoneListVM));
        }
        


        /// <summary>
        /// This works as a command: the getter always returns true, and any assignment runs the
        /// save whatever value is passed. The setter reloads the account, copies every edited field
        /// onto it, saves it in a new directory context and reports the result.
        /// </summary>
        public bool SaveInfoButton
        {
            get => true;
            set
            {
                IsSaving = true;

                CarbonLogger.Debug(nameof(SaveInfoButton)).Log();

                // The account is reloaded by Guid, so the update applies to the stored record. A
                // null result takes the failure branch and nothing is saved.
                var userInfo = _clientAccountFeature.GetClientAccountByGuid(_clientAccount.Guid);

                if (userInfo is not null)
                {
                    userInfo.DisplayName = DisplayName;
                    userInfo.Title = Title;
                    userInfo.FirstName = FirstName;
                    userInfo.LastName = LastName;
                    userInfo.EmailAddress = EMail;
                    userInfo.CompanyName = CompanyName;
                    userInfo.MobilePhoneNumber = MobilePhoneNumber;
                    userInfo.PhoneNumber = PhoneNumber;
                    userInfo.Fax = FaxNumber;

                    // A missing GenderType (null, or the empty text of an account without one) leaves
                    // the stored gender as it was; any other text must match a GenderType member
                    // name exactly, or Enum.Parse throws.
                    if (!string.IsNullOrEmpty(GenderType))
                    {
                        userInfo.Gender = (GenderType)Enum.Parse(typeof(GenderType), GenderType);
                    }

                    userInfo.BirthDate = BirthDate;
                    userInfo.AboutMe = AboutMe;

                    #region REGIONAL SETTINGS

                    userInfo.CountryGuid = CountryGuid;
                    userInfo.CurrencyGuid = CurrencyGuid;
                    userInfo.CultureGuid = CultureGuid;
                    userInfo.TimezoneGuid = TimezoneGuid;

                    #endregion

                    //Save to database
                    using var dbContext = _directoryService.GetContext();
                    // Update marks the reloaded account, and SaveChanges writes it. The context is
                    // disposed when this block ends.
                    dbContext.ClientAccountRepository.Update(userInfo);
                    dbContext.SaveChanges();

                    //Inform the user
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = "User profile updated successfully."
                    });
                }
                else
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = "Unable to update user profile."
                    });
                }

                // IsSaving is reset after either branch has reported its message.
                IsSaving = false;
            }
        }

        /// <summary>
        /// This is a command property whose getter always returns null. Assigning a data URL stores
        /// the decoded image as the account's profile file. There are three outcomes: saved, no
        /// directory service, or empty input.
        /// </summary>
        public string SaveProfileImage
        {
            get => null;
            set
            {
                IsSaving = true;

                CarbonLogger.Debug(nameof(SaveProfileImage)).Log();
                CarbonLogger.Debug(value ?? "").Log();

                // Only non-empty text is processed, and it is read as a data URL. For example,
                // with data:image/png;base64,AAAA the pattern's type group takes png;base64 and
                // its data group takes AAAA, which Convert.FromBase64String turns into 3 bytes.
                if (!string.IsNullOrEmpty(value))
                {
                    if (_directoryService is not null)
                    {
                        //Load object to change
                        using var dbContext = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
                        // The account as stored now, so profile changes saved since the page opened
                        // are kept.
                        var account = _clientAccountFeature.GetClientAccountByGuid(_clientAccount.Guid);
                        // Finds the file currently linked to the account; with none linked, or no
                        // match, a new file record is created below.
                        var fileInfo = account.ProfileImageFileGUID == null ? null : dbContext.FileRepository.FirstOrDefault(o => o.Guid.Equals(GuidString.Parse(account.ProfileImageFileGUID)));

                        //Decode image string
                        var imageDataBytes = Convert.FromBase64String(Regex.Match(value, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value);

                        // A new file record always gets the name "Profile Picture" and the MIME
                        // type image/png, whatever type the data URL named. An existing record
                        // keeps its name and MIME type, and only its content and size change.
                        if (fileInfo == null)
                        {
                            //Create default
                            fileInfo = dbContext.FileRepository.Create();
                            fileInfo.ComponentGuid = CarbonComponents.DefaultFileComponentGuid;
                            fileInfo.Name = "Profile Picture";
                            fileInfo.MimeType = "image/png";
                            fileInfo.Content = imageDataBytes;
                            // ContentSize is the decoded byte count, so it is 3 for the AAAA
                            // example.
                            fileInfo.ContentSize = (long)imageDataBytes.Length;

                            //Save
                            dbContext.FileRepository.Add(fileInfo);
                        }
                        else
                        {
                            //Update image
                            fileInfo.Content = imageDataBytes;
                            fileInfo.ContentSize = (long)imageDataBytes.Length;

                            //Save
                            dbContext.FileRepository.Update(fileInfo);
                        }

                        // The file repository is saved first. The account is then linked to the
                        // file's Guid, and SaveChanges writes that link.
                        dbContext.FileRepository.Save();

                        // The Guid is stored as text, which the GuidString.Parse lookup above
                        // reads back on the next upload.
                        account.ProfileImageFileGUID = fileInfo.Guid.ToString();
                        dbContext.ClientAccountRepository.Update(account);

                        dbContext.SaveChanges();

                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = "User profile image successfully updated."
                        });
                    }
                    else
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = "Unable to update profile picture as this time."
                        });
                    }
                }
                else
                {
                    // Null or empty input reports a failure without touching the database.
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = "Profile image has not been set!"
                    });
                }


                IsSaving = false;
            }
        }

        /// <summary>
        /// This is a command property like SaveInfoButton, and any assignment attempts the change.
        /// Only a successful match of the new and retyped passwords raises a message.
        /// </summary>
        public bool ChangePasswordButton
        {
            get => true;
            set
            {
                IsSaving = true;

                CarbonLogger.Debug(nameof(ChangePasswordButton)).Log();

                // A blank current password ends the setter with no message. IsSaving is reset here
                // because the reset at the end is skipped.
                if (string.IsNullOrWhiteSpace(CurrentPassword))
                {
                    IsSaving = false;
                    return;
                }

                // All three fields must be non-blank, and Equals compares ordinally, so case
                // matters. For example, "Secret1" against "secret1" fails, and the setter ends
                // silently.
                if (!string.IsNullOrWhiteSpace(CurrentPassword)
                    && !string.IsNullOrWhiteSpace(ReTypePassword)
                    && !string.IsNullOrWhiteSpace(NewPassword)
                    && ReTypePassword.Equals(NewPassword))
                {
                    // ReTypePassword is passed as the new password; at this point it equals
                    // NewPassword.
                    _userManager.ChangePassword(CurrentPassword, ReTypePassword);

                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = true,
                        Message = "User password updated successfully."
                    });
                }


                IsSaving = false;
            }
        }

        /// <summary>
        /// This copies the snapshot's fields into the properties. With no client account it returns
        /// early, and every property stays unset.
        /// </summary>
        private void Setup()
        {
            if (_clientAccount == null)
            {
                return;
            }

            DisplayName = _clientAccount.DisplayName;
            Title = _clientAccount.Title;
            FirstName = _clientAccount.FirstName;
            LastName = _clientAccount.LastName;
            CompanyName = _clientAccount.CompanyName;
            EMail = _clientAccount.EmailAddress;
            MobilePhoneNumber = _clientAccount.MobilePhoneNumber;
            PhoneNumber = _clientAccount.PhoneNumber;
            FaxNumber = _clientAccount.Fax;
            // Convert.ToString yields the enum member's name, which Enum.Parse in SaveInfoButton
            // maps back to the same member.
            GenderType = Convert.ToString(_clientAccount.Gender);
            BirthDate = _clientAccount.BirthDate;
            AboutMe = _clientAccount.AboutMe;

            #region REGIONAL SETTINGS

            CountryGuid = _clientAccount.CountryGuid;
            CurrencyGuid = _clientAccount.CurrencyGuid;
            CultureGuid = _clientAccount.CultureGuid;
            TimezoneGuid = _clientAccount.TimezoneGuid;

            #endregion
        }
    }
}
