namespace ElviLor.Web.Events;

/// <summary>A named command that the browser sent to a view model.</summary>
public class ViewModelCommandEventArgs : EventArgs
{
    public object Command { get; set; }
}
