namespace ElviLor.Notification;

/// <summary>A notification for one user: who receives it, what it says and when it was made.</summary>
[Serializable]
public class UserNotificationModel : ICloneable
{
    public string UserName { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public DateTime Date { get; set; } = DateTime.UtcNow;

    public object Clone() => MemberwiseClone();
}
