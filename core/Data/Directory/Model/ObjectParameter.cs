/*
 * One parameter value for one object, linking the object's Guid to a parameter definition's Guid
 * and storing the value as a string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Model;

public class ObjectParameter : Record, IObjectParameter
{
    public GuidString ObjectGuid { get; set; }

    public GuidString ParameterDefinitionGuid { get; set; }

    public string ParameterValue { get; set; }
}
