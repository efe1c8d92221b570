/*
 * Takes every chat line from the host, turns it into a Message, stores it when the privacy filter
 * lets it, hands it to each tab that shows its channel and raises MessageProcessed for the
 * services that follow chat (tell tabs, tell routing). A matching tab that is not the active one
 * may play its notification sound. The tabs can be refilled from the store, and the retention
 * sweep deletes what is older than each channel keeps, then refills the tabs.
 */
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Interface.ImGuiNotification;
using IxroTra.Code;
using IxroTra.Privacy;
using IxroTra.Services;
using IxroTra.Util;
using IxroTra._Helpers;
using Microsoft.Extensions.Logging;
using Strings = IxroTra.Resources.TelrotroStrings;

namespace IxroTra;

internal sealed class MessageManager : IDisposable
{
    /// <summary>The most stored messages a refill puts back into the tabs.</summary>
    private const int RefilterLimit = 10_000;

    private readonly Plugin _plugin;
    private readonly ILogger<MessageManager> _logger;
    private readonly CustomAudioPlayer _audio;
    /// <summary>Where "this session" starts when previous sessions are left out of a refill.</summary>
    private readonly DateTimeOffset _sessionStart = DateTimeOffset.Now;

    public MessageManager(Plugin plugin, ILogger<MessageManager> logger, CustomAudioPlayer audio)
    {
        _plugin = plugin;
        _logger = logger;
        _audio = audio;
        Store = new MessageStore(DatabasePath());
        Plugin.ChatGui.ChatMessage += OnChatMessage;
        // The daily sweep, when retention is on and the last run is a day old.
        StartRetentionSweep(false);
    }

    internal MessageStore Store { get; }

    /// <summary>Raised on the framework thread after a message has reached its tabs.</summary>
    internal event Action<Message>? MessageProcessed;

    internal bool RetentionSweepRunning => _plugin.DbOperations.Current == DbOperation.RetentionSweep;

    internal static string DatabasePath() => Path.Combine(Plugin.Interface.ConfigDirectory.FullName, "ixrotra.db");

    public void Dispose()
    {
        Plugin.ChatGui.ChatMessage -= OnChatMessage;
        Store.Dispose();
    }

    private void OnChatMessage(XivChatType type, int timestamp, ref SeString sender, ref SeString message, ref bool isHandled)
    {
        try
        {
            ProcessMessage(type, sender, message);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Processing a chat message failed");
        }
    }

    private void ProcessMessage(XivChatType type, SeString sender, SeString content)
    {
        // The game packs the channel into the low seven bits, the target's relation into the four
        // above them and the sender's relation into the four above those.
        var raw = (ushort)type;
        var code = new ChatCode((XivChatType)(raw & 0x7F), (XivChatRelationKind)((raw >> 11) & 0xF), (XivChatRelationKind)((raw >> 7) & 0xF));
        var message = new Message
        {
            Code = code,
            Sender = ChunkUtil.ToChunks(sender, ChunkSource.Sender, code.Type),
            Content = ChunkUtil.ToChunks(content, ChunkSource.Content, code.Type),
            SenderSource = sender,
            ContentSource = content,
        };

        if (ShouldStore(code.Type))
        {
            try
            {
                Store.Insert(message);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Storing a message failed");
            }
        }

        var active = _plugin.CurrentTab;
        uint? sound;
        lock (_plugin.TabsListLock)
        {
            foreach (var tab in Plugin.Config.Tabs)
            {
                if (Takes(tab, message))
                    tab.AddMessage(message, tab.UnreadMode switch
                    {
                        UnreadMode.All => true,
                        UnreadMode.Unseen => !ReferenceEquals(tab, active),
                        _ => false,
                    });
            }
            sound = SelectNotificationSound(Plugin.Config.Tabs, active, message, Plugin.Config.PlaySounds);
        }

        MessageProcessed?.Invoke(message);
        if (sound is { } id)
            _audio.Play(id);
    }

    /// <summary>
    /// Battle messages are stored only when the user asked for them; with the privacy filter on,
    /// only what it allows is stored.
    /// </summary>
    private static bool ShouldStore(ChatType type)
    {
        var config = Plugin.Config;
        if (!config.DatabaseBattleMessages && type is >= ChatType.Damage and <= ChatType.LoseDebuff or ChatType.BattleSystem)
            return false;
        return !config.PrivacyFilterEnabled
               || StorageRule.Allows(config.PrivacyPersistChannels.Contains(type), Enum.IsDefined(type), config.PrivacyPersistUnknownChannels);
    }

    /// <summary>Whether the tab shows the message; a tab bound to a tell partner takes only the tells with that partner.</summary>
    private static bool Takes(Tab tab, Message message)
    {
        if (!tab.Matches(message))
            return false;
        if (message.Code.Type is not (ChatType.TellIncoming or ChatType.TellOutgoing) || tab.TellTarget is not { } target || !target.IsSet())
            return true;
        var partner = ChunkUtil.TryGetPlayerPayload(message);
        return partner is not null && partner.PlayerName == target.Name && partner.World.RowId == target.World;
    }

    /// <summary>The sound of the first tab other than the active one that plays sounds and takes the message.</summary>
    private static uint? SelectNotificationSound(IReadOnlyList<Tab> tabs, Tab? activeTab, Message message, bool playSounds) =>
        tabs.FirstOrDefault(tab => TabSoundDecision.ShouldPlay(ReferenceEquals(tab, activeTab), tab.EnableNotificationSound, playSounds)
                                   && Takes(tab, message))?.NotificationSoundId;

    internal static uint? TestSelectNotificationSoundForSelfTest(IReadOnlyList<Tab> tabs, Tab? activeTab, Message message, bool playSounds) =>
        SelectNotificationSound(tabs, activeTab, message, playSounds);

    /// <summary>
    /// Refills every tab from the store: the newest stored messages, from this session only unless
    /// previous sessions are included.
    /// </summary>
    internal void FilterAllTabs()
    {
        var since = Plugin.Config.FilterIncludePreviousSessions ? (DateTimeOffset?)null : _sessionStart;
        var messages = Store.GetRecentMessages(since, RefilterLimit);
        lock (_plugin.TabsListLock)
        {
            foreach (var tab in Plugin.Config.Tabs)
            {
                tab.Clear();
                foreach (var message in messages.Where(m => Takes(tab, m)))
                    tab.AddMessage(message, false);
            }
        }
    }

    internal Task FilterAllTabsAsync() => Task.Run(() =>
    {
        try
        {
            FilterAllTabs();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Refilling the tabs failed");
        }
    });

    internal void ClearAllTabs()
    {
        lock (_plugin.TabsListLock)
        {
            foreach (var tab in Plugin.Config.Tabs)
                tab.Clear();
        }
    }

    /// <summary>
    /// Starts the retention sweep in the background. A manual sweep runs whenever the database is
    /// free; the automatic one only with retention on and its last run a day ago. False when the
    /// sweep did not start.
    /// </summary>
    internal bool StartRetentionSweep(bool manual)
    {
        if (!manual && (!Plugin.Config.RetentionEnabled || Plugin.Config.RetentionLastRunAt > DateTimeOffset.Now.AddDays(-1)))
            return false;
        if (!_plugin.DbOperations.TryBegin(DbOperation.RetentionSweep))
            return false;

        Task.Run(() =>
        {
            try
            {
                var now = DateTimeOffset.Now;
                var deleted = Store.DeleteExpired(Plugin.Config.GetRetentionDays, now);
                Plugin.Config.RetentionLastRunAt = now;
                _plugin.SaveConfig();
                _logger.LogInformation("Retention sweep deleted {Count} messages", deleted);
                // The tabs drop the deleted lines.
                if (deleted > 0)
                    FilterAllTabs();
                if (manual)
                    WrapperUtil.AddNotification(string.Format(Strings.Retention_Success, deleted), NotificationType.Success, true);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Retention sweep failed");
                if (manual)
                    WrapperUtil.AddNotification(Strings.Retention_Error, NotificationType.Error, true);
            }
            finally
            {
                _plugin.DbOperations.End(DbOperation.RetentionSweep);
            }
        });
        return true;
    }
}
