namespace ElviLor.Managers.Engine;

/// <summary>The folders the engine writes to; Temp is made on first use under the system's temporary folder.</summary>
public class CarbonLocations
{
    private DirectoryInfo _temp;

    public DirectoryInfo Temp
    {
        get => _temp ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ElviLor"));
        set => _temp = value;
    }
}
