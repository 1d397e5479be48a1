namespace ElviLor.Web.Events;

/// <summary>The outcome of a change to a view model's record, shown to the user as a notification.</summary>
public class VMItemChangedEventArgs : EventArgs
{
    public bool Success { get; set; }

    public string Message { get; set; }
}
