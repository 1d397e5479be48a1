namespace ElviLor.Scaffold;

/// <summary>How a scaffold run ended: the folder it wrote, or why it failed.</summary>
public class ScaffoldResult
{
    public bool IsSuccess { get; set; }
    public string ErrorMessage { get; set; }
    public string OutputFolder { get; set; }
}
