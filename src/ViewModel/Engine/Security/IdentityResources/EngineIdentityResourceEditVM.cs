/*
 * Backs the form that edits one identity resource: fields are copied between the entity and
 * change-tracked properties, and the entity's claim records are matched to a plain list of claim
 * type strings. GetEntity loads the record together with its claims. SetupVM fills the properties,
 * or defaults when there is no entity, and then resets tracking. SaveRecord writes the properties
 * back and compares the claim list with the stored claims. It then adds or updates the resource
 * before the claims and commits it all with one SaveChanges on a context it disposes. Save and
 * remove both set IsSaving and push updates around the work so the view can show a busy state.
 */
using ElviLor.Identity.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base;

using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Web.Events;
using ElviLor.Data.Extensions;
using ElviLor.Data.Directory;

namespace ElviLor.Web.ViewModel.Engine.Security.IdentityResources
{

    public class EngineIdentityResourceEditVM : EditableEntityVM<EngineIdentityResourceEditVM, CarbonIdentityResource>
    {

        public EngineIdentityResourceEditVM() : base()
        {

        }

        public EngineIdentityResourceEditVM(string id) : base(id)
        {

        }

        public EngineIdentityResourceEditVM(CarbonIdentityResource entity) : base(entity)
        {

        }

        public string Name { get { return Get<string>(); } set { Set(value); } }

        public string DisplayName { get { return Get<string>(); } set { Set(value); } }

        public string Description { get { return Get<string>(); } set { Set(value); } }

        public bool EnabledFlag { get { return Get<bool>(); } set { Set(value); } }

        public bool RequiredFlag { get { return Get<bool>(); } set { Set(value); } }

        public bool EmphasizeFlag { get { return Get<bool>(); } set { Set(value); } }

        public bool ShowInDiscoveryDocumentFlag { get { return Get<bool>(); } set { Set(value); } }

        public List<string> UserClaims { get { return Get<List<string>>(); } set { Set(value); } }

        /// <summary>
        /// Nothing is fetched here; the view model only reports itself loaded once the base setup
        /// has run.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            IsLoaded = true;
        }

        /// <summary>
        /// A new resource gets a placeholder name so the form never opens with an empty Name.
        /// </summary>
        public override CarbonIdentityResource CreateEntity()
        {
            var entity = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().IdentityResourceRepository.Create();
            entity.Name = "New Identity Resource";
            return entity;
        }

        /// <summary>
        /// A missing entity gets defaults: shown in discovery, enabled, emphasized and not
        /// required.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();
            var entity = Entity;
            // Starts as an empty list; an existing entity with no claim collection also gets an
            // empty list below.
            UserClaims = new List<string>();
            if (entity != null)
            {
                Name = entity.Name;
                DisplayName = entity.DisplayName;
                Description = entity.Description;
                EnabledFlag = entity.Enabled;
                RequiredFlag = entity.Required;
                EmphasizeFlag = entity.Emphasize;
                ShowInDiscoveryDocumentFlag = entity.ShowInDiscoveryDocument;
                // Each stored claim becomes its Type string, so claims of type "email" and "name"
                // give the list ["email", "name"].
                UserClaims = entity.UserClaims?.Select(x => x.Type).ToList() ?? new List<string>();
            }
            else
            {
                ShowInDiscoveryDocumentFlag = true;
                RequiredFlag = false;
                EnabledFlag = true;
                EmphasizeFlag = true;
            }
            // Resetting after all assignments makes the loaded or default values the baseline, so
            // they are not counted as user edits.
            ResetTracking(this);
        }

        /// <summary>
        /// An empty guid returns null without touching the repository; otherwise the claims are
        /// joined in so SetupVM and SaveRecord can see the existing claim records.
        /// </summary>
        public override CarbonIdentityResource GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty)
                return default(CarbonIdentityResource);
            return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().IdentityResourceRepository
                    .Where(o => o.Guid == guid)
                    .Join(x => x.UserClaims)
                    .FirstOrDefault();
        }

        /// <summary>
        /// IsSaving is cleared in the finally block even when Remove or Save throws; the exception
        /// still reaches the caller, so true is returned only after a successful save.
        /// </summary>
        public override bool RemoveRecord(EngineIdentityResourceEditVM model = default(EngineIdentityResourceEditVM))
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var repository = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().IdentityResourceRepository;
                repository.Remove(Entity);
                repository.Save();
                ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Identity Resource removed successfully."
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
        /// Returns false only when a new resource's name is already taken; other failures throw
        /// after the finally block has run.
        /// </summary>
        public override bool SaveRecord(EngineIdentityResourceEditVM model = default(EngineIdentityResourceEditVM))
        {
            
            IsSaving = true;
            PushUpdates();
            var dbContext = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
            try
            {
                var entity = Entity;
                entity.Name = Name;
                entity.DisplayName = DisplayName;
                entity.Description = Description;
                entity.Enabled = EnabledFlag;
                entity.Required = RequiredFlag;
                entity.Emphasize = EmphasizeFlag;
                entity.ShowInDiscoveryDocument = ShowInDiscoveryDocumentFlag;
                // A null collection is replaced so the claim lookup and the removal filter below
                // have something to enumerate.
                if (entity.UserClaims == null) entity.UserClaims = new List<CarbonIdentityClaim>();

                //update the user claims
                var claimAdds = new Dictionary<CarbonIdentityClaim, bool>();
                // Collects every type in the edit list so that stored claims missing from it can
                // be picked out for removal.
                var seenClaims = new List<string>();
                foreach (var claim in UserClaims)
                {
                    // Claims are matched by exact, case-sensitive Type; a type that is not found
                    // becomes a new claim record.
                    var dbClaim = entity.UserClaims.FirstOrDefault(x => x.Type == claim);
                    var isAdd = false;
                    if (dbClaim == null)
                    {
                        isAdd = true;
                        dbClaim = new CarbonIdentityClaim();
                    }
                    dbClaim.IdentityResourceGuid = entity.Guid;
                    dbClaim.Type = claim;
                    dbContext.IdentityClaimRepository.Attach(dbClaim);
                    // If an existing type appears twice in the list, both passes find the same
                    // claim object, so Dictionary.Add throws; a new type listed twice gives two
                    // separate new claim objects.
                    claimAdds.Add(dbClaim, isAdd);

                    seenClaims.Add(claim);
                }

                //handle removals
                var claimRemovals = new List<CarbonIdentityClaim>(entity.UserClaims.Where(x => !seenClaims.Contains(x.Type)));
                // Stored claims missing from the list are removed, so stored "email" and "phone"
                // with the list ["email"] leaves only "email".
                foreach (var claim in claimRemovals)
                {
                    dbContext.IdentityClaimRepository.Attach(claim);
                    dbContext.IdentityClaimRepository.Remove(claim);
                }

                // Only new resources are checked for a duplicate name; an update is passed through
                // without that check.
                if (IsAdd)
                {
                    if (DuplicateExists(dbContext.IdentityResourceRepository))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Identity Resource '{Name}' already exists."
                        });
                        // Returning here still runs the finally block, which disposes the context
                        // and clears IsSaving; SaveChanges is never reached, so nothing is
                        // written.
                        return false;
                    }
                    dbContext.IdentityResourceRepository.Add(Entity);
                }
                else
                {
                    dbContext.IdentityResourceRepository.Update(Entity);
                }

                //complete the claim processing after the parent entity process
                foreach (var kvp in claimAdds)
                {
                    // The flag recorded in the first loop decides this step: new claims are added
                    // and existing ones are updated.
                    if (kvp.Value) dbContext.IdentityClaimRepository.Add(kvp.Key);
                    else dbContext.IdentityClaimRepository.Update(kvp.Key);

                }

                // A single commit covers the resource, the claim adds and updates, and the claim
                // removals together.
                dbContext.SaveChanges();
                ResetTracking(this);
                // Copying the saved guid back lets a newly added resource be addressed by its real
                // key afterwards.
                Guid = Entity.Guid;
                ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Identity Resource saved successfully."
                });
            }
            finally
            {
                // The context is disposed on every path, including the duplicate return and any
                // exception.
                dbContext.Dispose();
                IsSaving = false;
                PushUpdates();
            }
            return true;
        }

        /// <summary>
        /// True when any stored resource's Name equals the current Name.
        /// </summary>
        public bool DuplicateExists(IRepository<CarbonIdentityResource> repository)
        {
            return repository.FirstOrDefault(x => x.Name.Equals(Name)) != null;
        }
    }
}
