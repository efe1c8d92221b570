// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.ImGuiNotification, the toast
// notifications its notification manager shows.
namespace Dalamud.Interface.ImGuiNotification;

public enum NotificationType
{
    None,
    Success,
    Warning,
    Error,
    Info,
}

/// <summary>What a notification shows.</summary>
public interface INotification
{
    string Content { get; set; }

    NotificationType Type { get; set; }

    bool Minimized { get; set; }
}

/// <summary>A notification to hand to the notification manager.</summary>
public sealed class Notification : INotification
{
    public string Content { get; set; } = string.Empty;

    public NotificationType Type { get; set; }

    public bool Minimized { get; set; } = true;
}

/// <summary>A notification being shown.</summary>
public interface IActiveNotification : INotification;
