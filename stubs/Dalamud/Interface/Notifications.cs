// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.ImGuiNotification, the toast
// notifications its notification manager shows.
namespace Dalamud.Interface.ImGuiNotification;

public enum NotificationType
{
    Success,
    Warning,
    Error,
    Info,
}

/// <summary>A notification to hand to the notification manager.</summary>
public sealed class Notification
{
    public string Content { get; set; } = string.Empty;

    public NotificationType Type { get; set; }

    public bool Minimized { get; set; } = true;
}

/// <summary>A notification being shown.</summary>
public interface IActiveNotification;
