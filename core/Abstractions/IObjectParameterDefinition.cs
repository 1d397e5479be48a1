using ElviLor.Abstractions.Types;

namespace ElviLor.Abstractions;

/// <summary>A parameter that a component takes: hung off the component (ObjectGuid is its Guid as text).</summary>
public interface IObjectParameterDefinition : IEntity
{
    string ObjectGuid { get; }

    string ObjectName { get; }

    string ParameterGroup { get; }

    int ParameterSequence { get; }

    string ParameterName { get; }

    string DisplayName { get; }

    string ParameterType { get; }

    string ParameterClassName { get; }

    bool RequiredFlag { get; }

    string RequiredMessage { get; }

    string DefaultValue { get; }

    string HelpText { get; }

    string HelperType { get; }

    string HelperAssemblyPath { get; }

    string HelperAssemblyName { get; }

    string HelperClassName { get; }
}
