/*
 * Edit form view model for a user account. It loads an account by guid, copies its fields into
 * properties kept by the base class's Get and Set, and writes edits back through the identity
 * feature of the engine manager. InitVM builds the source lookup, role lookup and claim editor.
 * SetupVM fills the properties from the loaded entity, or with defaults for a new user, then
 * resets change tracking. SaveRecord creates or updates the account, syncs its roles and reloads
 * it. Results reach the page as ViewModelItemChanged events.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Models;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Managers.User;
using ElviLor.Utils;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Engine.Directory.Source;
using ElviLor.Web.ViewModel.Engine.Security.Roles;
using System.Linq.Expressions;
using System.Text;

namespace ElviLor.Web.ViewModel.Engine.Security.Users {
    /// <summary>
    /// The base class is given this type and IUserAccount, so entity loading, creation and saving
    /// are the overrides below.
    /// </summary>
    public class EngineUserEditVM : EditableEntityVM<EngineUserEditVM, IUserAccount> {
        public EngineUserEditVM() { }

        public EngineUserEditVM(string id) : base(id) { }

        public EngineUserEditVM(IUserAccount entity) : base(entity) { }

        public string UserName {
            get { return Get<string>(nameof(UserName)); }
            set { Set(value, nameof(UserName)); }
        }

        public string Email {
            get { return Get<string>(nameof(Email)); }
            set { Set(value, nameof(Email)); }
        }

        public string PhoneNumber {
            get { return Get<string>(nameof(PhoneNumber)); }
            set { Set(value, nameof(PhoneNumber)); }
        }

        public string Password {
            get { return Get<string>(nameof(Password)); }
            set { Set(value, nameof(Password)); }
        }

        /// <summary>
        /// AllowLogin is the inverse of the entity's LockoutEnabled: true means lockout is off.
        /// </summary>
        public bool AllowLogin { get { return Get<bool>(nameof(AllowLogin)); } set { Set(value, nameof(AllowLogin)); } }
        public bool ConfirmedEmail { get { return Get<bool>(nameof(ConfirmedEmail)); } set { Set(value, nameof(ConfirmedEmail)); } }
        public bool ConfirmedPhone { get { return Get<bool>(nameof(ConfirmedPhone)); } set { Set(value, nameof(ConfirmedPhone)); } }

        /// <summary>
        /// Assigning any value to this property runs a password change straight away; the setter
        /// never stores the value. Password must already hold the new password.
        /// </summary>
        public bool ChangePassword {
            get { return Get<bool>(nameof(ChangePassword));  }
            set {
                // An empty password stops here, before any manager call.
                if (string.IsNullOrEmpty(Password)) {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = "Please enter a new password." });
                    return;
                }

                var identityFeature = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>();

                // The reset token is looked up by account guid. A null token skips the change and
                // reports the generic error in the else branch.
                var resetToken = identityFeature.GetResetPasswordTokenByGuid(Entity.Guid);

                if (resetToken != null) {
                    var result = identityFeature.TryChangePasswordWithToken(Entity.Guid, resetToken, Password);

                    // On failure every error description is put on its own line under one heading.
                    if (!result.Succeeded) {
                        var sb = new StringBuilder();
                        sb.AppendLine("Error occurred saving user:");
                        foreach (var res in result.Errors) { sb.AppendLine(res.Description); }
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = sb.ToString() });
                        return;
                    }
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = true, Message = "Password has been changed." });
                    // UpdateVM runs only after a successful change has been reported.
                    UpdateVM();
                } else {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = "An error occurred." });
                }
            }
        }

        /// <summary>
        /// SourceGuid is linked to the source lookup's Key in InitVM.
        /// </summary>
        public GuidString SourceGuid {
            get { return Get<GuidString>(nameof(SourceGuid)); }
            set { Set(value, nameof(SourceGuid)); }
        }

        public EngineSourceLookupVM SourceListVM { get { return Get<EngineSourceLookupVM>(nameof(SourceListVM)); } set { Set(value, nameof(SourceListVM)); } }

        /// <summary>
        /// Holds role names. SaveRecord adds each name and removes any stored role whose name is
        /// missing from this list.
        /// </summary>
        public List<string> UserRoles { get { return Get<List<string>>(nameof(UserRoles)); } set { Set(value, nameof(UserRoles)); } }

        public EngineRoleLookupVM RoleListVM { get { return Get<EngineRoleLookupVM>(nameof(RoleListVM)); } set { Set(value, nameof(RoleListVM)); } }

        public EngineUserClaimVM UserClaimVM { get { return Get<EngineUserClaimVM>(nameof(UserClaimVM)); } set { Set(value, nameof(UserClaimVM)); } }

        public override void InitVM() {
            base.InitVM();
            // Both lookups load unpaged, with Refresh set so they fetch their items.
            SourceListVM = new EngineSourceLookupVM { Refresh = true, IsPaged = false, IsEnabled = true };
            Binding.Create(() => SourceGuid == SourceListVM.Key);

            RoleListVM = new EngineRoleLookupVM { Refresh = true, IsPaged = false, IsEnabled = true };

            // The claim editor gets this view model as its owner. Its OnChange marks UserClaimVM
            // as changed and pushes the update to the page. SetupVM replaces this instance, so the
            // handler is attached again there.
            UserClaimVM = new EngineUserClaimVM(this);
            UserClaimVM.OnChange += () => { Changed(() => UserClaimVM); PushUpdates(); };

            IsLoaded = true;
        }

        public override IUserAccount CreateEntity() {
            return new UserIdentity();
        }

        public override void SetupVM() {
            base.SetupVM();
            try {
                // A null entity means a new user is being added.
                var entity = Entity;
                if (entity != null) {
                    try {
                        //Set the basics
                        UserName = entity.UserName;
                        Email = entity.Email;
                        PhoneNumber = entity.PhoneNumber;
                        SourceGuid = entity.SourceGuid;
                        // Inverted, so an account with lockout enabled shows as not allowed to log
                        // in.
                        AllowLogin = !entity.LockoutEnabled;
                        ConfirmedEmail = entity.EmailConfirmed;
                        ConfirmedPhone = entity.PhoneNumberConfirmed;

                        //Get the user's roles
                        UserRoles = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager()
                                                 .GetFeature<IIdentityCarbonFeature>()
                                                 .GetUserRolesByAccountGuid(entity.Guid)?
                                                 .ToList() ?? new List<string>();
                        // When the feature returns null roles, the list becomes empty instead.
                        // UserRoles is then flagged as changed explicitly.
                        Changed(() => UserRoles);

                        UserClaimVM = new EngineUserClaimVM(this);
                        UserClaimVM.OnChange += () => { Changed(() => UserClaimVM); PushUpdates(); };
                        // SelectedGuid is set after the handler is attached, which points the
                        // claim editor at this account.
                        UserClaimVM.SelectedGuid = entity.Guid;
                    } catch (Exception ex) {
                        // If a step throws, the error is logged and the properties already set
                        // keep their values. Password is still cleared and tracking is still reset
                        // below.
                        CarbonLogger.CreateFromException(ex).Log();
                    }
                } else {
                    //Initialise the basics - for a new user
                    UserName = null;
                    Email = null;
                    PhoneNumber = null;
                    // A new user's source defaults to the SourceGuid of the user manager's current
                    // identity.
                    SourceGuid = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.User.IUserManagerAdapter, ElviLor.Managers.User.UserManagerAdapter>.GetManager().Identity.SourceGuid;
                    // New accounts start with login not allowed.
                    AllowLogin = false;
                    ConfirmedEmail = false;
                    ConfirmedPhone = false;

                    //Initialise the users roles - for a new user
                    UserRoles = new List<string>();

                    UserClaimVM = new EngineUserClaimVM(this);
                    UserClaimVM.OnChange += () => { Changed(() => UserClaimVM); PushUpdates(); };
                }
                // Cleared on both paths, so the form never shows a password.
                Password = null;
            } catch (Exception e) {
                CarbonLogger.CreateFromException(e).Log();
            }

            // Resetting after the fill keeps the loaded values from counting as edits.
            ResetTracking(this);
        }

        /// <summary>
        /// Deletes the account with this view model's Guid. The model argument is not used, and the
        /// method returns true.
        /// </summary>
        public override bool RemoveRecord(EngineUserEditVM? model = null) { GetManager().GetFeature<IIdentityCarbonFeature>().DeleteUser(Guid); return true; }

        public override IUserAccount GetEntity(GuidString guid) {
            // An empty guid yields null, which SetupVM treats as a new user.
            if (guid == GuidString.Empty) { return null; }
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>().GetUserAccountByGuid(guid);
        }

        /// <summary>
        /// IsSaving is set and pushed to the page before any work starts. The finally block clears
        /// it on success, on an early failure return and on an exception. Exceptions are not caught
        /// here. False is returned only when creating a new account fails or a rename is refused.
        /// </summary>
        public override bool SaveRecord(EngineUserEditVM? model = null) {
            IsSaving = true;
            PushUpdates();
            try {
                var cIdentity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IIdentityCarbonFeature>();
                var entity = this.Entity;

                // A new account takes its tenant and source from the current identity. The
                // SourceGuid property is applied afterwards through the shared update below.
                if (this.IsAdd) {
                    var result = cIdentity.TrySaveUserWithClientAccount(UserName,
                                                                        Password,
                                                                        Email,
                                                                        AllowLogin,
                                                                        ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.User.IUserManagerAdapter, ElviLor.Managers.User.UserManagerAdapter>.GetManager().Identity.TenantGuid,
                                                                        ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.User.IUserManagerAdapter, ElviLor.Managers.User.UserManagerAdapter>.GetManager().Identity.SourceGuid
                                                                       );

                    if (!result.Succeeded) {
                        var sb = new StringBuilder();
                        sb.AppendLine("Error occurred saving user:");
                        foreach (var res in result.Errors) { sb.AppendLine(res.Description); }
                        ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = sb.ToString() });
                        return false;
                    }

                    // The created entity replaces Entity, so the shared steps below update the new
                    // account. The claim editor then points at the new guid.
                    Entity = entity = result.Entity;
                    UserClaimVM.SelectedGuid = entity.Guid;
                } else {
                    // A rename is attempted only when the name differs. If it is refused, the
                    // method returns before the email, lockout and role steps run.
                    if (this.UserName != this.Entity.UserName) {
                        var renamed = cIdentity.ChangeUsername(Guid, UserName);
                        if (!renamed.Succeeded) {
                            ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = "Error occurred saving user:" + Environment.NewLine + string.Join(Environment.NewLine, renamed.Errors.Select(x => x.Description)) });
                            return false;
                        }
                    }

                    if (this.Email != this.Entity.Email) {
                        cIdentity.ChangeEmail(Guid, Email);
                    }

                    // AllowLogin mirrors LockoutEnabled inversely, so equal values mean the form
                    // differs from the stored state. For example, LockoutEnabled true and
                    // AllowLogin true means the account is reopened.
                    if (this.AllowLogin == entity.LockoutEnabled) {
                        if (AllowLogin) {
                            cIdentity.ReopenAccount(Guid);
                        } else {
                            cIdentity.CloseAccount(Guid);
                        }
                    }
                }

                // These fields have no dedicated calls. They are written onto the entity and
                // stored with one Update, for both new and edited accounts.
                entity.PhoneNumber = PhoneNumber;
                entity.SourceGuid = SourceGuid;
                entity.EmailConfirmed = ConfirmedEmail;
                entity.PhoneNumberConfirmed = ConfirmedPhone;
                cIdentity.Update(entity);

                List<string> seenRoles = new List<string>();
                // Each listed role is added by name, whether or not the account already holds it.
                foreach (var role in UserRoles) {
                    cIdentity.AddRoleToAccountByGuid(entity.Guid, role);
                    seenRoles.Add(role);
                }

                // Stored roles whose name is not in the list are removed by their parsed RoleId.
                // For example, with UserRoles ["Admin"] and stored Admin and Editor, only Editor
                // is removed. This reads the roles on the entity from before the reload below.
                foreach (GuidString roleId in entity.Roles.Where(x => !seenRoles.Contains(x.Role?.Name)).Select(x => GuidString.Parse(x.RoleId)).ToList()) {
                    cIdentity.RemoveRoleFromAccountByGuid(entity.Guid, roleId);
                }

                // The next save compares the form with the stored account, so it is read again.
                Entity = GetEntity(entity.Guid);
                // Tracking is reset after the reload, so the saved values count as the baseline.
                ResetTracking(this);

                // For a new record this keys the view model to the created account.
                Guid = entity.Guid;
                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = true, Message = "User saved successfully." });
            } finally {
                IsSaving = false;
                PushUpdates();
            }
            // Reached only when every step has succeeded.
            return true;
        }
    }
}
