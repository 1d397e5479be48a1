/*
 * Edits a stored query and runs its text against a chosen database connection, reporting the
 * outcome in the editor. Assigning ExecuteQuery starts _ExecuteTask on a background task. That
 * task checks the input and looks up the connection, then runs _ExecuteQueryTask on another task
 * and waits on it with a token that StopQuery's setter cancels. _ExecuteQueryTask activates the
 * connection component through GetComponent and collects rows and columns. Results and status text
 * reach the client through QueryResult and EditorVM.StatusText, each published with Changed and
 * PushUpdates. EditorVM is created in InitVM, and the run and status methods use it without a null
 * check; SetupVM loads the entity's text into the editor, and UpdateEntity copies it back before
 * SaveRecord stores it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Components;
using ElviLor.Components.DatabaseConnection;
using ElviLor.Components.Document.Toolbar;
using ElviLor.Components.Query;
using ElviLor.Data;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;
using ElviLor.Extensions;
using ElviLor.Features.Components;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Models;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.Extensions;
using ElviLor.Web.Models;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Components;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Engine.Directory.DatabaseConnection;
using ElviLor.Web.ViewModel.Engine.Query;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Query
{
    public class EngineQueryEditVM : BaseDirectoryComponentVM<EngineQueryEditVM, IQuery, IQueryComponent>
    {
        #region Constructors

        public EngineQueryEditVM()
        {
        }

        public EngineQueryEditVM(string id) : base(id)
        {
        }

        public EngineQueryEditVM(IQuery entity) : base(entity)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// True from the start of _ExecuteTask until its finally block; InitVM starts it at false.
        /// </summary>
        [Required]
        public bool IsExecuting
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// GUID of the connection the query runs against. InitVM preselects the first listed
        /// connection, and _ExecuteTask rejects an empty value before any lookup.
        /// </summary>
        [Required]
        public GuidString SelectedDatabaseConnection
        {
            get => Get<GuidString>();
            set
            {
                CarbonLogger.Debug($"SelectedDatabaseConnection: {value}").Log();
                Set(value);
            }
        }

        /// <summary>
        /// The toolbar's refresh button first sets this to false inside $preventBinding and then to
        /// true. The setter does not reload the list itself; it marks DatabaseConnectionListVM
        /// changed and pushes updates so the client receives the list again.
        /// </summary>
        [Required]
        public bool RefreshDatabaseConnections
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Changed(() => DatabaseConnectionListVM);
                PushUpdates();
            }
        }

        [Required]
        public EngineDatabaseConnectionGridVM DatabaseConnectionListVM
        {
            get => Get<EngineDatabaseConnectionGridVM>();
            set => Set(value);
        }

        [Required]
        public EngineEditorVM EditorVM
        {
            get => Get<EngineEditorVM>();
            set => Set(value);
        }

        [Required]
        public EngineQueryResult QueryResult
        {
            get => Get<EngineQueryResult>();
            set => Set(value);
        }

        /// <summary>
        /// A new source is created on each ExecuteQuery assignment, and _ExecuteTask's finally
        /// block sets it back to null. Because StopQuery uses ?., a stop with no run in progress
        /// does nothing.
        /// </summary>
        private CancellationTokenSource _queryCancellationTokenSource;

        public bool StopQuery
        {
            get => Get<bool>();
            set
            {
                Set(value);

                // The run stops waiting for the query and reports it cancelled; a query already
                // inside ExecuteQuery still runs to its end, and its result is dropped.
                _queryCancellationTokenSource?.Cancel();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set by _ExecuteTask's lookup and used there only to check that the record exists;
        /// GetComponent reads the record again by GUID.
        /// </summary>
        private IDatabaseConnection _databaseConnection;

        #region Editor Status

        /// <summary>
        /// The three helpers below wrap the text in a paragraph with a colour class, an icon and a
        /// label, then pass it to UpdateEditorStatus.
        /// </summary>
        private void UpdateEditorSuccess(string text) => UpdateEditorStatus($"<p class='font-green-jungle'>" +
                                                                            $"<strong><i class='fa fa-check-circle'></i> Success:</strong> {text}" +
                                                                            $"</p>");


        private void UpdateEditorWarning(string text) => UpdateEditorStatus($"<p class='font-yellow-lemon'>" +
                                                                            $"<strong><i class='fa fa-warning'></i> Warning:</strong> {text}" +
                                                                            $"</p>");


        private void UpdateEditorError(string text) => UpdateEditorStatus($"<p class='font-red-mint'>" +
                                                                          $"<strong><i class='fa fa-exclamation-circle'></i> Error:</strong> {text}" +
                                                                          $"</p>");

        /// <summary>
        /// Variables are expanded over the whole HTML string. The update is pushed at once, so
        /// messages such as "Executing ..." appear while the run is still on its worker thread.
        /// </summary>
        private void UpdateEditorStatus(string text)
        {
            EditorVM.StatusText = text.ExpandVariables();
            Changed(() => EditorVM);
            PushUpdates();
        }

        #endregion

        /// <summary>
        /// Opens a directory context, finds the connection record by GUID and throws if it is
        /// missing. It then activates the matching component and copies the record's connection
        /// string onto it. The result is null when Entity is null or the activated component is not
        /// an IDatabaseConnectionComponent; the caller reports that as "Unable to invoke". Errors
        /// are logged and rethrown as their innermost exception.
        /// </summary>
        public IDatabaseConnectionComponent GetComponent(GuidString databaseConnectionGuid)
        {
            IDatabaseConnectionComponent result = null;

            try
            {
                using (var dbContext = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    var databaseConnection = dbContext.DatabaseConnectionRepository.Find(databaseConnectionGuid);

                    if (databaseConnection is null)
                    {
                        throw new CarbonException($"Unable to find Database Connection, '{databaseConnectionGuid}'");
                    }

                    try
                    {
                        if (Entity is not null)
                        {
                            result = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IComponentsCarbonFeature>()
                                                      .ActivateDirectoryComponent(databaseConnection)
                                                            as IDatabaseConnectionComponent;

                            if (result is not null)
                            {
                                result.ConnectionString = databaseConnection.ConnectionString;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        CarbonLogger.CreateFromException(e, 400).Log();

                        // Rethrowing the base exception gives the outer handler, and then the
                        // caller, the underlying message rather than that of a wrapper.
                        throw e.GetBaseException();
                    }
                }
            }
            catch (Exception e)
            {
                CarbonLogger.CreateFromException(e, 407).Log();

                throw e.GetBaseException();
            }

            return result;
        }

        /// <summary>
        /// Runs on the worker task started by _ExecuteTask. Every exception is caught and turned
        /// into IsError and ErrorMessage on the returned result, so task.Result yields a result
        /// rather than a fault. The finally block always stamps EndDate and IsExecuted, whatever
        /// the outcome.
        /// </summary>
        private EngineQueryResult _ExecuteQueryTask(CancellationToken cancellationToken)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var result = new EngineQueryResult();
            result.StartDate = SystemClock.UtcNow;

            // Pushed before the connection is opened, so the client shows progress while the query
            // runs.
            UpdateEditorStatus($"Executing ...");
            result.AppendInfoLog($"Executing ...");

            try
            {
                var databaseConnectionComponent = GetComponent(SelectedDatabaseConnection);

                if (databaseConnectionComponent is not null)
                {
                    List<DatabaseSchemaModel.DatabaseColumn> columns = null;

                    // Variables in the editor text are expanded before the text is sent to the
                    // component.
                    result.Items = databaseConnectionComponent.ExecuteQuery(EditorVM.Content.ExpandVariables(),
                                                                            ref columns);

                    if (result.Items is not null)
                    {
                        // Count is the number of returned records, and an empty sequence gives 0.
                        // Columns are set only when at least one record exists.
                        result.Count = result.Items.Count();

                        result.AppendInfoLog($"Count: {result.Count}");

                        // Grid columns come from the first record's field names, and each name
                        // serves as both title and data key. For example, a first row with fields
                        // Id and Name gives two columns, Id/Id and Name/Name; an empty result
                        // leaves Columns unset.
                        if (result.Items.Any())
                        {
                            var record = result.Items.FirstOrDefault();

                            var columns2 = new List<EngineQueryResultColumn>();

                            foreach (var column in record.Names)
                            {
                                columns2.Add(new EngineQueryResultColumn
                                             {
                                                 Title = column,
                                                 Data = column
                                             });
                            }

                            result.Columns = columns2;
                        }
                    }

                    // Set whenever the component was obtained, including when it returned no
                    // items.
                    result.Message = "Success!";
                }
                else
                {
                    result.IsError = true;
                    result.Message = "Unable to invoke Database Connection Component!";
                }
            }
            catch (Exception e)
            {
                // Only the message is kept. _ExecuteTask shows it through UpdateEditorError and
                // adds it to the error log.
                result.IsError = true;
                result.ErrorMessage = e.Message;
            }
            finally
            {
                result.EndDate = SystemClock.UtcNow;
                result.IsExecuted = true;
            }

            stopwatch.Stop();
            stopwatch.TryDispose();

            return result;
        }

        /// <summary>
        /// Runs on the task started by the ExecuteQuery setter. It marks the run as executing,
        /// resets the result, and checks the query text, the selection and the record, in that
        /// order. It then runs the query on a second task and maps the outcome to a status. Any
        /// failure in the checks lands in the outer catch, where it is added to the result log,
        /// shown as an error and logged. After the finally block resets the state, QueryResult and
        /// EditorVM are published together.
        /// </summary>
        private void _ExecuteTask(CancellationTokenSource cancellationTokenSource)
        {
            IsExecuting = true;

            try
            {
                // Each run starts from a fresh result, so an error of these checks, which reach
                // the outer catch, is not added to the previous run's result and rows.
                QueryResult = new EngineQueryResult();

                // The text is checked first, so when both text and connection are missing the user
                // sees "No Query provided!".
                if (string.IsNullOrWhiteSpace(EditorVM.Content))
                {
                    throw new CarbonException("No Query provided!");
                }

                if (SelectedDatabaseConnection.IsEmpty)
                {
                    throw new CarbonException("No Database Connection selected!");
                }

                // The context is disposed right after the lookup; GetComponent opens its own
                // context on the worker.
                using (var dbContext = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    _databaseConnection = dbContext.DatabaseConnectionRepository.Find(SelectedDatabaseConnection);
                }

                if (_databaseConnection is null)
                {
                    throw new CarbonException("No Database Connection found!");
                }

                // wrap it inside a new task, so we can cancel it later.
                var task = Task.Run(() => _ExecuteQueryTask(cancellationTokenSource.Token),
                                    cancellationTokenSource.Token);

                try
                {
                    // Waiting stops with an OperationCanceledException when the run is cancelled;
                    // other failures are wrapped in an AggregateException whose base exception
                    // reaches the outer handler.
                    task.Wait(cancellationTokenSource.Token);

                    // Wait has returned without cancellation, so reading Result does not block.
                    QueryResult = task.Result;

                    // The outcomes are checked in the order cancelled, error, success. Each branch
                    // writes the same message to the editor status and to the result log.
                    if (QueryResult.IsCancelled)
                    {
                        UpdateEditorWarning("Query was cancelled!");
                        QueryResult.AppendWarningLog("Query was cancelled!");
                    }
                    else if (QueryResult.IsError)
                    {
                        UpdateEditorError(QueryResult.ErrorMessage);
                        QueryResult.AppendErrorLog(QueryResult.ErrorMessage);
                    }
                    else
                    {
                        UpdateEditorSuccess($"Completed! {QueryResult.Message}");
                        QueryResult.AppendInfoLog($"Completed! {QueryResult.Message}");
                    }
                }
                catch (OperationCanceledException)
                {
                    // QueryResult is still the empty result created at the start of this run, so a
                    // cancelled run shows no rows.
                    QueryResult.IsCancelled = true;

                    UpdateEditorWarning("Query was cancelled!");
                    QueryResult.AppendWarningLog("Query was cancelled!");
                }
                catch (Exception e)
                {
                    throw e.GetBaseException();
                }
            }
            catch (Exception e)
            {
                QueryResult.AppendErrorLog(e.Message);
                UpdateEditorError(e.Message);

                CarbonLogger.CreateFromException(e, 554).Log();
            }
            finally
            {
                // Clearing the source means a StopQuery after the run ends has no effect until the
                // next ExecuteQuery.
                _queryCancellationTokenSource = null;
                IsExecuting = false;
            }

            // These run after the finally block, so one push carries IsExecuting false together
            // with the final result and status.
            Changed(() => QueryResult);
            Changed(() => EditorVM);

            PushUpdates();
        }

        /// <summary>
        /// Each assignment that reaches the setter starts a run, whatever the value. The play
        /// button first sets the value to false inside $preventBinding and then to true, so every
        /// click reaches here.
        /// </summary>
        public bool ExecuteQuery
        {
            get => Get<bool>();
            set
            {
                Set(value);

                // create a new cancel source

                _queryCancellationTokenSource = new CancellationTokenSource();

                // The setter returns at once; the run reports back through PushUpdates from its
                // own thread.
                Task.Factory.StartNew(() => _ExecuteTask(_queryCancellationTokenSource), _queryCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Builds the empty result and an Ace editor in SQL mode, then fills its toolbar in this
        /// order: player buttons, a database label and input, a refresh button, a separator and an
        /// output button. It also hooks content changes and loads the connection list. IsLoaded is
        /// set last, after all parts exist.
        /// </summary>
        public override void InitVM()
        {
            base.InitVM();

            #region Query Result

            QueryResult = new EngineQueryResult();

            QueryResult.Message = "Ready.";

            #endregion

            EditorVM = new EngineEditorVM();

            EditorVM.StatusText = "Ready.";
            EditorVM.EditorType = DocumentEditorType.Ace;
            EditorVM.EditorOptions = new Dictionary<string, object>
                                     {
                                         { "mode", DocumentEditorMode.Sql } 
                                     };

            EditorVM.ToolbarOptions = new List<DocumentEditorToolbarItem>();

            #region Player controls

            // Play calls editor.save() before setting ExecuteQuery. Stop starts disabled and sets
            // StopQuery the same way, with false inside $preventBinding followed by true.
            EditorVM.ToolbarOptions.Add(new DocumentEditorToolbarItem
                                        {
                                            Id = "playerControls",
                                            Type = DocumentEditorToolbarItemType.ButtonGroup,
                                            Buttons = new List<DocumentEditorToolbarItemButton>
                                                      {
                                                          new DocumentEditorToolbarItemButton
                                                          {
                                                              Id = "play-btn",
                                                              Enable = true,
                                                              Group = "player",
                                                              Text = "<i class='fa fa-play'></i>",
                                                              Click = "editor.save(); " +
                                                                      "editor.viewModel().$preventBinding(function() { editor.viewModel().ExecuteQuery(false); });" +
                                                                      "editor.viewModel().ExecuteQuery(true);",
                                                          },
                                                          new DocumentEditorToolbarItemButton
                                                          {
                                                              Id = "stop-btn",
                                                              Enable = false,
                                                              Group = "player",
                                                              Text = "<i class='fa fa-stop'></i>",
                                                              Click = "editor.viewModel().$preventBinding(function() { editor.viewModel().StopQuery(false); });" +
                                                                      "editor.viewModel().StopQuery(true);",
                                                          }
                                                      }
                                        });

            #endregion

            #region Database Connections

            // The label's for attribute and the input's id both use dataBaseDropdown, which ties
            // the label to the input.
            EditorVM.ToolbarOptions.Add(new DocumentEditorToolbarItem { Template = "<label for='dataBaseDropdown'>Database:</label>" });
            EditorVM.ToolbarOptions.Add(new DocumentEditorToolbarItem { Template = "<input id='dataBaseDropdown' style='width: 250px;' />", Overflow = DocumentEditorToolbarOverflow.Show });
            EditorVM.ToolbarOptions.Add(new DocumentEditorToolbarItem
                                        {
                                            Id = "database-refresh-btn",
                                            Type = DocumentEditorToolbarItemType.Button,
                                            Text = "<i class='fa fa fa-refresh'></i> Connections",
                                            Overflow = DocumentEditorToolbarOverflow.Show,
                                            Click = "editor.viewModel().$preventBinding(function() { editor.viewModel().RefreshDatabaseConnections(false); });" +
                                                    "editor.viewModel().RefreshDatabaseConnections(true);",
                                        });

            #endregion

            EditorVM.ToolbarOptions.Add(DocumentEditorToolbarItems.ToolbarSeparator);
            EditorVM.ToolbarOptions.Add(DocumentEditorToolbarItems.OutputButton);

            Changed(() => EditorVM);

            // Each content edit in the editor publishes EditorVM at once.
            EditorVM.OnContentChange += () =>
                                        {
                                            Changed(() => EditorVM);
                                            PushUpdates();

                                        };

            EditorVM.StatusText = "Ready.";
            EditorVM.EditorType = DocumentEditorType.Ace;

            // SetDataList fills Entities; when it is empty, no connection is preselected.
            DatabaseConnectionListVM = new EngineDatabaseConnectionGridVM();
            DatabaseConnectionListVM.SetDataList();

            if (DatabaseConnectionListVM.Entities is not null && DatabaseConnectionListVM.Entities.Any())
            {
                SelectedDatabaseConnection = DatabaseConnectionListVM.Entities.FirstOrDefault().Guid;
            }

            IsExecuting = false;

            IsLoaded = true;
        }

        /// <summary>
        /// Creates a new record in the query repository with a default name. When the component
        /// list has items, the first one's key becomes ComponentGuid. The editor content is then
        /// cleared and marked for inclusion.
        /// </summary>
        public override IQuery CreateEntity()
        {
            var entity = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueryRepository.Create();

            entity.Name = "New Query";

            var componentList = ComponentListVM.GetItems();

            if (componentList is not null && componentList.Any())
            {
                entity.ComponentGuid = componentList.FirstOrDefault().Key;
            }

            if (EditorVM is not null)
            {
                EditorVM.Content = "";
                EditorVM.IncludeContent = true;
            }

            return entity;
        }

        /// <summary>
        /// After the base setup, the editor gets the entity's QueryText, or empty text when there
        /// is no entity. ResetTracking runs last, after the content is set, and SaveRecord calls it
        /// the same way after saving.
        /// </summary>
        public override void SetupVM()
        {
            base.SetupVM();

            var entity = Entity;

            if (entity is not null && EditorVM is not null)
            {
                EditorVM.Content = entity.QueryText;
            }
            else if (EditorVM is not null)
            {
                EditorVM.Content = "";
            }

            if (EditorVM is not null)
            {
                EditorVM.IncludeContent = true;

                Changed(() => EditorVM);
            }

            ResetTracking(this);
        }

        /// <summary>
        /// The base fields are copied first, then the query text from the editor.
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();

            var entity = Entity;

            if (entity is not null && EditorVM is not null)
            {
                // The query text is taken from Content, where it was loaded.
                entity.QueryText = EditorVM.Content;
            }
        }

        /// <summary>
        /// An empty GUID returns null without touching the repository.
        /// </summary>
        public override IQuery GetEntity(GuidString guid)
        {
            if (guid == GuidString.Empty)
            {
                return null;
            }

            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueryRepository.Find(guid);
        }

        /// <summary>
        /// IsSaving is pushed before the work and reset in finally, so the client sees the busy
        /// state clear even when Remove or Save throws. Exceptions reach the caller, and true is
        /// returned only on the normal path.
        /// </summary>
        public override bool RemoveRecord(EngineQueryEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueryRepository;

                repository.Remove(Entity);
                repository.Save();

                ViewModelItemChanged(this,
                                     new VMItemChangedEventArgs
                                     {
                                         Success = true,
                                         Message = "Query removed successfully."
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
        /// Copies the editor into Entity, then adds or updates the record; only additions are
        /// checked for a duplicate. A duplicate raises a failure event and returns false, and the
        /// finally block still clears IsSaving. The record is saved before its parameters. After
        /// that, tracking is reset and _guid takes the saved entity's GUID.
        /// </summary>
        public override bool SaveRecord(EngineQueryEditVM model = null)
        {
            IsSaving = true;
            PushUpdates();

            try
            {
                var repository = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().QueryRepository;

                UpdateEntity();

                if (IsAdd)
                {
                    if (this.DuplicateExists(repository))
                    {
                        ViewModelItemChanged(this,
                                             new VMItemChangedEventArgs
                                             {
                                                 Success = false,
                                                 Message = $"Query '{Name}' already exists."
                                             });

                        return false;
                    }

                    repository.Add(Entity);
                }
                else
                {
                    repository.Update(Entity);
                }

                repository.Save();

                #region Save Entity Parameters

                repository.SaveParameters(Entity, ParameterDefinitions, ConvertParameters());

                #endregion

                ResetTracking(this);

                _guid = Entity.Guid;

                ViewModelItemChanged(this,
                                     new VMItemChangedEventArgs
                                     {
                                         Success = true,
                                         Message = "Query saved successfully."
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
}
