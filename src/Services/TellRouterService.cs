/*
 * Routes incoming tells to a conversation tab. After Initialize subscribes to MessageProcessed,
 * each incoming tell with a sender that can be resolved is looked up by player name and world
 * among the auto-tell temporary tabs. A helper then decides whether to activate that tab in the
 * main window, open it as a pop-out, or do nothing. Initialize and Dispose check a flag, so
 * repeated calls neither subscribe twice nor unsubscribe twice.
 */
using System;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using IxroTra.Code;
using IxroTra.Util;
using Microsoft.Extensions.Logging;

namespace IxroTra.Services;

internal sealed class TellRouterService : IDisposable {
    private readonly MessageManager _messageManager;
    private readonly ILogger<TellRouterService> _logger;
    private bool _initialized;

    public TellRouterService(MessageManager messageManager, ILogger<TellRouterService> logger) {
        _messageManager = messageManager;
        _logger = logger;
    }

    public void Initialize() {
        if (_initialized) return;
        _messageManager.MessageProcessed += OnMessageProcessed;
        _initialized = true;
        _logger.LogDebug("TellRouterService online; routing incoming tells by TellAutoOpenMode.");
    }

    public void Dispose() {
        if (!_initialized) return;
        _messageManager.MessageProcessed -= OnMessageProcessed;
        _initialized = false;
    }

    private void OnMessageProcessed(Message message) {
        // The mode is read for each message, so a settings change applies from the next tell
        // without subscribing again.
        TellAutoOpenMode mode = Plugin.Config.TellAutoOpenMode;
        if (mode == TellAutoOpenMode.Off) return;
        if (message.Code.Type != ChatType.TellIncoming) return;

        // Falls back to SenderSource when Sender carries no player payload. If neither has one,
        // the tell is ignored.
        PlayerPayload? sender = ChunkUtil.TryGetPlayerPayload(message);
        if (sender is null) return;

        // Name and world id are copied into locals, and the deferred callback captures those
        // values.
        string name = sender.PlayerName;
        uint world = sender.World.RowId;

        // Tab lookup, the pop-out check and activation all run on the framework thread, whichever
        // thread raised the event.
        Plugin.Framework.RunOnFrameworkThread(() => {
            Tab? tab = Plugin.Instance.AutoTellTabsService?.FindTempTabSafe(name, world);
            // With no matching temporary tab, or no service, there is nothing to show.
            if (tab is null) return;

            // Any result other than the two cases handled below leaves the tab untouched.
            switch (TabLifecycleHelpers.PlanTellReveal(
                        mode,
                        Plugin.Config.TellAutoOpenSwitchAlways,
                        Plugin.Instance.ChannelPopoutPool.IsOpen(tab.Identifier),
                        ChatInputBusy.Any())) {
                case TabLifecycleHelpers.TellReveal.MainWindow:
                    Plugin.Instance.MainWindow?.ActivateTab(tab);
                    break;
                case TabLifecycleHelpers.TellReveal.Popout:
                    Plugin.Instance.ChannelPopoutPool.TryOpen(tab);
                    break;
            }
        });
    }
}
