/*
 * Opens a temporary tab for each player who exchanges tells with the local player, up to the
 * configured number of such tabs. A new tab is bound to the partner, sends tells to them and
 * starts with the stored history of the conversation. TellRouterService finds these tabs by name
 * and world to bring them forward.
 */
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Util;
using Microsoft.Extensions.Logging;

namespace IxroTra.Services;

internal sealed class AutoTellTabsService(Plugin plugin, MessageManager messageManager, MessageStore store, ILogger<AutoTellTabsService> logger) : IDisposable
{
    internal void Initialize() => messageManager.MessageProcessed += OnMessageProcessed;

    public void Dispose() => messageManager.MessageProcessed -= OnMessageProcessed;

    /// <summary>The temporary tab bound to the player, if one is open.</summary>
    internal Tab? FindTempTabSafe(string name, uint worldId)
    {
        lock (plugin.TabsListLock)
            return Plugin.Config.Tabs.FirstOrDefault(tab =>
                tab.IsTempTab && tab.TellTarget is { } target && target.Name == name && target.World == worldId);
    }

    private void OnMessageProcessed(Message message)
    {
        if (!Plugin.Config.EnableAutoTellTabs || message.Code.Type is not (ChatType.TellIncoming or ChatType.TellOutgoing))
            return;
        if (ChunkUtil.TryGetPlayerPayload(message) is not { } partner)
            return;

        var name = partner.PlayerName;
        var world = partner.World.RowId;
        if (FindTempTabSafe(name, world) is not null)
            return;

        lock (plugin.TabsListLock)
        {
            // At the limit no tab opens until the user closes one. Pinned and unpinned tell tabs
            // count alike; popped-out ones do not.
            Func<Tab, bool> poppedOut = t => plugin.ChannelPopoutPool.IsOpen(t.Identifier);
            if (TabLifecycleHelpers.CountUnpinnedPool(Plugin.Config.Tabs, poppedOut)
                + TabLifecycleHelpers.CountPinnedPool(Plugin.Config.Tabs, poppedOut) >= Plugin.Config.AutoTellTabsLimit)
                return;

            // Every source of a tell, so the partner filter alone decides.
            var tab = TabsUtil.Preset(name, ChatType.TellIncoming, ChatType.TellOutgoing);
            tab.NameCameFromPartner = true;
            tab.IsTempTab = true;
            tab.Channel = InputChannel.Tell;
            tab.TellTarget = new TellTarget(name, world, 0, TellReason.Direct);

            try
            {
                foreach (var old in store.GetTellHistory(name, world, Plugin.Config.AutoTellTabsHistoryPreload))
                {
                    if (old.Id != message.Id)
                        tab.AddMessage(old, false);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Loading the tell history failed");
            }

            tab.AddMessage(message);
            Plugin.Config.Tabs.Add(tab);
        }
    }
}
