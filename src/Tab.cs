/*
 * A chat tab: the channels and sources it shows, how it shows them and where its input goes. The
 * public fields are the saved settings; the internal ones (messages, unread count, the live input
 * channel) only live for the session.
 */
using System.Collections;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Resources;

namespace IxroTra;

[Serializable]
public sealed class Tab
{
    public Guid Identifier = Guid.NewGuid();
    public string Name = Language.Tab_DefaultName;
    /// <summary>Set while the name is the tell partner's, which screenshot mode hides.</summary>
    public bool NameCameFromPartner;
    public string? Icon;
    public Dictionary<ChatType, (ChatSource Source, ChatSource Target)> SelectedChannels = [];
    public HashSet<Guid> ExtraChatChannels = [];
    public bool ExtraChatAll;
    public bool DisplayTimestamp = true;
    public UnreadMode UnreadMode = UnreadMode.Unseen;
    public bool AllSenderMessages;
    /// <summary>The channel input goes to when the live channel is unset.</summary>
    public InputChannel? Channel;
    /// <summary>The partner a tell tab is bound to; Empty when the tab is bound to no one.</summary>
    public TellTarget? TellTarget = TellTarget.Empty();
    public bool IsTempTab;
    public bool IsPinned;
    /// <summary>The answered mark a tell tab's sidebar row toggles.</summary>
    public bool IsGreeted;
    public bool PopOut;
    public bool EnableNotificationSound;
    public uint NotificationSoundId;

    internal uint Unread;
    internal UsedChannel CurrentChannel = new();
    internal TabMessages Messages = new();

    /// <summary>
    /// True when the tab shows the message's channel and both its source and target pass the
    /// tab's masks. A side the game reports no relation for passes any mask.
    /// </summary>
    internal bool Matches(Message message) =>
        SelectedChannels.TryGetValue(message.Code.Type, out var sources)
        && (message.Code.Source == ChatSource.None || (sources.Source & message.Code.Source) != 0)
        && (message.Code.Target == ChatSource.None || (sources.Target & message.Code.Target) != 0);

    internal void AddMessage(Message message, bool unread = true)
    {
        Messages.Add(message);
        if (unread)
            Unread++;
    }

    internal void Clear() => Messages.Clear();

    internal void ReplaceChannelFilter(
        Dictionary<ChatType, (ChatSource Source, ChatSource Target)> channels,
        bool extraChatAll,
        HashSet<Guid> extraChatChannels)
    {
        SelectedChannels = new(channels);
        ExtraChatAll = extraChatAll;
        ExtraChatChannels = [.. extraChatChannels];
    }

    /// <summary>A copy of the settings, with the same identifier and no session state.</summary>
    internal Tab Clone()
    {
        var copy = (Tab)MemberwiseClone();
        copy.SelectedChannels = new(SelectedChannels);
        copy.ExtraChatChannels = [.. ExtraChatChannels];
        copy.TellTarget = TellTarget?.Clone();
        copy.Unread = 0;
        copy.CurrentChannel = new();
        copy.Messages = new();
        return copy;
    }
}

/// <summary>The tab's live input channel, with the tell target it sends to.</summary>
internal sealed class UsedChannel
{
    internal InputChannel Channel { get; set; } = InputChannel.Invalid;
    internal TellTarget? TellTarget { get; set; }
    /// <summary>A target for the next message only, e.g. from an inline /tell.</summary>
    internal TellTarget? TempTellTarget { get; set; }
    /// <summary>The partner label shown for the channel.</summary>
    internal List<Chunk> Name { get; set; } = [];

    internal void SetChannel(InputChannel channel) => Channel = channel;

    internal void ResetTempChannel() => TempTellTarget = null;
}

/// <summary>
/// A tab's messages behind a lock. Readers hold the lock until they dispose what GetReadOnly
/// returned; writers hold it for one change.
/// </summary>
internal sealed class TabMessages
{
    private readonly List<Message> _messages = [];

    /// <summary>Waits up to <paramref name="timeoutMs"/> for the lock; when it is not free by
    /// then, the caller gets an empty list for this time.</summary>
    internal ReadOnlyMessages GetReadOnly(int timeoutMs = Timeout.Infinite) =>
        Monitor.TryEnter(_messages, timeoutMs) ? new(_messages, _messages) : new([], null);

    internal void Add(Message message)
    {
        lock (_messages)
            _messages.Add(message);
    }

    internal void Clear()
    {
        lock (_messages)
            _messages.Clear();
    }

    internal sealed class ReadOnlyMessages(List<Message> messages, object? heldLock) : IReadOnlyList<Message>, IDisposable
    {
        public Message this[int index] => messages[index];
        public int Count => messages.Count;
        public IEnumerator<Message> GetEnumerator() => messages.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
            if (heldLock != null)
                Monitor.Exit(heldLock);
        }
    }
}
