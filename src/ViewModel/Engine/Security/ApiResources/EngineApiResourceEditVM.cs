/*
 * Backs the edit form for one API resource. SetupVM copies a loaded entity's name, display name,
 * description, enabled flag and claim types into observable properties. It also builds the secret
 * and scope child view models, whose changes are re-raised on this model and pushed. SaveRecord
 * writes the properties back, reconciles the stored claim rows against the edited claim list, and
 * adds or updates the resource through one context; RemoveRecord deletes the resource. Both
 * methods set IsSaving and push updates before the work, clear it in finally, and report success
 * or failure through ViewModelItemChanged.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Extensions;
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Security.ApiResources
{
    /// <summary>
    /// Edit Resource View Model
    /// </summary>
    public class EngineApiResourceEditVM : EditableEntityVM<EngineApiResourceEditVM, CarbonApiResource>
    {
        /// <summary>
        /// /ctor
        /// </summary>
        public EngineApiResourceEditVM() : base()
        {
        }

        /// <summary>
        /// /ctor
        /// </summary>
        /// <param name="id"></param>
        public EngineApiResourceEditVM(string id) : base(id)
        {
        }

        /// <summary>
        /// /ctor
        /// </summary>
        /// <param name="entity"></param>
        public EngineApiResourceEditVM(CarbonApiResource entity) : base(entity)
        {
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return Get<string>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// EnabledFlag
        /// </summary>
        public bool EnabledFlag
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// UserClaims
        /// </summary>
        public List<string> UserClaims
        {
            // Holds only claim type strings; SaveRecord maps each string back to a claim row by
            // matching its Type.
            get
            {
                return Get<List<string>>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// SecretVM
        /// </summary>
        public EngineApiResourceSecretVM SecretVM
        {
            get
            {
                return Get<EngineApiResourceSecretVM>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// ScopeVM
        /// </summary>
        public EngineApiResourceScopeVM ScopeVM
        {
            get
            {
                return Get<EngineApiResourceScopeVM>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Creates both child view models and subscribes to their OnChange, so any edit inside them
        /// marks the matching property changed on this model and pushes the update; SetupVM
        /// replaces both with newly wired instances.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            SecretVM = new EngineApiResourceSecretVM(this);
            SecretVM.OnChange += () =>
            {
                Changed(() => SecretVM);
                PushUpdates();
            };

            ScopeVM = new EngineApiResourceScopeVM(this);
            ScopeVM.OnChange += () =>
            {
                Changed(() => ScopeVM);
                PushUpdates();
            };

            IsLoaded = true;
        }

        /// <summary>
        /// Creates the entity to be saved
        /// </summary>
        /// <returns></returns>
        public override CarbonApiResource CreateEntity()
        {
            // New entities come from the resource repository's Create. Because of this default
            // name, a second unsaved resource left with the same name fails the duplicate check in
            // SaveRecord.
            var entity = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IIdentityCarbonFeature>()
                .GetContext()
                .ApiResourceRepository.Create();

            entity.Name = "New API Resource";
            return entity;
        }

        /// <summary>
        /// UserClaims starts as an empty list so the claim loop in SaveRecord never sees null,
        /// whether or not an entity is loaded.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();
            var entity = Entity;

            UserClaims = new List<string>();
            if (entity != null)
            {
                Name = entity.Name;
                DisplayName = entity.DisplayName;
                Description = entity.Description;
                EnabledFlag = entity.Enabled;
                // Only each claim's Type is kept, and a null claim collection on the entity yields
                // an empty list; for example, claims typed a and b become the list [a, b].
                UserClaims = entity.UserClaims?.Select(x => x.Type).ToList() ?? new List<string>();

                SecretVM = new EngineApiResourceSecretVM(this);
                SecretVM.OnChange += () =>
                {
                    Changed(() => SecretVM);
                    PushUpdates();
                };
                // Passes the resource's guid to each child view model; in the branch for a new
                // record no guid is set.
                SecretVM.SelectedGuid = entity.Guid;

                ScopeVM = new EngineApiResourceScopeVM(this);
                ScopeVM.OnChange += () =>
                {
                    Changed(() => ScopeVM);
                    PushUpdates();
                };
                ScopeVM.SelectedGuid = entity.Guid;
            }
            else
            {
                // A new record starts enabled and keeps the empty claim list.
                EnabledFlag = true;

                SecretVM = new EngineApiResourceSecretVM(this);
                SecretVM.OnChange += () =>
                {
                    Changed(() => SecretVM);
                    PushUpdates();
                };

                ScopeVM = new EngineApiResourceScopeVM(this);
                ScopeVM.OnChange += () =>
                {
                    Changed(() => ScopeVM);
                    PushUpdates();
                };
            }

            // Runs after every property above has been assigned, so the tracked state matches the
            // loaded or default values.
            ResetTracking(this);
        }

        public override CarbonApiResource GetEntity(GuidString guid)
        {
            // The empty guid returns null without querying the repository.
            if (guid == GuidString.Empty) return null;
            var apiResourceRepo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IIdentityCarbonFeature>()
                .GetContext()
                .ApiResourceRepository;

            // Joins claims, scopes and secrets into the lookup; SaveRecord later reads and edits
            // the UserClaims of the entity fetched this way.
            return apiResourceRepo
                .Where(o => o.Guid == guid)
                .Join(x => x.UserClaims)
                .Join(x => x.Scopes)
                .Join(x => x.Secrets)
                .FirstOrDefault();
        }

        /// <summary>
        /// Removes Entity and saves it directly on the resource repository. If Remove or Save
        /// throws, the exception propagates and no success event is raised, while finally still
        /// clears IsSaving.
        /// </summary>
        public override bool RemoveRecord(EngineApiResourceEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var apiResourceRepo = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
                    .GetManager()
                    .GetFeature<IIdentityCarbonFeature>()
                    .GetContext()
                    .ApiResourceRepository;

                apiResourceRepo.Remove(Entity);
                apiResourceRepo.Save();

                this.ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $"API Resource removed successfully."
                });

                return true;
            }
            finally
            {
                IsSaving = false;
                PushUpdates();
            }
        }

        /// <summary>
        /// ctx is obtained before the try so that finally disposes it on every path, including the
        /// duplicate-name early return and any exception.
        /// </summary>
        public override bool SaveRecord(EngineApiResourceEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            var ctx = ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IIdentityCarbonFeature>()
                .GetContext();

            try
            {
                // entity and Entity refer to the same object; the scalar fields are copied from
                // the form first.
                var entity = Entity;
                entity.Name = Name;
                entity.DisplayName = DisplayName;
                entity.Description = Description;
                entity.Enabled = EnabledFlag;
                // A null claim collection becomes an empty list so the lookup and the removal loop
                // below can run.
                entity.UserClaims ??= new List<CarbonApiResourceClaim>();

                // Claims
                Dictionary<CarbonApiResourceClaim, bool> fetchedClaims = new();
                // Each edited claim type reuses the entity's existing claim with that Type or
                // creates a new one. The dictionary stores true for new rows, which are later
                // added, and false for existing rows, which are later updated. For example, stored
                // types a and b with the edited list b and c give b as an update and c as an add,
                // and a is removed in the next loop.
                var seenClaims = new List<string>();
                foreach (var claim in UserClaims)
                {
                    var userClaim = entity.UserClaims.FirstOrDefault(x => x.Type == claim);
                    bool isAdd = false;

                    if (userClaim == null)
                    {
                        isAdd = true;
                        userClaim = new CarbonApiResourceClaim();
                    }

                    // Both fields are set even on reused claims, which ties every claim row to
                    // this resource's guid.
                    userClaim.ApiResourceGuid = entity.Guid;
                    userClaim.Type = claim;

                    ctx.ApiClaimRepository.Attach(userClaim);
                    fetchedClaims.Add(userClaim, isAdd);
                    seenClaims.Add(claim);
                }

                // Find all claims which are not included in this view model anymore, and remove them.
                foreach (var code in entity.UserClaims
                    .Where(x => !seenClaims.Contains(x.Type))
                    .ToList())
                {
                    // ToList snapshots the claims whose Type no longer appears in the edited list;
                    // each one is attached to the claim repository and then removed.
                    ctx.ApiClaimRepository.Attach(code);
                    ctx.ApiClaimRepository.Remove(code);
                }


                // Only new records are checked for a name clash. On a clash the method returns
                // false and SaveChanges is never reached, and finally still disposes the context.
                if (IsAdd)
                {
                    if (DuplicateExists(ctx.ApiResourceRepository))
                    {
                        this.ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Resource '{Name}' already exists."
                        });
                        return false;
                    }

                    ctx.ApiResourceRepository.Add(Entity);
                }
                else
                {
                    ctx.ApiResourceRepository.Update(Entity);
                }

                // Claim rows are added or updated only after the resource itself has been added or
                // updated.
                foreach (var claim in fetchedClaims)
                {
                    if (claim.Value)
                        ctx.ApiClaimRepository.Add(claim.Key);
                    else
                        ctx.ApiClaimRepository.Update(claim.Key);
                }

                // A single SaveChanges call covers the resource together with the claim additions,
                // updates and removals staged above.
                ctx.SaveChanges();
                ResetTracking(this);

                // Copies the entity's guid back so that the view model of a newly added record now
                // refers to the saved entity.
                this.Guid = Entity.Guid;

                this.ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = $"API Resource saved successfully."
                });
                return true;
            }
            finally
            {
                ctx.Dispose();

                IsSaving = false;
                PushUpdates();
            }
        }

        /// <summary>
        /// Matches on Name alone against all stored resources. SaveRecord calls this only when
        /// IsAdd, so renaming an existing record is not checked.
        /// </summary>
        public bool DuplicateExists(IRepository<CarbonApiResource> repository)
        {
            return repository.FirstOrDefault(x => x.Name.Equals(this.Name)) != null;
        }
    }
}
