using ElviLor.Abstractions.Types;

namespace ElviLor.Abstractions;

/// <summary>A parameter's value for one record (ObjectGuid is the record's Guid).</summary>
public interface IObjectParameter : IEntity
{
    GuidString ObjectGuid { get; }

    GuidString ParameterDefinitionGuid { get; }

    string ParameterValue { get; set; }
}
