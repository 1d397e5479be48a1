/*
 * Edits one task within a task list. Setting Guid looks the task up through IUserTaskFeature and
 * loads its fields, or resets them to new-task defaults when none is found. UpdateTask,
 * CompleteTask and OpenTask are trigger properties: setting any of them saves the task straight
 * away. SaveRecord finds or creates the stored item in a fresh context, copies the fields across,
 * converts dates back with FromUserDateTime, then saves and sets Guid. That last step reloads the
 * view from storage. NewTask stays true until the first save or until the model is built from an
 * existing item.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Identity.Extensions;
using ElviLor.Identity.User.Features;
using ElviLor.Web.Events;
using ElviLor.Managers.User;
using ElviLor.Abstractions.Utils;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.User.Tasks;

public class EngineTaskListItemEntityVM : EditableVM<EngineTaskListItemEntityVM>
{
    #region Constructors

    /// <summary>
    /// A model built without an item represents a new task.
    /// </summary>
    public EngineTaskListItemEntityVM()
    {
        IsLoaded = true;
        NewTask = true;
    }

    /// <summary>
    /// Setting Guid runs the lookup and SetupVM. The view's fields therefore come from the stored
    /// task fetched by GUID, not from the passed item's own properties.
    /// </summary>
    public EngineTaskListItemEntityVM(ITaskListItem item) :
        this()
    {
        Guid = item.Guid;
        IsLoaded = true;

        NewTask = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The setter ignores the value and never stores it, so the getter keeps returning its default.
    /// Every assignment just triggers a save.
    /// </summary>
    public bool UpdateTask { get => Get<bool>(); set { IsSaving = true; SaveRecord(); IsSaving = false; } }

    /// <summary>
    /// Marks the task complete with the current UTC time, saves, and only then stores the assigned
    /// value.
    /// </summary>
    public bool CompleteTask
    {
        get => Get<bool>();
        set
        {
            IsSaving = true; 
            CompletedFlag = true;
            CompletedDate = SystemClock.UtcNow;
            
            SaveRecord();
            IsSaving = false;
            
            Set(value);
        }
    }

    /// <summary>
    /// Reopens the task: clears the flag and the completion date, then saves with them removed.
    /// </summary>
    public bool OpenTask
    {
        get => Get<bool>();
        set
        {
            IsSaving = true; 
            CompletedFlag = false;
            CompletedDate = null;
            
            SaveRecord();
            IsSaving = false;

            Set(value);
        }
    }

    public bool NewTask { get => Get<bool>(); set => Set(value); }

    public string Name { get => Get<string>(); set => Set(value); }
    public string Description { get => Get<string>(); set => Set(value); }
    /// <summary>
    /// Each read passes the stored value through ToUserDateTime.
    /// </summary>
    public DateTime? DueDate { get => Get<DateTime?>().ToUserDateTime(); set => Set(value); }
    
    /// <summary>
    /// Formats the date as two-digit day, month and year. The "/" is replaced by the current
    /// culture's date separator. There is no text when there is no due date.
    /// </summary>
    public string DueDateString
    {
        get
        {
            DateTime? d = DueDate;
            if (d == null) return null;
            return d.Value.ToString("dd/MM/yy");
        }
    }

    public bool CompletedFlag { get => Get<bool>(); set => Set(value); }
    public DateTime? CompletedDate { get => Get<DateTime?>().ToUserDateTime(); set => Set(value); }
    
    public string CompletedDateString
    {
        get
        {
            DateTime? d = CompletedDate;
            if (d == null) return null;
            // CompletedDate is already in the user's time, as its getter gives it.
            return d.Value.ToString("dd/MM/yy");
        }
    }
    
    /// <summary>
    /// The stored value is set before the lookup, so SetupVM's reset branch still leaves the new
    /// Guid in place when no task matches.
    /// </summary>
    public GuidString Guid { get => Get<GuidString>(); set { Set(value); SetupVM(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IUserTaskFeature>().GetTaskByGuid(value)); } }
    public GuidString ReportedByUserAccountGuid { get => Get<GuidString>(); set => Set(value); }
    public GuidString TaskListGuid { get => Get<GuidString>(); set => Set(value); }
    /// <summary>
    /// Held as text. SaveRecord parses it back, and an empty value means the signed-in user.
    /// </summary>
    public string AssignedToUserAccountGuid { get => Get<string>(); set => Set(value); }

    public string AssignedToUserName { get => Get<string>(); set => Set(value); }
    /// <summary>
    /// Rebuilt from every user on each read. The current user is labelled "Me" and sorted first,
    /// because true sorts ahead of false when descending. The others follow by name. For example,
    /// with users Bea and Al, where Bea is the current user, the list is Me, then Al.
    /// </summary>
    public List<KeyValuePair<GuidString, string>> Users
    {
        get
        {
            GuidString currentUserGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity.UserAccountGuid;
            return BaseManager<IUserManagerAdapter, UserManagerAdapter>
                .GetManager()
                .GetFeature<IIdentityCarbonFeature>()
                .GetAllUsers()
                .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Guid == currentUserGuid ? "Me" : x.UserName))
                .OrderByDescending(x => x.Key == currentUserGuid)
                .ThenBy(x => x.Value)
                .ToList();
        }
    }

    #endregion

    #region Public Methods

    public override bool SaveRecord()
    {
        IsSaving = true;
        PushUpdates();
        try
        {
            using (IDirectoryDbContext context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                ITaskListItem taskListItem = context.TaskListItemRepository.Find(Guid);

                bool isAdd = false;
                // The reporter and the task list are set only when the item is first created.
                // Saving an existing task never changes them.
                if (taskListItem == null)
                {
                    taskListItem = context.TaskListItemRepository.Create();
                    isAdd = true;
                    taskListItem.ReportedByUserAccountGuid = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity.UserAccountGuid;
                    taskListItem.TaskListGuid = TaskListGuid;
                }

                taskListItem.Name = Name;
                taskListItem.Description = Description;

                taskListItem.AssignedToUserAccountGuid = string.IsNullOrEmpty(AssignedToUserAccountGuid) ? BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity.UserAccountGuid : GuidString.Parse(AssignedToUserAccountGuid);
                
                // The dates are shown in the user's time and stored in UTC.
                taskListItem.DueDate = DueDate.FromUserDateTime();

                // The completion date is written only when the flag is set, so an open task never
                // keeps a stale date.
                if (CompletedFlag)
                {
                    taskListItem.CompletedFlag = true;
                    taskListItem.CompletedDate = CompletedDate.FromUserDateTime();
                }
                else
                {
                    taskListItem.CompletedFlag = false;
                    taskListItem.CompletedDate = null;
                }
                
                if(isAdd)
                {
                    context.TaskListItemRepository.Add(taskListItem);
                }
                else
                {
                    context.TaskListItemRepository.Update(taskListItem);
                }
                context.TaskListItemRepository.Save();
                
                // Assigning Guid reloads the fields from storage, so the view shows what was
                // saved, including the GUID of a newly created item.
                Guid = taskListItem.Guid;

                ViewModelItemChanged.Invoke(this, new VMItemChangedEventArgs()
                {
                    Success = true,
                    Message = "Task saved successfully."
                });
            }
        }
        finally
        {
            // NewTask is cleared in finally, so it is false even when the save throws.
            IsSaving = false;
            NewTask = false;
            PushUpdates();
        }
        return true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Reload refreshes the entity from storage, so values changed elsewhere are shown instead of a
    /// cached copy.
    /// </summary>
    private void SetupVM(ITaskListItem taskListItem)
    {
        if (taskListItem != null)
        {
            using (IDirectoryDbContext context = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
            {
                context.TaskListItemRepository.Reload(taskListItem);

                Name = taskListItem.Name;
                Description = taskListItem.Description;

                // A missing due or completion date clears the view's.
                DueDate = taskListItem.DueDate;

                CompletedFlag = taskListItem.CompletedFlag;
                CompletedDate = taskListItem.CompletedDate;

                // Kept in string form for the view; SaveRecord parses it back.
                AssignedToUserAccountGuid = taskListItem.AssignedToUserAccountGuid.ToString();

                // A task with no reporter shows the default GuidString.
                ReportedByUserAccountGuid = taskListItem.ReportedByUserAccountGuid.GetValueOrDefault();
            }
        }
        else
        {
            // With no stored task the name, description, dates and completion flag are reset; the
            // other fields keep their values.
            Name = "New Task";            
            Description = null;
            DueDate = null;
            CompletedDate = null;
            CompletedFlag = false;
        }

        // Updates are pushed after either branch, so the view refreshes for both a found and a
        // missing task.
        PushUpdates();
    }
    
    #endregion
}
