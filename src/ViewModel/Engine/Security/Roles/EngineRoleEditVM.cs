/*
 * Backs the form that edits one role: the role name plus a child claim view model whose changes
 * are passed up to this one. InitVM and SetupVM each create that child and subscribe to its
 * OnChange. Each change marks RoleClaimVM as changed and pushes updates. For an existing role,
 * SetupVM points the child at the role's guid. SaveRecord writes the name back and checks for a
 * duplicate only when adding, then commits and disposes the context. RemoveRecord deletes the role
 * through its repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Services;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Web.Events;

namespace ElviLor.Web.ViewModel.Engine.Security.Roles
{

    public class EngineRoleEditVM : EditableEntityVM<EngineRoleEditVM, IRole>
    {

        public EngineRoleEditVM() : base()
        {

        }

        public EngineRoleEditVM(string id) : base(id)
        {

        }

        public EngineRoleEditVM(IRole entity) : base(entity)
        {

        }

        public string RoleName { get { return Get<string>(); } set { Set(value); } }

        public EngineRoleClaimVM RoleClaimVM { get { return Get<EngineRoleClaimVM>(); } set { Set(value); } }

        /// <summary>
        /// The claim child is created here so it exists before any setup runs; SetupVM replaces it
        /// with a new instance.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();
            RoleClaimVM = new EngineRoleClaimVM(this);
            // A change inside the child is reported as a change of the RoleClaimVM property and
            // pushed at once, so the view refreshes with it.
            RoleClaimVM.OnChange += () => { 
                Changed(() => RoleClaimVM);
                PushUpdates();
            };
            IsLoaded = true;
        }

        public override IRole CreateEntity()
        {
            return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().RoleRepository.Create();
        }

        public override void SetupVM()
        {
            base.SetupVM();
            IRole entity = Entity;
            if (entity != null)
            {
                RoleName = entity.Name;
                // Each setup builds a fresh child, so a guid selected for an earlier role does not
                // carry over.
                RoleClaimVM = new EngineRoleClaimVM(this);
                RoleClaimVM.OnChange += () => { 
                    Changed(() => RoleClaimVM);
                    PushUpdates();
                };
                // The child is tied to this role through its guid; for a new role it is left
                // unset.
                RoleClaimVM.SelectedGuid = entity.Guid;
            }
            else
            {
                RoleClaimVM = new EngineRoleClaimVM(this);
                RoleClaimVM.OnChange += () => {
                    Changed(() => RoleClaimVM);
                    PushUpdates();
                };
            }
            // Resetting after the copy makes the loaded name the baseline rather than a pending
            // edit.
            ResetTracking(this);
        }

        /// <summary>
        /// An empty guid returns null without a query; only the role itself is loaded, not its
        /// claims.
        /// </summary>
        public override IRole GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty)
                return default(IRole);
            return GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().RoleRepository.FirstOrDefault(o => o.Guid == guid);
        }

        /// <summary>
        /// IsSaving is cleared in finally even if Remove or Save throws, and the exception reaches
        /// the caller.
        /// </summary>
        public override bool RemoveRecord(EngineRoleEditVM model = default(EngineRoleEditVM))
        {
            IsSaving = true;
            PushUpdates();
            try
            {
                var repository = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext().RoleRepository;
                repository.Remove(Entity);
                repository.Save();
                ViewModelItemChanged(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Role removed successfully."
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
        /// Returns false only for a duplicate name when adding; the finally block disposes the
        /// context and clears IsSaving on every path.
        /// </summary>
        public override bool SaveRecord(EngineRoleEditVM model = default(EngineRoleEditVM))
        {
            IsSaving = true;
            PushUpdates();
            var dbContext = GetManager().GetFeature<IIdentityCarbonFeature>().GetContext();
            try
            {
                // The name is written to the entity before the duplicate check, and the check
                // compares RoleName.
                Entity.Name = RoleName;
                if (IsAdd)
                {
                    if (DuplicateExists(dbContext.RoleRepository))
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs()
                        {
                            Success = false,
                            Message = $"Role '{RoleName}' already exists."
                        });
                        return false;
                    }
                    dbContext.RoleRepository.Add(Entity);
                }
                else
                {
                    dbContext.RoleRepository.Update(Entity);
                }
                dbContext.SaveChanges();
                ResetTracking(this);
                // The saved guid is copied back so that a newly added role is addressed by its
                // stored key.
                Guid = Entity.Guid;
                ViewModelItemChanged(this, new VMItemChangedEventArgs() { 
                    Success = true, 
                    Message = "Role saved successfully." 
                });
            }
            finally
            {
                dbContext.Dispose();
                IsSaving = false;
                PushUpdates();   
            }
            return true;
        }

        /// <summary>
        /// True when any stored role's Name equals the current RoleName.
        /// </summary>
        public bool DuplicateExists(IRepository<IRole> repository)
        {
            return repository.FirstOrDefault(x => x.Name.Equals(RoleName)) != null;
        }
    }
}
