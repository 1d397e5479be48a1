/*
 * Describes one parameter an object accepts: its name, display name, group and order, type and
 * class, default, help and required rule, and helper assembly and class names.
 */
using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Model;

public class ObjectParameterDefinition : Record, IObjectParameterDefinition
{
    public string ObjectGuid { get; set; }

    public string ObjectName { get; set; }

    public string ParameterGroup { get; set; }

    public int ParameterSequence { get; set; }

    /// <summary>
    /// CheckRequired looks values up by this name.
    /// </summary>
    public string ParameterName { get; set; }

    public string DisplayName { get; set; }

    public string ParameterType { get; set; }

    public string ParameterClassName { get; set; }

    /// <summary>
    /// CheckRequired treats a required parameter as missing when its key is absent or its value is
    /// null or renders as an empty string.
    /// </summary>
    public bool RequiredFlag { get; set; }

    /// <summary>
    /// If this is null, CheckRequired falls back to "&lt;DisplayName or ParameterName&gt; is
    /// required."
    /// </summary>
    public string RequiredMessage { get; set; }

    public string DefaultValue { get; set; }

    public string HelpText { get; set; }

    public string HelperType { get; set; }

    public string HelperAssemblyPath { get; set; }

    public string HelperAssemblyName { get; set; }

    public string HelperClassName { get; set; }
}
