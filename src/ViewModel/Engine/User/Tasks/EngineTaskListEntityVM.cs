/*
 * Edits a single task list record for the signed-in user. It creates, loads, updates, saves and
 * removes the record through the task list repository of the directory feature's context. SetupVM
 * fills Name and the owner from the entity, or from the current user when there is no entity.
 * SaveRecord first calls UpdateEntity to copy the view back onto the entity, then adds or updates
 * it, saves it and its parameters, and raises ViewModelItemChanged. Each write sets IsSaving and
 * pushes updates before and after, so the view can show progress.
 */
using ElviLor.Components.TaskList;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Identity.Feature;
using ElviLor.Identity.User.Features;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.Events;
using ElviLor.Managers.User;
using ElviLor.Web.Models;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.User.Tasks;

public class EngineTaskListEntityVM : BaseDirectoryComponentVM<EngineTaskListEntityVM, ITaskList, ITaskListComponent>
{
    #region Constructors

    public EngineTaskListEntityVM()
    { }

    public EngineTaskListEntityVM(ITaskList entity) : base(entity)
    { }

    /// <summary>
    /// The view is marked loaded only after the base has initialised, so bindings never see a
    /// loaded flag on a half-set model.
    /// </summary>
    public override void InitVM()
    {
        base.InitVM();

        IsLoaded = true;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Owner of the list. SetupVM fills it with the signed-in user's account when the entity has
    /// none.
    /// </summary>
    public GuidString? UserAccountGuid { get => Get<GuidString?>(); set => Set(value); }

    #endregion

    #region Public Methods

    /// <summary>
    /// Builds an unsaved entity with a default name. If ComponentListVM offers items, say keys A
    /// then B, ComponentGuid becomes A. With a null or empty list, ComponentGuid is left as the
    /// repository created it.
    /// </summary>
    public override ITaskList CreateEntity()
    {
        ITaskList entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                .GetManager()
                .GetFeature<IDirectoryCarbonFeature>()
                .GetContext()
                .TaskListRepository.Create();

        entity.Name = "New Task List";
        IEnumerable<ListItemModel<GuidString, string>> components = ComponentListVM.GetItems();
        // Checking for items first means FirstOrDefault always returns a real item, not a default
        // one whose Key would be read.
        if (components != null && components.Any())
        {            
            entity.ComponentGuid = components.FirstOrDefault().Key;
        }
                                
        return entity;
    }

    public override void SetupVM()
    {
        base.SetupVM();

        ITaskList entity = Entity;
        if (entity != null)
        {
            Name = entity.Name;
            UserAccountGuid = entity.UserAccountGuid;
            // A stored list with no owner is shown as belonging to the signed-in user, and a later
            // save writes that owner.
            if(UserAccountGuid.IsNullOrEmpty())
            {
                UserAccountGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount.Guid;
            }
        }
        else
        {
            Name = null;
            UserAccountGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().UserAccount.Guid;
        }

        // A fixed component GUID is assigned whenever no component is set, including after
        // CreateEntity found no components.
        if (ComponentGuid.IsEmpty)
        {
            ComponentGuid = GuidString.Parse("b3b210dd-b1c8-436d-8679-bc29cd0dd49d");
        }
    }

    public override void UpdateEntity()
    {
        base.UpdateEntity();

        ITaskList entity = Entity;
        if (entity != null)
        {
            entity.Name = Name;
            entity.UserAccountGuid = UserAccountGuid;
        }
    }

    /// <summary>
    /// An empty GUID returns null without a repository lookup.
    /// </summary>
    public override ITaskList GetEntity(GuidString guid)
    {
        if (guid == GuidString.Empty)
        {
            return null;
        }

        return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
            .GetManager()
            .GetFeature<IDirectoryCarbonFeature>()
            .GetContext()
            .TaskListRepository.Find(guid);
    }

    /// <summary>
    /// Removes the current Entity and saves at once. IsSaving is reset in finally even when Remove
    /// or Save throws. If no exception is thrown, the result is true.
    /// </summary>
    public override bool RemoveRecord(EngineTaskListEntityVM model = null)
    {
        IsSaving = true;
        PushUpdates();
        try
        {
            ITaskListRepository repo =
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                    .GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .TaskListRepository;

            repo.Remove(Entity);
            repo.Save();

            ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
            {
                Success = true,
                Message = "Task List deleted successfully."
            });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }
        return true;
    }

    public override void ExecuteVMCommand(ViewModelCommandEventArgs args)
    {
        base.ExecuteVMCommand(args);

        // The command name is compared without regard to case, and only after the base has handled
        // the command.
        if ("AddTaskList".Equals(args.Command as string, StringComparison.InvariantCultureIgnoreCase))
        {
            AddEntity = null;
        }
    }

    public override bool SaveRecord(EngineTaskListEntityVM model = null)
    {
        IsSaving = true;
        PushUpdates();
        try
        {
            ITaskListRepository repo =
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>
                    .GetManager()
                    .GetFeature<IDirectoryCarbonFeature>()
                    .GetContext()
                    .TaskListRepository;

            // The view's values are copied onto the entity first, so the save sees the edited name
            // and owner.
            UpdateEntity();

            // New lists are checked for duplicate names with an exact, case-sensitive == match. On
            // a duplicate it returns false before any Add, and finally still resets IsSaving.
            if (IsAdd)
            {
                // Only the signed-in user's own lists count as duplicates.
                if (BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IUserTaskListFeature>().GetTaskLists().Any(x => x.Name == Name))
                {
                    ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                    {
                        Success = false,
                        Message = $"Task List '{Name}' already exists."
                    });
                    return false;
                }
                repo.Add(Entity);
            }
            else
            {
                repo.Update(Entity);
            }

            repo.Save();

            // Parameters are written only after the entity's own Save has completed.
            repo.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());
            
            // The saved entity's GUID is kept in _guid, so later actions on this model refer to
            // the stored record.
            _guid = Entity.Guid;

            ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
            {
                Success = true,
                Message = "Task List saved successfully."
            });
        }
        finally
        {
            IsSaving = false;
            PushUpdates();
        }
        return true;
    }
    
    #endregion
}
