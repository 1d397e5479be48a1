/*
 * Backs a page that picks scaffolders, configures their parameters, and runs a scaffold job that
 * writes a zip file to the temp folder; it also converts pasted C#, Swagger JSON, JSON or XML into
 * code through the modeling feature. Bound values arrive through property setters: the add and
 * remove setters take JSON-serialized scaffolder entries into a shared dictionary keyed by Guid,
 * and selecting one exposes its parameter component. StartScaffolder hands _ExecuteTask to a pool
 * thread, which runs _ExecuteScaffoldTask under a cancellation token that StopScaffolder cancels.
 * A run copies the chosen scaffolders, their parameters and the selected database connections into
 * Config, scaffolds into a temp folder and zips it. The outcome goes into ScaffoldResult, whose
 * setter keeps ScaffoldResultString as its JSON, and every change reaches the UI through Changed
 * and PushUpdates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Abstractions.Utils;
using ElviLor.Features.Directory;
using ElviLor.Features.Modeling;
using ElviLor.Logging;
using ElviLor.Managers.Engine;
using ElviLor.Scaffold;
using ElviLor.Scaffold.Configuration;
using ElviLor.Scaffold.Configuration.Scaffold;
using ElviLor.Scaffold.Configuration.ScaffoldProduct;
using ElviLor.Scaffold.Configuration.ScaffoldSolution;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Parameters;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel.Engine.Scaffolding;

/// <summary>
/// Engine Scaffolding View Model
/// </summary>
public class EngineScaffoldingVM : NotifiableVM<EngineScaffoldingVM>
{
    /// <summary>
    /// Modeling Carbon Feature
    /// </summary>
    private readonly IScaffoldingCarbonFeature _modelingFeature;

    /// <summary>
    /// Target Scaffolders
    /// </summary>
    private readonly IDictionary<GuidString, ScaffolderDTO> _targetScaffolders;

    /// <summary>
    /// Target Scaffolders
    /// </summary>
    public ListVM<ScaffolderDTO> TargetScaffolders;

    /// <summary>
    /// Constructor
    /// </summary>
    public EngineScaffoldingVM()
    {
        // The feature is resolved once here and reused by every generate setter and by each
        // scaffold run.
        _modelingFeature = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IScaffoldingCarbonFeature>();
        // Config must exist before ApplyDefaultSettings, which fills it in place rather than
        // replacing it.
        Config = new ScaffoldConfig();
        // A concurrent dictionary, because a run on a pool thread reads the targets through
        // TargetScaffolderList while UI setters may still add or remove entries.
        _targetScaffolders = new ConcurrentDictionary<GuidString, ScaffolderDTO>();
        ShowScaffolderParameters = false;
        ScaffolderComponent = new ScaffolderComponentVM();
        // Assigning through the ScaffoldResult setter also fills ScaffoldResultString, so the page
        // has a JSON result to read before any run.
        ScaffoldResult = new EngineScaffoldResult();
        Changed(() => ScaffoldResult);
        ApplyDefaultSettings(Config);
        IsLoaded = true;
    }

    /// <summary>
    /// Selected Scaffolder
    /// </summary>
    public string? SelectedScaffolder
    {
        // GuidString.Empty stands for "no selection", so the page reads null rather than an
        // empty-Guid string.
        get => _selectedScaffolder == GuidString.Empty ? null : _selectedScaffolder.ToString();
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The backing field is written before the target list is checked, so a Guid that
                // is not yet a target is still remembered as the selection.
                _selectedScaffolder = GuidString.Parse(value);  // Use for backing field to avoid the refreh issue
                // With no targets added, only the field changes: the component and the parameter
                // panel stay as they were.
                if (_targetScaffolders.Values.Any())
                {
                    foreach (var item in _targetScaffolders.Values)
                    {
                        // Every entry's flag is rewritten, so exactly one target is marked when
                        // the Guid matches one of them and none is marked otherwise.
                        if (item.Guid == _selectedScaffolder)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    Changed(() => TargetScaffolderList);
                    // A Guid that matches no target leaves all flags cleared but keeps the current
                    // component and panel unchanged.
                    if (_targetScaffolders.TryGetValue(_selectedScaffolder, out var selected))
                    {
                        // The component object is shared with the DTO, so parameter edits made
                        // through the page land on the target that the run later reads.
                        ScaffolderComponent = selected.Component;
                        if (!ScaffolderComponent.IsLoaded) // We must set this so the Component loads
                        {
                            ScaffolderComponent.Component = value;
                        }
                        Changed(() => ScaffolderComponent);
                        ShowScaffolderParameters = true;
                        Changed(() => ShowScaffolderParameters);
                    }
                }
            }
            else
            {
                // An empty or null value clears the selection and swaps in a blank component,
                // hiding the parameter panel.
                _selectedScaffolder = GuidString.Empty;
                ScaffolderComponent = new ScaffolderComponentVM();
                Changed(() => ScaffolderComponent);
                ShowScaffolderParameters = false;
                Changed(() => ShowScaffolderParameters);
            }
            // PushUpdates runs on both paths, including a non-empty selection when no targets
            // exist.
            PushUpdates();
        }
    }

    /// <summary>
    /// Show Scaffolder Parameters
    /// </summary>
    public bool ShowScaffolderParameters
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Scaffolder Component
    /// </summary>
    public ScaffolderComponentVM ScaffolderComponent { get; set; }

    /// <summary>
    /// Get/Set the IsExecuting
    /// </summary>
    public bool IsExecuting
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Target Scaffolder List Remove
    /// </summary>
    public string? TargetScaffolderListRemove
    {
        get => Get<string>();
        set
        {
            // We convert incoming object to a Spec
            if (!string.IsNullOrEmpty(value))
            {
                // The value is a JSON-serialized ScaffolderDTO; only its Guid is used to find the
                // entry.
                var item = JsonConvert.DeserializeObject<ScaffolderDTO>(value);
                // A Guid that is not a target returns false, so nothing changes and no update is
                // pushed.
                if (_targetScaffolders.Remove(item.Guid))
                {
                    Changed(() => TargetScaffolderList);
                    // Reset Parameters List
                    ScaffolderComponent = new ScaffolderComponentVM();
                    ShowScaffolderParameters = false;
                    Changed(() => ShowScaffolderParameters);
                    PushUpdates();
                }
            }
        }
    }

    /// <summary>
    /// Target Scaffolder List Add
    /// </summary>
    public string? TargetScaffolderListAdd
    {
        get => Get<string>();
        set
        {
            // We convert incoming object to a Spec
            if (!string.IsNullOrEmpty(value))
            {
                // The posted DTO only carries identity fields; a fresh component is attached here,
                // so any component in the JSON is replaced.
                var item = JsonConvert.DeserializeObject<ScaffolderDTO>(value);
                item.Component = new ScaffolderComponentVM();
                // The component is keyed by the scaffolder's Guid string, the same value the
                // selection setter assigns when it loads a component.
                item.Component.Component = Convert.ToString(item.Guid);
                // IDictionary.Add throws ArgumentException when the Guid is already a target, so
                // adding the same scaffolder twice fails here before any UI state changes.
                _targetScaffolders.Add(item.Guid, item);
                // The new target becomes the component shown, so its parameters can be filled in
                // at once.
                ScaffolderComponent = item.Component;
                Changed(() => ScaffolderComponent);
                ShowScaffolderParameters = true;
                Changed(() => ShowScaffolderParameters);
                Changed(() => TargetScaffolderList);
                PushUpdates();
            }
        }
    }

    /// <summary>
    /// Source Scaffolder List
    /// </summary>
    public List<ScaffolderDTO> SourceScaffolderList => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
        .GetFeature<IDirectoryCarbonFeature>().GetContext().ComponentRepository
        .GetByComponentType(typeof(Components.Scaffolder.IScaffolderComponent)).Select(x => new ScaffolderDTO
        {
            Guid = x.Guid,
            Name = x.DisplayName
        }).OrderBy(x => x.Sequence).ThenBy(x => x.Name).ToList();

    /// <summary>
    /// Target Scaffolder List
    /// </summary>
    public List<ScaffolderDTO> TargetScaffolderList => _targetScaffolders.Values.OrderBy(c => c.Sequence).ThenBy(c => c.Name).ToList();

    /// <summary>
    /// The Selected Models to add to the scaffold
    /// </summary>
    public List<DataModelDTO>? Models
    {
        get => Get<List<DataModelDTO>>();
        set => Set(value);
    }

    /// <summary>
    /// AllModelsList
    /// </summary>
    public List<DataModelDTO> ModelsList
    {
        get
        {
            var data = new List<DataModelDTO>();
            // The context is disposed when the getter returns, so each read opens a fresh context
            // and returns a detached list of name and Guid pairs.
            using var dbc = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>().GetContext();
            // ToList loads the repository before the projection, so the mapping to DTOs runs in
            // memory.
            data = dbc.DataModelRepository.ToList().Select(c => new DataModelDTO
            {
                Name = c.Name,
                Guid = c.Guid
            }).ToList();
            return data;
        }
    }

    /// <summary>
    /// The Selected Database connections to add to the scaffold
    /// </summary>
    public List<DatabaseConnectionDTO>? DatabaseConnections
    {
        get => Get<List<DatabaseConnectionDTO>>();
        set => Set(value);
    }

    /// <summary>
    /// All Database Connections
    /// </summary>
    public List<DatabaseConnectionDTO> DatabaseConnectionsList
    {
        get
        {
            var data = new List<DatabaseConnectionDTO>();
            // Same pattern as ModelsList: each read opens and disposes its own context.
            using var dbc = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                .GetFeature<IDirectoryCarbonFeature>().GetContext();
            // Only Name and Guid are exposed; the connection string is looked up again by Guid
            // when a run builds Config.Databases.
            data = dbc.DatabaseConnectionRepository.ToList().Select(c => new DatabaseConnectionDTO
            {
                Name = c.Name,
                Guid = c.Guid
            }).ToList();
            return data;
        }
    }

    /// <summary>
    /// Scaffold Config
    /// </summary>
    public IScaffoldConfig Config
    {
        get => Get<IScaffoldConfig>();
        set => Set(value);
    }

    /// <summary>
    /// Source Code
    /// </summary>
    public string SourceCode
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Destination Code
    /// </summary>
    public string TargetCode
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// The Selected Scaffolder
    /// </summary>
    private GuidString _selectedScaffolder = GuidString.Empty;

    /// <summary>
    /// Generate Code From C#
    /// </summary>
    public bool GenerateCodeFromCSharp
    {
        get => Get<bool>();
        set
        {
            // The flag only acts as a trigger: the value is stored, and then the conversion runs
            // on every set, true or false.
            Set(value);
            // An empty source sends a failure event and leaves TargetCode as it was.
            if (!string.IsNullOrEmpty(SourceCode))
            {
                // Roslyn parses without throwing on syntax errors, so text with errors still
                // passes when it holds at least one class declaration; it must hold a class rather
                // than only an interface or record.
                var node = CSharpSyntaxTree.ParseText(SourceCode).GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>().FirstOrDefault();
                if (node != null)
                {
                    try
                    {
                        // Exceptions from the conversion are turned into a failure event with the
                        // message, and TargetCode keeps its previous value.
                        TargetCode = _modelingFeature.CSharpToClassDefinition(SourceCode);
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = null
                        });
                    }
                    catch (Exception ex)
                    {
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = false,
                            Message = ex.Message ?? ""
                        });
                    }
                }
                else
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = "Source code provided is not valid!  Must contain a C# Class declaration."
                    });
                }
            }
            else
            {
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = false,
                    Message = "No Source code provided!"
                });
            }
            // TargetCode change is raised on every path, including failures, where it re-sends the
            // unchanged value.
            Changed(() => TargetCode);
            PushUpdates();
        }
    }

    /// <summary>
    /// Generate Code From Swagger Json
    /// </summary>
    public bool GenerateCodeFromSwaggerJson
    {
        get => Get<bool>();
        set
        {
            Set(value);
            if (!string.IsNullOrEmpty(SourceCode))
            {
                try
                {
                    // JObject.Parse throws on malformed JSON and also on valid JSON whose root is
                    // not an object, for example an array like [1,2]; both reach the catch as a
                    // failure event.
                    var obj = JObject.Parse(SourceCode);
                    if (obj != null)
                    {
                        // The parse above is only a check; the original text, not the parsed
                        // object, is passed to the conversion.
                        TargetCode = _modelingFeature.SwaggerJsonToCSharp(SourceCode);
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = null
                        });
                    }
                }
                catch (Exception ex)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = ex.Message ?? ""
                    });
                }
            }
            else
            {
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = false,
                    Message = "No Swagger JSon code provided!"
                });
            }
            Changed(() => TargetCode);
            PushUpdates();
        }
    }

    /// <summary>
    /// Generate Code From JSon
    /// </summary>
    public bool GenerateCodeFromJson
    {
        get => Get<bool>();
        set
        {
            Set(value);
            if (!string.IsNullOrEmpty(SourceCode))
            {
                try
                {
                    // Same root-object rule as the Swagger path: a top-level array or scalar is
                    // rejected with the parser's message.
                    var obj = JObject.Parse(SourceCode);
                    if (obj != null)
                    {
                        TargetCode = _modelingFeature.JsonToCSharp(SourceCode);
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = null
                        });
                    }
                }
                catch (Exception ex)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = ex.Message ?? ""
                    });
                }
            }
            else
            {
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = false,
                    Message = "No JSon provided!"
                });
            }
            Changed(() => TargetCode);
            PushUpdates();
        }
    }

    /// <summary>
    /// Generate Code From XML
    /// </summary>
    public bool GenerateCodeFromXML
    {
        get => Get<bool>();
        set
        {
            Set(value);
            if (!string.IsNullOrEmpty(SourceCode))
            {
                try
                {
                    // XDocument.Parse throws XmlException on text that is not well-formed XML,
                    // which becomes the failure message.
                    var obj = System.Xml.Linq.XDocument.Parse(SourceCode);
                    if (obj != null)
                    {
                        TargetCode = _modelingFeature.XmlToCSharp(SourceCode);
                        ViewModelItemChanged(this, new VMItemChangedEventArgs
                        {
                            Success = true,
                            Message = null
                        });
                    }
                }
                catch (Exception ex)
                {
                    ViewModelItemChanged(this, new VMItemChangedEventArgs
                    {
                        Success = false,
                        Message = ex.Message ?? ""
                    });
                }
            }
            else
            {
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = false,
                    Message = "No XML provided!"
                });
            }
            Changed(() => TargetCode);
            PushUpdates();
        }
    }

    /// <summary>
    /// Scaffold Result
    /// </summary>
    public string ScaffoldResultString
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Scaffold Result
    /// </summary>
    public EngineScaffoldResult ScaffoldResult
    {
        get => Get<EngineScaffoldResult>();
        set
        {
            Set(value);
            // Every assignment re-serializes the whole result, so ScaffoldResultString always
            // mirrors the object last set, not later edits to its properties.
            ScaffoldResultString = JsonConvert.SerializeObject(value);
            Changed(() => ScaffoldResultString);
        }
    }

    /// <summary>
    /// Execute Task
    /// </summary>
    private EngineScaffoldResult _ExecuteScaffoldTask(CancellationToken cancellationToken)
    {
        // the result
        var result = new EngineScaffoldResult
        {
            StartDate = SystemClock.UtcNow
        };
        // Runs on a pool thread from _ExecuteTask; every outcome, including exceptions, is folded
        // into the returned result rather than thrown.
        try
        {
            // TargetScaffolderList builds a new sorted snapshot on each access, so
            // Config.Scaffolders is filled in Sequence-then-Name order.
            if (TargetScaffolderList.Any())
            {
                // Parameters
                Config.Scaffolders = new List<ScaffolderConfig>();
                foreach (var scaffolderDto in TargetScaffolderList)
                {
                    // Each target gets a fresh ScaffolderConfig, and Config.Scaffolders is
                    // replaced above, so entries from an earlier run do not carry over.
                    var item = new ScaffolderConfig
                    {
                        ComponentGuid = scaffolderDto.Guid,
                        Sequence = scaffolderDto.Sequence
                    };
                    // Add each parameter
                    foreach (var group in scaffolderDto.Component.ParameterGroups)
                    {
                        foreach (var parameter in group.Parameters)
                        {
                            if (item.Parameters.FirstOrDefault(c => c.Name.Equals(parameter.ParameterName, StringComparison.CurrentCultureIgnoreCase)) != null)
                            {
                                var p = new ScaffolderParameter();
                                p.Name = parameter.ParameterName;
                                p.Value = Convert.ToString(parameter.Value);
                            }
                            else
                            {
                                // Only a name not yet in item.Parameters, compared ignoring case,
                                // is added, so across all parameter groups each name appears once
                                // with the value met first.
                                item.Parameters.Add(new ScaffolderParameter
                                {
                                    Name = parameter.ParameterName,
                                    Value = Convert.ToString(parameter.Value)
                                });
                            }
                        }
                    }
                    // Config is the shared instance bound to the page, so the lists built here
                    // stay on it after the run.
                    Config.Scaffolders.Add(item);
                }

                // Add the database connections
                #region Database

                // Databases
                Config.Databases = new List<ScaffoldDatabaseConfig>();
                using (var dbc = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
                    .GetFeature<IDirectoryCarbonFeature>().GetContext())
                {
                    // Only the connections the user chose (DatabaseConnections) go into the config.
                    foreach (var databaseConnectionDto in DatabaseConnections ?? new List<DatabaseConnectionDTO>())
                    {
                        // A selected connection that no longer exists in the repository is skipped
                        // without an error.
                        var databaseConnection = dbc.DatabaseConnectionRepository.Find(databaseConnectionDto.Guid);
                        if (databaseConnection != null)
                        {
                            // Config.Databases is recreated just above, so this lookup only finds
                            // an entry when DatabaseConnections holds the same Guid twice;
                            // in that case the later connection replaces the earlier one.
                            var database = Config.Databases.FirstOrDefault(c => c.DatabaseConnectionGuid.Equals(databaseConnectionDto.Guid));
                            if (database != null) Config.Databases.Remove(database);
                            // The connection string comes from the repository at run time, not
                            // from the page DTO, which carries only name and Guid.
                            Config.Databases.Add(new ScaffoldDatabaseConfig
                            {
                                DatabaseConnectionGuid = databaseConnectionDto.Guid,
                                ConnectionString = databaseConnection.ConnectionString
                            });
                        }
                    }
                }
                #endregion

                // Export
                #region Export

                // Export  scaffolder-[Guid] cut to the first 19 characters
                var exportName = "scaffolder-" + Guid.NewGuid().ToString();
                // "scaffolder-" is 11 characters, so 19 keeps it plus the first 8 hex digits of
                // the new Guid, e.g. scaffolder-1a2b3c4d, which ends before the Guid's first
                // hyphen.
                exportName = exportName.Substring(0, 19); // Makes the output easier to identify and negotiate
                // Create Zip Name
                var zipFileName = exportName + ".zip";
                // Create Zip Path
                var outputFile = Path.Combine(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Environment.Locations.Temp.FullName, zipFileName);
                // Build and save to temp location
                var outputPath = Path.Combine(BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().Environment.Locations.Temp.FullName, exportName);
                // The folder and the zip share the same random name in the temp folder, differing
                // only by the .zip extension.
                CarbonLogger.Debug($"Scaffold: Directory Path {outputPath}").Log();
                // The feature writes into outputPath, but the zip is built from the OutputFolder
                // it reports, which may differ.
                var scaffoldResult = _modelingFeature.Scaffold(Config, outputPath);
                if (result != null)
                {
                    // IsError follows the scaffold outcome first, and the branches below add the
                    // message.
                    result.IsError = !scaffoldResult.IsSuccess;
                    if (!scaffoldResult.IsSuccess)
                    {
                        result.Message = scaffoldResult.ErrorMessage ?? "";
                    }
                    else
                    {
                        // includeBaseDirectory is false, so the zip holds the folder's contents at
                        // its root; any IO failure here falls to the outer catch as an error
                        // result.
                        System.IO.Compression.ZipFile.CreateFromDirectory(scaffoldResult.OutputFolder, outputFile, System.IO.Compression.CompressionLevel.Optimal, false, System.Text.Encoding.UTF8);
                        CarbonLogger.Debug($"Scaffold: Zip File {outputFile}").Log();

                        result.IsError = false;
                        // Only the file name is returned; the file itself sits in the environment
                        // temp folder.
                        result.OutputFileName = zipFileName;
                        result.Message = "Scaffolder completed sucessfully!";
                    }
                }
                #endregion
            }
            else
            {
                // Running with no target scaffolders is reported as an error without touching
                // Config.
                result.IsError = true;
                result.Message = "Scaffolder has not been set!";
            }
        }
        catch (Exception ex)
        {
            // Exceptions from config building, scaffolding or zipping all end here, keeping only
            // the message.
            result.IsError = true;
            result.Message = ex.Message ?? "";
        }
        finally
        {
            // Timing and IsExecuted are stamped on every path, so even a failed run reports an end
            // time.
            result.EndDate = SystemClock.UtcNow;
            result.IsExecuted = true;
        }
        return result;
    }


    /// <summary>
    /// Cancellation Source
    /// </summary>
    private CancellationTokenSource? _executeCancellationTokenSource;

    /// <summary>
    /// Execute Task
    /// </summary>
    /// <param name="cancellationTokenSource">cancellationTokenSource</param>
    private void _ExecuteTask(CancellationTokenSource cancellationTokenSource)
    {
        // Raising and pushing here makes the running state visible before the background work
        // begins.
        IsExecuting = true;
        Changed(() => IsExecuting);
        PushUpdates();

        try
        {
            // The token is checked before the task starts, and the wait ends when it is cancelled:
            // task.Wait then throws OperationCanceledException itself (not wrapped), and the handler
            // below records the stop. The token is not watched inside _ExecuteScaffoldTask, which
            // runs on to its end unseen.
            var task = Task.Run(() => _ExecuteScaffoldTask(cancellationTokenSource.Token), cancellationTokenSource.Token);  // Task

            // The inner handlers tell a stop apart from a failure; other errors are passed to the
            // outer handler.
            try
            {
                // Wait for the task to complete, or be canceled by token
                task.Wait(cancellationTokenSource.Token);

                // Copy to View Model - so it is REACTIVE for the UI Elements
                // IsExecuting is cleared before ScaffoldResult is replaced, so the setter's
                // ScaffoldResultString carries it.
                task.Result.IsExecuting = false;
                // The setter re-serializes the result into ScaffoldResultString for the page.
                ScaffoldResult = task.Result;
            }
            catch (OperationCanceledException) // IO Operation or Request Cancelled
            {
                // A stopped run gets a new result, so any work the still-running scaffold task
                // finishes later is not shown.
                ScaffoldResult = new EngineScaffoldResult { IsCancelled = true, Message = "Scaffold was stopped!" };
            }
            catch (Exception ex)
            {
                // Throwing the base exception sends the failure on to the outer handler, which
                // writes the error details into a new result and logs them.
                throw ex.GetBaseException();
            }
        }
        catch (Exception ex)
        {
            // Exception on the Task: a new result, so the setter rebuilds ScaffoldResultString.
            ScaffoldResult = new EngineScaffoldResult { IsError = true, Message = ex.Message };
            // Only the outer path logs; a cancellation is shown to the user but not logged.
            CarbonLogger.CreateFromException(ex).Log();
        }
        finally
        {
            // Clearing the source makes a later StopScaffolder a no-op until the next start
            // creates a new one.
            _executeCancellationTokenSource = null;
            // IsExecuting is cleared on every path, so StartScaffolder accepts a new run
            // afterwards.
            IsExecuting = false;
        }
        // Notifications are raised after the finally block, so the page sees the final result and
        // the idle state together in one push.
        Changed(() => IsExecuting);
        Changed(() => ScaffoldResult);
        Changed(() => ScaffoldResultString);
        PushUpdates();
    }

    /// <summary>
    /// Stop Scaffolder
    /// </summary>
    public bool StopScaffolder
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // With no run going the field is null and the call does nothing; the stored flag value
            // itself has no effect on cancelling.
            _executeCancellationTokenSource?.Cancel();
        }
    }

    /// <summary>
    /// Start Scaffolder
    /// </summary>
    public bool StartScaffolder
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // A start request is ignored while a run is going. IsExecuting is set here, before the
            // background task starts, so a second quick request is ignored too.
            if (IsExecuting == false)
            {
                // A success event with no message is sent before the run starts, so the page can
                // clear an earlier message.
                ViewModelItemChanged(this, new VMItemChangedEventArgs
                {
                    Success = true,
                    Message = null
                });

                // IsExecuting is set without raising Changed here; _ExecuteTask raises and pushes
                // it once it starts.
                IsExecuting = true;
                // The field and the local hold the same source; the local lets the task keep its
                // token after the finally block in _ExecuteTask sets the field to null.
                var cancellationTokenSource = _executeCancellationTokenSource = new CancellationTokenSource();
                // _ExecuteTask runs on a pool thread, so setting this property returns at once and
                // the result arrives through PushUpdates. It always runs, so a stop before it starts
                // ends the run as stopped.
                Task.Factory.StartNew(() => _ExecuteTask(cancellationTokenSource));
            }
        }
    }

    /// <summary>
    /// ApplyDefaultSettings
    /// </summary>
    /// <param name="config">Scaffold Configuration</param>
    private void ApplyDefaultSettings(IScaffoldConfig config)
    {
        config.Product = new ScaffoldProductConfig
        {
            Guid = GuidString.NewGuid(),
            Title = "Default Company",
            Description = "Default Company",
            Authors = "John Developer, Jan Designer",
            Company = "Default Company Pty Ltd",
            Copyright = "Copyright (c) Default Company Pty Ltd " + DateTime.Now.Year + ". All rights reserved.",
            Trademark = "Default Company",
            Version = "1.0.0.0",
            InformationalVersion = "1.0.0.0",
            FileVersion = "1.0.0.0",
            Build = "666",
            CommitPoint = "0000000",
            SupportEmail = "support@default.com",
            ProductEmail = "product@default.com",
            SupportURL = "https://support.default.com",
            CompanyURL = "https://www.default.com",
            LicenseURL = "https://license.default.com",
            ProductURL = "https://product.default.com",
            IconURL = "https://www.default.com/img/default.ico",
            StoreURL = "https://store.default.com",
            ReleaseNotes = @"<p><strong></strong><strong>1.0.0.0</strong> - Initial Release</p><ul><li><strong>FIXED </strong>- Fixed Bug# 1</li><li><strong>FEATURE</strong>- Added Feature #1</li><li><strong>FEATURE</strong>- Added Feature #2</li></ul><p></p>"
        };

        // Social links are set after the product object exists, since they hang off
        // config.Product.
        config.Product.Social = new ScaffoldSocialConfig
        {
            Facebook = "https://www.facebook.com",
            LinkedIn = "https://www.linkedin.com",
            Twitter = "https://www.twitter.com",
            YouTube = "https://www.youtube.com",
            GitHub = "https://www.github.com",
            Tumblr = "https://www.tumblr.com",
            Instagram = "https://www.instagram.com",
            Skype = "https://www.skype.com",
            WeChat = "https://www.wechat.com",
            Baidu = "https://www.baidu.com",
            Snapchat = "https://www.snapchat.com",
            Pinterest = "https://www.pinterest.com",
            Telegram = "https://www.telegram.com",
            Reddit = "https://www.reddit.com"
        };

        // SolutionPackageConfig
        config.Packages = new List<ScaffoldPackageConfig>
        {
            new()
            {
                // One package group is enabled by default, listing its feed sources in order.
                Name = "Nuget",
                Enabled = true,
                Dependencies = new List<ScaffoldPackageDependencyConfig>
                {
                    new()
                    {
                        Name = "nuget.org",
                        Enabled = true,
                        Uri = "https://api.nuget.org/v3/index.json"
                    },
                    new()
                    {
                        Name = "privatefeed",
                        Enabled = true,
                        Uri = "http://nuget.privatefeed.example/v3/index.json"
                    },
                    new()
                    {
                        Name = "WebStack Nightly Release",
                        Enabled = true,
                        Uri = "http://www.myget.org/f/aspnetwebstacknightlyrelease/"
                    }
                }
            }
        };

        // Globals starts empty rather than null.
        config.Globals = new List<ScaffoldGlobalItem>();
    }
}
