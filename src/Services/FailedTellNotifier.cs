/*
 * Shows a notification when the game reports that a tell could not be delivered, while the user
 * has asked for it.
 */
using Dalamud.Game.Chat;
using Dalamud.Interface.ImGuiNotification;
using IxroTra.Util;
using IxroTra._Helpers;
using Microsoft.Extensions.Logging;
using Strings = IxroTra.Resources.TelrotroStrings;

namespace IxroTra.Services;

internal sealed class FailedTellNotifier(ILogger<FailedTellNotifier> logger) : IDisposable
{
    internal void Initialize() => Plugin.ChatGui.LogMessage += OnLogMessage;

    public void Dispose() => Plugin.ChatGui.LogMessage -= OnLogMessage;

    private void OnLogMessage(ILogMessage message)
    {
        if (!FailedTellMatcher.ShouldNotify(message.LogMessageId, Plugin.Config.NotifyFailedTell, FailedTellMatcher.FailedTellLogMessageIds))
            return;

        // The partner's name, when the game's message names them.
        var text = message.TryGetStringParameter(0, out var name) && !name.IsEmpty
            ? string.Format(Strings.FailedTell_Notification_Named, name.ExtractText())
            : Strings.FailedTell_Notification_Generic;
        logger.LogDebug("Tell not delivered (log message {Id})", message.LogMessageId);
        WrapperUtil.AddNotification(text, NotificationType.Warning, false);
    }
}
