namespace ElviLor.Abstractions;

/// <summary>A record that can be switched off; lists show a record without it as disabled.</summary>
public interface IEnabled
{
    bool EnabledFlag { get; }

    bool IsEnabled { get; }
}
