namespace ElviLor.Web.Vue.Component;

/// <summary>A single-file Vue component found for a .vue request: its name, source and text.</summary>
public class ViewModel
{
    public string Name { get; set; }

    public string Source { get; set; }

    public string Content { get; set; }
}
