using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Components.SecurityGroup;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base.Directory;
using System;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Security
{
    /// <summary>
    /// The Security Group view model for edit.
    /// </summary>
    public class SecurityGroupEditVM : BaseDirectoryComponentVM<
        SecurityGroupEditVM,
        ISecurityGroup,
        ISecurityGroupComponent>
    {
        /// <summary>
        /// Initializes a new instance of the SecurityGroupEditVM class.
        /// </summary>
        public SecurityGroupEditVM() { }

        /// <summary>
        /// Initializes a new instance of the SecurityGroupEditVM class from the given security group.
        /// </summary>
        /// <param name="securityGroup">The securityGroup.</param>
        internal SecurityGroupEditVM(ISecurityGroup securityGroup) : base(securityGroup)
        {
            IsLoaded = true;
        }

        /// <summary>
        /// Updates the security group record on the database.
        /// </summary>
        public void UpdateRecord()
        {
            // Pushed before the repository work so the busy state is visible while saving.
            IsSaving = true;
            PushUpdates();
            try
            {
                var securityGroupRepository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SecurityGroupRepository;

                // Checked for a new group before any write, so a rejected name leaves the
                // repository untouched and listeners get Success false.
                if (IsAdd && DuplicateExists(securityGroupRepository))
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = false, Message = $"Security Group '{Name}' already exists." });
                    return;
                }

                var entity = securityGroupRepository.Find(Guid);
                var settingValues = this.ConvertParameters();

                bool isNew = false;

                // No record under this Guid means the group is new, so a fresh entity is created
                // and added.
                if (entity == null)
                {
                    entity = securityGroupRepository.Create();
                    isNew = true;
                }
                Entity = entity;
                UpdateEntity();

                if (isNew)
                    securityGroupRepository.Add(entity);
                else
                {
                    securityGroupRepository.Update(entity);
                    securityGroupRepository.Save();
                }

                securityGroupRepository.SaveParameters(entity, ParameterDefinitions, settingValues);
                // Copying the stored Guid back means a newly created group is found by the next
                // save and updated, not created again.
                Guid = entity.Guid;

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs() { Success = true, Message = $"Security Group saved successfully." });
            }
            finally
            {
                // Runs on the duplicate early return and on exceptions too, so the busy state is
                // always cleared and pushed.
                IsSaving = false;
                PushUpdates();
            }
        }

        /// <summary>
        /// Saves the group through <see cref="UpdateRecord"/>.
        /// </summary>
        public override bool SaveRecord(SecurityGroupEditVM model = null)
        {
            UpdateRecord();
            return ChangeSuccess;
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>The entity as specified</returns>
        public override ISecurityGroup? GetEntity(GuidString guid) => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().SecurityGroupRepository.Find(guid);

    }

}
