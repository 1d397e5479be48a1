/*
 * Adds name, enabled flag, description and notes to the directory base view model. SetupVM copies
 * them from the entity after the base has resolved source and tenant. UpdateEntity writes them
 * back after the base has written source and tenant. With no entity, both methods leave these
 * fields alone.
 */
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Web.ViewModel.Attributes.Edit;
using ElviLor.Web.ViewModel.Enums;
using DateTimeExtensions = ElviLor.Identity.Extensions.DateTimeExtensions;

namespace ElviLor.Web.ViewModel.Base.Directory
{
    public abstract class BaseNamedDirectoryVM<TViewModel, TEntity> :
        BaseDirectoryVM<TViewModel, TEntity>
        where TViewModel : BaseVM
        where TEntity : INamedDirectoryEntity
    {
        /// <summary>
        /// Passes default(TEntity), which is null for a reference-type entity. SetupVM and
        /// UpdateEntity then skip the named fields.
        /// </summary>
        public BaseNamedDirectoryVM() : this(default(TEntity))
        {
        }

        public BaseNamedDirectoryVM(string id) : this(id, default(TEntity))
        {
        }

        public BaseNamedDirectoryVM(string? id, TEntity entity) : base(id, entity)
        {
        }

        public BaseNamedDirectoryVM(TEntity entity) : this(null, entity)
        {
        }

        [EditField(
            order: 1, 
            label: "Name", 
            type: FieldType.TextInput)]
        public string? Name
        {
            get => Get<string?>();
            set => Set(value);
        }

        [EditField(
            order: 1, 
            label: "Enabled", 
            type: FieldType.Checkbox)]
        public bool EnabledFlag
        {
            get => Get<bool>();
            set => Set(value);
        }

        [EditField(
            order: 2, 
            label: "Description", 
            type: FieldType.TextArea)]
        public string? Description
        {
            get => Get<string?>();
            set => Set(value);
        }

        [EditField(
            order: 3, 
            label: "Notes", 
            type: FieldType.TextArea)]
        public string? Notes
        {
            get => Get<string?>();
            set => Set(value);
        }

        public DateTime EffectiveFromDate
        {
            get => Get<DateTime>().ToUserDateTime();
            set => Set(value);
        }

        public DateTime? EffectiveToDate
        {
            get => Get<DateTime?>().ToUserDateTime();
            set => Set(value);
        }

        public override void SetupVM()
        {
            // The base runs first, so source and tenant are already set before the named fields
            // are loaded.
            base.SetupVM();
            if (Entity != null)
            {
                Name = Entity.Name;
                EnabledFlag = Entity.EnabledFlag;
                Description = Entity.Description;
                Notes = Entity.Notes;
            }
        }

        public override void UpdateEntity()
        {
            // Source and tenant go onto the entity first. The named fields follow, copied as they
            // stand, including null.
            base.UpdateEntity();
            if (Entity != null)
            {
                Entity.Name = Name;
                Entity.EnabledFlag = EnabledFlag;
                Entity.Description = Description;
                Entity.Notes = Notes;
            }
        }
    }
}
