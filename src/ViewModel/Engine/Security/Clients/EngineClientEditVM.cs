/*
 * Edits one identity client record. It exposes the client's settings as bindable properties, fills
 * them from the stored entity in SetupVM (or with defaults when there is none), and writes them
 * back in SaveRecord. SaveRecord also reconciles four child collections (scopes, redirect URIs,
 * post-logout redirect URIs and grant types) against the stored rows. GetEntity loads the client
 * with those collections joined, and SaveRecord matches against them. Both SaveRecord and
 * RemoveRecord set IsSaving and push updates around their work, then report the outcome through
 * ViewModelItemChanged.
 */
using System;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Extensions;
using ElviLor.Identity.Entities.Client;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Services;
using ElviLor.Managers.Engine;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Lookup;
using ElviLor.Web.ViewModel.Base.Utilities;
using IdentityServer4.Models;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Security.Clients;

public class EngineClientEditVM : EditableEntityVM<EngineClientEditVM, CarbonClient>
{
    #region Variable Properties

    /// <summary>
    /// Each property below keeps its value through the base class Get/Set pair rather than a field
    /// of its own. SetupVM fills them from the entity and SaveRecord copies them back, usually
    /// under a different entity member name.
    /// </summary>
    public string ClientId
    {
        get => Get<string>();
        set => Set<string>(value);
    }

    public string ClientName
    {
        get => Get<string>();
        set => Set<string>(value);
    }

    public string ClientUri
    {
        get => Get<string>();
        set => Set<string>(value);
    }

    public string LogoUri
    {
        get => Get<string>();
        set => Set<string>(value);
    }

    public bool EnabledFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool RequireConsentFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool AllowRememberConsentFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool EnableLocalLoginFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool AllowAccessTokensViaBrowserFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool IncludeJwtIdFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    /// <summary>
    /// Maps to the entity's AlwaysIncludeUserClaimsInIdToken, both when loading and when saving.
    /// </summary>
    public bool IncludeClaimsinTokenFlag
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    public bool AllowOfflineAccess
    {
        get => Get<bool>();
        set => Set<bool>(value);
    }

    /// <summary>
    /// Holds the enum member name, such as "Jwt", rather than the number the entity stores; SetupVM
    /// and SaveRecord convert between the two.
    /// </summary>
    public string AccessTokenType
    {
        get => Get<string>();
        set => Set<string>(value);
    }

    public EnumLookupVM<AccessTokenType> AccessTokenTypeListVM
    {
        get => Get<EnumLookupVM<AccessTokenType>>();
        set => Set<EnumLookupVM<AccessTokenType>>(value);
    }

    /// <summary>
    /// The five lifetimes are plain integers copied to and from the entity without any range check;
    /// new clients get the defaults set in SetupVM.
    /// </summary>
    public int IdentityTokenLifetime
    {
        get => Get<int>();
        set => Set<int>(value);
    }

    public int AccessTokenLifetime
    {
        get => Get<int>();
        set => Set<int>(value);
    }

    public int AuthCodeLifetime
    {
        get => Get<int>();
        set => Set<int>(value);
    }

    public int AbsoluteRefreshTokenLifetime
    {
        get => Get<int>();
        set => Set<int>(value);
    }

    public int SlidingRefreshTokenLifetime
    {
        get => Get<int>();
        set => Set<int>(value);
    }

    /// <summary>
    /// These four lists hold bare strings. SaveRecord matches each string exactly against the child
    /// rows' Uri, Scope or GrantType to decide which rows to reuse, add or remove.
    /// </summary>
    public List<string> RedirectUris
    {
        get => Get<List<string>>();
        set => Set<List<string>>(value);
    }

    public List<string> PostLogoutRedirectUris
    {
        get => Get<List<string>>();
        set => Set<List<string>>(value);
    }

    public List<string> ScopeRestrictions
    {
        get => Get<List<string>>();
        set => Set<List<string>>(value);
    }

    public List<string> AllowedGrantTypes
    {
        get => Get<List<string>>();
        set => Set<List<string>>(value);
    }

    /// <summary>
    /// Built with a reference to this view model, and rebuilt in SetupVM whenever the view model is
    /// set up.
    /// </summary>
    public EngineClientSecretVM SecretVM
    {
        get => Get<EngineClientSecretVM>();
        set => Set<EngineClientSecretVM>(value);
    }

    #endregion

    public EngineClientEditVM() : base()
    {
    }

    public EngineClientEditVM(string id) : base(id)
    {
    }

    public EngineClientEditVM(CarbonClient entity) : base(entity)
    {
    }

    public override void InitVM()
    {
        base.InitVM();
        // The lookup lists the AccessTokenType enum values for selection, and is switched to
        // refresh and enabled.
        AccessTokenTypeListVM = new EnumLookupVM<AccessTokenType>();
        AccessTokenTypeListVM.Refresh = true;
        AccessTokenTypeListVM.IsEnabled = true;

        SecretVM = new EngineClientSecretVM(this);
        // Any change inside the secret editor marks SecretVM itself as changed and pushes updates,
        // so edits to the secret surface on this view model.
        SecretVM.OnChange += () =>
        {
            Changed(() => SecretVM);
            PushUpdates();
        };

        // Ties AccessTokenType to the lookup's selected Key.
        Binding.Create(() => AccessTokenType == AccessTokenTypeListVM.Key);

        IsLoaded = true;
    }

    public override CarbonClient CreateEntity()
    {
        // The new entity comes from the client repository and gets only a placeholder name; every
        // other value comes from the view model at save time.
        CarbonClient result = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ClientRepository.Create();
        result.ClientName = "New Client";
        return result;
    }

    public override void SetupVM()
    {
        base.SetupVM();
        var client = Entity;
        // The lists start empty before the null check, so they are never null, even when there is
        // no entity.
        RedirectUris = new List<string>();
        PostLogoutRedirectUris = new List<string>();
        ScopeRestrictions = new List<string>();
        AllowedGrantTypes = new List<string>();
        if (client is not null)
        {
            ClientId = client.ClientId;
            ClientName = client.ClientName;
            ClientUri = client.ClientUri;
            LogoUri = client.LogoUri;
            EnabledFlag = client.Enabled;
            RequireConsentFlag = client.RequireConsent;
            AllowRememberConsentFlag = client.AllowRememberConsent;
            EnableLocalLoginFlag = client.EnableLocalLogin;
            AllowAccessTokensViaBrowserFlag = client.AllowAccessTokensViaBrowser;
            // The stored number is turned into a string and parsed back as the enum so that the
            // name is kept. A stored 1 becomes "1", parses to AccessTokenType.Reference, and is
            // kept as "Reference". A number with no matching member survives as its digits.
            AccessTokenType = ((AccessTokenType)Enum.Parse(typeof(AccessTokenType), client.AccessTokenType.ToString())).ToString();
            IncludeJwtIdFlag = client.IncludeJwtId;
            IncludeClaimsinTokenFlag = client.AlwaysIncludeUserClaimsInIdToken;
            AllowOfflineAccess = client.AllowOfflineAccess;
            IdentityTokenLifetime = client.IdentityTokenLifetime;
            AccessTokenLifetime = client.AccessTokenLifetime;
            AuthCodeLifetime = client.AuthorizationCodeLifetime;
            AbsoluteRefreshTokenLifetime = client.AbsoluteRefreshTokenLifetime;
            SlidingRefreshTokenLifetime = client.SlidingRefreshTokenLifetime;

            // A null navigation collection gives an empty list, as set above. The same applies to
            // the next three lines.
            RedirectUris = client.RedirectUris?.Select(x => x.Uri).ToList() ?? new List<string>();
            PostLogoutRedirectUris = client.PostLogoutRedirectUris?.Select(x => x.Uri).ToList() ?? new List<string>();
            ScopeRestrictions = client.AllowedScopes?.Select(x => x.Scope).ToList() ?? new List<string>();
            AllowedGrantTypes = client.AllowedGrantTypes?.Select(x => x.GrantType).ToList() ?? new List<string>();

            // A fresh secret editor is wired the same way as in InitVM and pointed at this
            // client's Guid, so it works on the loaded client's secrets.
            SecretVM = new EngineClientSecretVM(this);
            SecretVM.OnChange += () =>
            {
                Changed(() => SecretVM);
                PushUpdates();
            };
            SecretVM.SelectedGuid = client.Guid;
        }
        else
        {
            // Defaults for when there is no entity. Read as seconds, which is how IdentityServer4
            // counts lifetimes: 300 is five minutes, 3600 one hour, 2592000 thirty days and
            // 1296000 fifteen days.
            AccessTokenType = IdentityServer4.Models.AccessTokenType.Jwt.ToString();
            RequireConsentFlag = true;
            AllowRememberConsentFlag = true;
            EnabledFlag = true;
            EnableLocalLoginFlag = true;
            AllowAccessTokensViaBrowserFlag = true;
            IncludeJwtIdFlag = true;
            IncludeClaimsinTokenFlag = false;
            AllowOfflineAccess = true;
            IdentityTokenLifetime = 300;
            AccessTokenLifetime = 3600;
            AuthCodeLifetime = 300;
            AbsoluteRefreshTokenLifetime = 2592000;
            SlidingRefreshTokenLifetime = 1296000;
            // A new client starts with the openid and profile scopes already allowed.
            ScopeRestrictions.Add("openid");
            ScopeRestrictions.Add("profile");

            SecretVM = new EngineClientSecretVM(this);
            SecretVM.OnChange += () =>
            {
                Changed(() => SecretVM);
                PushUpdates();
            };
        }
        // Called only after every property and the secret editor are set, so tracking starts from
        // the values just loaded.
        ResetTracking(this);
    }

    public override CarbonClient GetEntity(GuidString guid)
    {
        // An empty Guid means there is no stored record, so no query is made.
        if (guid == GuidString.Empty)
            return null;
        // The child collections are joined here because SaveRecord looks up existing scope, URI
        // and grant-type rows in them.
        return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ClientRepository.Where(x => x.Guid == guid)
            .Join(x => x.RedirectUris)
            .Join(x => x.PostLogoutRedirectUris)
            .Join(x => x.AllowedScopes)
            .Join(x => x.AllowedGrantTypes)
            .Join(x => x.ClientSecrets)
            .FirstOrDefault();
    }

    public override bool RemoveRecord(EngineClientEditVM model = null)
    {
        // IsSaving is raised and pushed before the repository work. The finally block clears it
        // even when Remove or Save throws, and the exception then propagates instead of returning
        // false.
        IsSaving = true;
        PushUpdates();
        try
        {
            IClientRepository clientRepository = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().ClientRepository;
            clientRepository.Remove(Entity);
            clientRepository.Save();
            ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Client removed successfully." });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }
        return true;
    }

    /// <summary>
    /// One context is taken for the whole save, and every repository below comes from it. All
    /// changes are committed by a single SaveChanges call, and the finally block disposes the
    /// context on every exit path, including the early return for a duplicate.
    /// </summary>
    public override bool SaveRecord(EngineClientEditVM model = null)
    {
        IsSaving = true;
        PushUpdates();
        var context = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
        try
        {
            var client = Entity;
            client.ClientId = ClientId;
            client.ClientName = ClientName;
            client.ClientUri = ClientUri;
            client.LogoUri = LogoUri;
            client.Enabled = EnabledFlag;
            client.RequireConsent = RequireConsentFlag;
            client.AllowRememberConsent = AllowRememberConsentFlag;
            client.EnableLocalLogin = EnableLocalLoginFlag;
            client.AllowAccessTokensViaBrowser = AllowAccessTokensViaBrowserFlag;
            client.AlwaysIncludeUserClaimsInIdToken = IncludeClaimsinTokenFlag;
            client.IncludeJwtId = IncludeJwtIdFlag;
            client.AllowOfflineAccess = AllowOfflineAccess;
            // The reverse of the SetupVM conversion: "Reference" parses to
            // AccessTokenType.Reference and is stored as 1. A name that does not parse throws out
            // of the try block.
            client.AccessTokenType = (int)((AccessTokenType)Enum.Parse(typeof(AccessTokenType), AccessTokenType));
            client.IdentityTokenLifetime = IdentityTokenLifetime;
            client.AccessTokenLifetime = AccessTokenLifetime;
            client.AuthorizationCodeLifetime = AuthCodeLifetime;
            client.AbsoluteRefreshTokenLifetime = AbsoluteRefreshTokenLifetime;
            client.SlidingRefreshTokenLifetime = SlidingRefreshTokenLifetime;

            // Scopes are reconciled in two passes. Each wanted scope reuses the existing row with
            // the same text, or gets a new row; the row is attached, and whether it is new is
            // recorded for the Add/Update pass after the client itself. Existing rows whose text
            // is no longer wanted are then removed.
            if (client.AllowedScopes is null) client.AllowedScopes = new List<CarbonClientScope>();
            Dictionary<CarbonClientScope, bool> seenScopesAdds = new Dictionary<CarbonClientScope, bool>();
            var seenScopes = new List<string>();
            foreach (var scope in ScopeRestrictions) {
                var clientScope = client.AllowedScopes.FirstOrDefault(x => x.Scope == scope);
                bool isAdd = false;
                if (clientScope is null) {
                    isAdd = true;
                    clientScope = new CarbonClientScope();
                }
                clientScope.ClientGuid = client.Guid;
                clientScope.Scope = scope;
                context.ClientScopeRepository.Attach(clientScope);
                // A string listed twice that matches an existing row yields the same row object
                // twice, and Dictionary.Add then throws ArgumentException.
                seenScopesAdds.Add(clientScope, isAdd);
                seenScopes.Add(scope);
            }

            // The filtered rows are copied into a new list before the loop, so removing them
            // cannot change the collection being enumerated. For example, stored openid, profile
            // and email with wanted openid and profile removes only email.
            foreach (var removedScope in new List<CarbonClientScope>(client.AllowedScopes.Where(x => !seenScopes.Contains(x.Scope)))) {
                context.ClientScopeRepository.Attach(removedScope);
                context.ClientScopeRepository.Remove(removedScope);
            }

            // Redirect URIs follow the same reuse-or-create, then remove-unlisted pattern as
            // scopes, matched on Uri.
            if (client.RedirectUris is null) client.RedirectUris = new List<CarbonClientRedirectUri>();
            var seenRedirectUris = new List<string>();
            Dictionary<CarbonClientRedirectUri, bool> seenRedirectUrisAdds = new Dictionary<CarbonClientRedirectUri, bool>();
            foreach (var redirectUri in RedirectUris) {
                var cRedUri = client.RedirectUris.FirstOrDefault(x => x.Uri == redirectUri);
                bool isAdd = false;
                if (cRedUri is null) {
                    isAdd = true;
                    cRedUri = new CarbonClientRedirectUri();
                }
                cRedUri.Uri = redirectUri;
                cRedUri.ClientGuid = client.Guid;
                context.ClientRedirectRepository.Attach(cRedUri);
                seenRedirectUrisAdds.Add(cRedUri, isAdd);
                seenRedirectUris.Add(redirectUri);
            }

            foreach (var removedRedirectUri in new List<CarbonClientRedirectUri>(client.RedirectUris.Where(x => !seenRedirectUris.Contains(x.Uri)))) {
                context.ClientRedirectRepository.Attach(removedRedirectUri);
                context.ClientRedirectRepository.Remove(removedRedirectUri);
            }

            // Post-logout redirect URIs use the same pattern, matched on Uri, through the logout
            // redirect repository.
            if (client.PostLogoutRedirectUris is null) client.PostLogoutRedirectUris = new List<CarbonClientPostLogoutRedirectUri>();
            var seenPostLogoutRedirectUris = new List<string>();
            Dictionary<CarbonClientPostLogoutRedirectUri, bool> seenPostLogoutRedirectUrisAdds = new Dictionary<CarbonClientPostLogoutRedirectUri, bool>();
            foreach (var postLogoutRedirectUri in PostLogoutRedirectUris) {
                var cRedUri = client.PostLogoutRedirectUris.FirstOrDefault(x => x.Uri == postLogoutRedirectUri);
                bool isAdd = false;
                if (cRedUri is null) {
                    isAdd = true;
                    cRedUri = new CarbonClientPostLogoutRedirectUri();
                }
                cRedUri.Uri = postLogoutRedirectUri;
                cRedUri.ClientGuid = client.Guid;
                context.ClientLogoutRedirectRepository.Attach(cRedUri);
                seenPostLogoutRedirectUrisAdds.Add(cRedUri, isAdd);
                seenPostLogoutRedirectUris.Add(postLogoutRedirectUri);
            }

            foreach (var removedLogoutRedirectUri in new List<CarbonClientPostLogoutRedirectUri>(client.PostLogoutRedirectUris.Where(
                         x => !seenPostLogoutRedirectUris.Contains(x.Uri)))) {
                context.ClientLogoutRedirectRepository.Attach(removedLogoutRedirectUri);
                context.ClientLogoutRedirectRepository.Remove(removedLogoutRedirectUri);
            }

            // Grant types use the same pattern, matched on GrantType.
            if (client.AllowedGrantTypes is null) client.AllowedGrantTypes = new List<CarbonClientCustomGrantType>();
            var seenGrantTypes = new List<string>();
            Dictionary<CarbonClientCustomGrantType, bool> seenGrantTypesAdds = new Dictionary<CarbonClientCustomGrantType, bool>();
            foreach (var allowedGrantType in AllowedGrantTypes) {
                var clientGrantType = client.AllowedGrantTypes.FirstOrDefault(x => x.GrantType == allowedGrantType);
                bool isAdd = false;
                if (clientGrantType is null) {
                    isAdd = true;
                    clientGrantType = new CarbonClientCustomGrantType();
                }
                clientGrantType.GrantType = allowedGrantType;
                clientGrantType.ClientGuid = client.Guid;
                context.ClientGrantTypeRepository.Attach(clientGrantType);
                seenGrantTypesAdds.Add(clientGrantType, isAdd);
                seenGrantTypes.Add(allowedGrantType);
            }

            foreach (var removedGrantType in new List<CarbonClientCustomGrantType>(client.AllowedGrantTypes.Where(x => !seenGrantTypes.Contains(x.GrantType)))) {
                context.ClientGrantTypeRepository.Attach(removedGrantType);
                context.ClientGrantTypeRepository.Remove(removedGrantType);
            }

            // The ClientId uniqueness check runs only for a new client. On a duplicate the method
            // returns false before SaveChanges, so none of the changes attached above are
            // committed.
            if (IsAdd)
            {
                if (DuplicateExists(context.ClientRepository))
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = false, Message = "Client '" + ClientId + "' already exists." });
                    return false;
                }
                context.ClientRepository.Add(Entity);
            }
            else
            {
                context.ClientRepository.Update(Entity);
            }

            // Child rows are added or updated only after the client itself has been added or
            // updated, each according to the flag recorded during reconciliation.
            foreach (var seenScope in seenScopesAdds) {
                if (seenScope.Value) {
                    context.ClientScopeRepository.Add(seenScope.Key);
                } else {
                    context.ClientScopeRepository.Update(seenScope.Key);
                }
            }

            foreach (var seenRedirectUri in seenRedirectUrisAdds) {
                if (seenRedirectUri.Value) {
                    context.ClientRedirectRepository.Add(seenRedirectUri.Key);
                } else {
                    context.ClientRedirectRepository.Update(seenRedirectUri.Key);
                }
            }
            foreach (var seenLogoutRedirectUri in seenPostLogoutRedirectUrisAdds) {
                if (seenLogoutRedirectUri.Value) {
                    context.ClientLogoutRedirectRepository.Add(seenLogoutRedirectUri.Key);
                } else {
                    context.ClientLogoutRedirectRepository.Update(seenLogoutRedirectUri.Key);
                }
            }
            foreach (var seenGrantType in seenGrantTypesAdds) {
                if (seenGrantType.Value) {
                    context.ClientGrantTypeRepository.Add(seenGrantType.Key);
                } else {
                    context.ClientGrantTypeRepository.Update(seenGrantType.Key);
                }
            }

            // This is the only commit point. If anything earlier throws, SaveChanges is never
            // reached and nothing from this save is written.
            context.SaveChanges();
            ResetTracking(this);
            // Copies the saved entity's Guid back, so that for a new client the view model now
            // refers to the stored record.
            Guid = Entity.Guid;
            ViewModelItemChanged(this, new VMItemChangedEventArgs() { Success = true, Message = "Client saved successfully." });
        }
        finally
        {
            context.Dispose();
            IsSaving = false;
            PushUpdates();
        }
        return true;
    }

    /// <summary>
    /// Looks for any client whose ClientId is exactly equal (ordinal, case-sensitive) to the one
    /// being edited. SaveRecord calls it only when adding, so an edited client is not checked
    /// against others.
    /// </summary>
    public bool DuplicateExists(IRepository<CarbonClient> repository)
    {
        return repository.FirstOrDefault(x => x.ClientId.Equals(ClientId)) != null;
    }
}
