/*
 * Backs the view of one task list and the task currently selected in it. SetupVM copies the list's
 * name and Guid from the loaded entity and then refreshes Items, which reads the list's tasks from
 * the user task feature each time it is read. Assigning SelectedTaskGuid, directly or through
 * NewTask, DeleteTask and DeleteTaskList, builds a new SelectedTask and subscribes to its events,
 * so that saves, completion toggles and notifications are pushed to the view. The delete setters
 * call the feature first, then clear the selection, raise their event and refresh Items through
 * UpdateTaskListItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.ViewModel;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.User.Tasks
{
    public class EngineTaskListMasterVM : EditableEntityVM<EngineTaskListMasterVM, ITaskList>
    {
        public override void SetupVM()
        {
            base.SetupVM();
            // Entity is read once into a local so that the null check and both copies use the same
            // object.
            var entity = Entity;
            if (entity != null)
            {
                Name = entity.Name;
                Guid = entity.Guid;
            }
            else
            {
                // Only Name is cleared here; Guid keeps whatever value it held before.
                Name = null;
            }

            // Runs even when there is no entity, so Items is then queried with the current Guid.
            UpdateTaskListItems();
        }

        public string SelectedTaskGuid
        {
            get => Get<string>();
            set
            {
                Set(value);
                // A null or empty guid means a new, unsaved task, which is tied to this list
                // through TaskListGuid.
                if (string.IsNullOrEmpty(value))
                {
                    SelectedTask = new EngineTaskListItemEntityVM();
                    SelectedTask.TaskListGuid = Guid;
                }
                else
                {
                    SelectedTask =
                        new EngineTaskListItemEntityVM(
                            BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                                .GetFeature<IUserTaskFeature>()
                                .GetTaskByGuid(GuidString.Parse(SelectedTaskGuid)));
                }

                //Setup listeners
                SelectedTask.PropertyChanged += (sender, e) =>
                {
                    // A Guid change counts as a finished save only when the new Guid is non-empty
                    // and IsSaving is set; the list is then reloaded so that the saved task
                    // appears, and NewTask is cleared.
                    if (e.PropertyName == nameof(SelectedTask.Guid))
                    {
                        if (!SelectedTask.Guid.IsEmpty && SelectedTask.IsSaving)
                        {
                            UpdateTaskListItems();
                            SelectedTask.NewTask = false;
                            Changed(() => SelectedTask);
                            PushUpdates();
                        }
                    }else if (e.PropertyName == nameof(SelectedTask.CompleteTask))
                    {
                        // CompleteTask and OpenTask act as one-way triggers: only a true value
                        // changes CompletedFlag, to true or to false respectively.
                        if (SelectedTask.CompleteTask)
                        {
                            SelectedTask.CompletedFlag = true;
                            Changed(() => SelectedTask);
                            PushUpdates();
                        }
                    }else if (e.PropertyName == nameof(SelectedTask.OpenTask))
                    {
                        if (SelectedTask.OpenTask)
                        {
                            SelectedTask.CompletedFlag = false;
                            Changed(() => SelectedTask);
                            PushUpdates();
                        }
                    }else if (e.PropertyName == nameof(SelectedTask.IsSaving))
                    {
                        SelectedTask.IsSaving = SelectedTask.IsSaving;
                        // Any IsSaving change on the task is re-announced on SelectedTask so the
                        // view sees it.
                        Changed(() => SelectedTask);
                        PushUpdates();
                    }
                };
                SelectedTask.ViewModelItemChanged += (sender, args) =>
                {
                    // A fresh NotificationGuid gives each notification its own identity, even when
                    // the same message repeats.
                    SelectedTask.NotificationGuid = GuidString.NewGuid();
                    SelectedTask.NotificationMessage = args.Message;
                    SelectedTask.ChangeSuccess = args.Success;
                    Changed(() => SelectedTask);
                    PushUpdates();
                };
                
                // The replacement task is announced only after its listeners are attached.
                Changed(() => SelectedTask);
                PushUpdates();
            }
        }

        public bool NewTask
        {
            get => Get<bool>();
            set
            {
                Set(value);
                // Clearing SelectedTaskGuid is how a blank new task gets built; the stored NewTask
                // value is not read in this class.
                SelectedTaskGuid = null;
            }
        }

        public string DeleteTask
        {
            get => Get<string>();
            set
            {
                Set(value);
                // The task is deleted before the selection is reset, and OnDeleteTask fires before
                // Items is reloaded.
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserTaskFeature>()
                    .DeleteTask(GuidString.Parse(value));
                SelectedTaskGuid = null;
                OnDeleteTask?.Invoke();
                UpdateTaskListItems();
            }
        }

        public string DeleteTaskList
        {
            get => Get<string>();
            set
            {
                // Here the delete runs before Set, so if DeleteTaskList throws, the value is never
                // stored.
                BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IUserTaskListFeature>()
                    .DeleteTaskList(GuidString.Parse(value));
                Set(value);
                SelectedTaskGuid = null;
                UpdateTaskListItems();
                OnDeleteTaskList?.Invoke();

                // Set only after the selection, the list and the OnDeleteTaskList listeners have
                // been handled.
                CancelEntity = true;
            }
        }

        public EngineTaskListItemEntityVM SelectedTask
        {
            get => Get<EngineTaskListItemEntityVM>();
            set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public IEnumerable<Observable> Items
        {
            // Nothing is cached: each read queries by Guid and wraps every task in a new item view
            // model, which is why UpdateTaskListItems only needs to raise a change.
            get => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IUserTaskFeature>()
                .GetByTaskListGuid(Guid)
                .Select(item =>  new EngineTaskListItemEntityVM(item))
                .ToList();
        }
        
        public override ITaskList GetEntity(GuidString guid)
        {
            // An empty guid returns null without a lookup.
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter,DefaultManagerAdapter>.GetManager()
                .GetFeature<IUserTaskListFeature>()
                .GetTaskListByGuid(guid);
        }

        /// <summary>
        /// Both events start with a no-op handler, so an invocation has a target even when nothing
        /// else has subscribed.
        /// </summary>
        public event Action OnDeleteTask = () => { };
        
        public event Action OnDeleteTaskList = () => { };

        public void UpdateTaskListItems()
        {
            Changed(() => Items);
            PushUpdates();
        }
    }
}
