/*
 * Short forms for host calls the settings make often.
 */
using Dalamud.Interface.ImGuiNotification;

namespace IxroTra.Util;

internal static class WrapperUtil
{
    /// <summary>Shows a host notification; a minimized one starts collapsed.</summary>
    internal static void AddNotification(string content, NotificationType type, bool minimized)
    {
        Plugin.Notification.AddNotification(new Notification
        {
            Content = content,
            Type = type,
            Minimized = minimized,
        });
    }
}
