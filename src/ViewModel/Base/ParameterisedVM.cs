/*
 * Turns parameter definitions and their stored values into ordered, grouped parameter view models,
 * and flattens them back into a name-to-value map. LoadParameters(entityGuid, componentGuid)
 * fetches values and definitions through the repositories given to the constructor. The
 * parameterless LoadParameters then pairs each definition with its value, groups and sorts them
 * into ParameterGroups, and raises change notifications. ConvertParameters reads whatever
 * ParameterGroups holds after the last load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Services;
using ElviLor.Logging;
using ElviLor.Web.Helpers;
using ElviLor.Web.ViewModel.Base.Parameters;

namespace ElviLor.Web.ViewModel.Base;

public abstract class ParameterisedVM<TModel> : EditableVM<TModel> where TModel : BaseVM {
    private readonly IObjectParameterDefinitionRepository _definitionRepository;
    private readonly IObjectParameterRepository           _parameterRepository;

    public abstract List<IObjectParameterDefinition> ParameterDefinitions { get; set; }
    public abstract List<IObjectParameter>           ObjectParameters     { get; set; }

    protected ParameterisedVM(string id) : base(id) {
        NoParametersMessage  = "No Parameters Found.";
        ParameterGroups      = new List<ParameterGroupDef>();
        ParameterDefinitions = new List<IObjectParameterDefinition>();
        ObjectParameters     = new List<IObjectParameter>();
        RenderTemplates      = new Dictionary<string, string>();
    }

    protected ParameterisedVM() : this((string) null) { }

    protected ParameterisedVM(IParameterisedDatabaseContext context) :
        this(context.ObjectParameterDefinitionRepository, context.ObjectParameterRepository) { }

    protected ParameterisedVM(IObjectParameterDefinitionRepository definitionRepository,
        IObjectParameterRepository   parameterRepository) : this() {
        _definitionRepository = definitionRepository;
        _parameterRepository  = parameterRepository;

        // The repositories are stored first so later keyed loads can query them; this load only
        // groups whatever ParameterDefinitions already holds.
        LoadParameters();
    }

    public virtual string NoParametersMessage {
        get => Get<string>();
        set => Set(value);
    }

    public virtual bool DisplayParameters => true;

    public Dictionary<string, string> RenderTemplates {
        get => Get<Dictionary<string, string>>();
        set => Set(value);
    }

    public List<ParameterGroupDef> ParameterGroups {
        get => Get<List<ParameterGroupDef>>();
        set => Set(value);
    }

    /// <summary>
    /// A null ParameterGroups makes the lifted comparison false rather than throwing.
    /// </summary>
    public bool ParametersAvailable => ParameterGroups?.Count > 0;

    public virtual List<IObjectParameterDefinition> GetParameterDefinitions(GuidString componentGuid,
        string                                                                        objectName = "Component") =>
        _definitionRepository.Where(x => x.ObjectGuid == componentGuid.ToString()).ToList();

    public virtual List<IObjectParameter> GetParameters(GuidString entityGuid) {
        if (entityGuid.IsEmpty) return new List<IObjectParameter>();
        return _parameterRepository.Where(x => x.ObjectGuid == entityGuid).ToList<IObjectParameter>();
    }

    public void LoadParameters(GuidString entityGuid, GuidString componentGuid) {
        try {
            // If fetching definitions throws, ObjectParameters already holds the new values while
            // ParameterDefinitions keeps the old ones, and the error is only logged.
            ObjectParameters     = GetParameters(entityGuid);
            ParameterDefinitions = GetParameterDefinitions(componentGuid);

            LoadParameters();
        }
        catch (Exception e) {
            CarbonLogger.CreateFromException(e).Log();
        }
    }

    public void LoadParameters() {
        try {
            if (ParameterDefinitions != null) {
                // Grouping uses the raw key, so null and a literal "Common" become two separate
                // groups that are both named "Common".
                var sorted = ParameterDefinitions.GroupBy(x => x.ParameterGroup);

                // The list is cleared in place: if a later step throws, only the groups added
                // before the failure remain and no notifications are raised.
                ParameterGroups.Clear();

                var template = typeof(ParameterDef<>);

                foreach (var group in sorted) {
                    var groupDef = new ParameterGroupDef {GroupName = group.Key ?? "Common"};

                    var list = new List<ParameterDef>();

                    foreach (var parameterDef in group) {
                        // This is the first value matching the definition's Guid, or null when
                        // none matches or ObjectParameters is null.
                        var op = ObjectParameters?.FirstOrDefault(y => y.ParameterDefinitionGuid == parameterDef.Guid);

                        // ParameterDef<> is closed over the type named by ParameterClassName; a
                        // name that Type.GetType cannot resolve makes MakeGenericType throw, which
                        // ends the whole load.
                        var parameter =
                            (ParameterDef)Activator.CreateInstance(template.MakeGenericType(Type.GetType(parameterDef.ParameterClassName)),
                                parameterDef, op);

                        list.Add(parameter);

                        // Lookup data can change after loading, so each such helper re-announces
                        // ParameterGroups.
                        if (parameter.Helper is LookupDropDownParameterHelper d) {
                            d.LookupDataChanged += (a, b) => {
                                Changed(() => ParameterGroups);
                                PushUpdates();
                            };
                        }
                    }

                    groupDef.Parameters = list.OrderBy(x => x.ParameterSequence).ToList();
                    ParameterGroups.Add(groupDef);
                }

                // Example: groups "Setup", null and "Advanced" end up ordered as Advanced, Common,
                // Setup.
                ParameterGroups = ParameterGroups.OrderBy(x => x.GroupName).ToList();
                Changed(() => ParameterGroups);
                Changed(() => ParametersAvailable);

                PushUpdates();
            }
        }
        catch (Exception ex) {
            CarbonLogger.CreateFromException(ex).Log();
        }
    }

    public Dictionary<string, object> ConvertParameters() {
        var map = new Dictionary<string, object>();

        // Dictionary.Add throws on a repeated key, so the same parameter name in two groups makes
        // this method fail.
        foreach (var group in ParameterGroups)
        foreach (var parameter in group.Parameters)
            map.Add(parameter.ParameterName, parameter.Value);

        return map;
    }
}
