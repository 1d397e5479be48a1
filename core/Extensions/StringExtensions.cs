using Newtonsoft.Json;

namespace ElviLor.Extensions;

public static class StringExtensions
{
    /// <summary>Whether the text is JSON that reads as a <typeparamref name="T"/>.</summary>
    public static bool IsValidJson<T>(this string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return false;
        try
        {
            JsonConvert.DeserializeObject<T>(value);
            return true;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

    public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

    /// <summary>
    /// The text with its %NAME% variables replaced by their values: the engine's %AppBase% (the
    /// folder the program runs from), then the environment's.
    /// </summary>
    public static string ExpandVariables(this string value) =>
        value == null ? null : Environment.ExpandEnvironmentVariables(value.Replace("%AppBase%", AppContext.BaseDirectory, StringComparison.OrdinalIgnoreCase));
}
