/*
 * Validates a dictionary of parameter values against object parameter definitions, throwing on the
 * first required definition left unset.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Exceptions;

namespace ElviLor.Data.Directory;

public static class ParameterDefinitionExtensions
{
    /// <summary>Throws the message of the first required parameter that has no value.</summary>
    public static void CheckRequired(this IEnumerable<IObjectParameterDefinition> definitions, IDictionary<string, object> values)
    {
        // Definitions are checked in order and keys use the dictionary's own comparer. For
        // example, a required ParameterName "Port" is missing when values has no "Port" key or
        // maps it to null or "".
        var missing = definitions.FirstOrDefault(x => x.RequiredFlag && (!values.TryGetValue(x.ParameterName, out var value) || string.IsNullOrEmpty(value?.ToString())));
        // With no RequiredMessage, DisplayName null and ParameterName "Port", the message is "Port
        // is required."
        if (missing != null)
            throw new CarbonException(missing.RequiredMessage ?? $"{missing.DisplayName ?? missing.ParameterName} is required.");
    }
}
