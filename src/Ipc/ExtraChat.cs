/*
 * Follows the ExtraChat plug-in over the host's IPC: the names of the ExtraChat linkshells the
 * player is in, read at start and kept current from ExtraChat's change event. While ExtraChat is
 * not loaded the map is empty.
 */
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Ipc.Exceptions;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ipc;

internal sealed class ExtraChat : IDisposable
{
    private readonly ILogger<ExtraChat> _logger;
    private readonly ICallGateSubscriber<Dictionary<Guid, string>> _getChannelNames;
    private readonly ICallGateSubscriber<Dictionary<Guid, string>, object> _channelNamesChanged;

    public ExtraChat(ILogger<ExtraChat> logger)
    {
        _logger = logger;
        _getChannelNames = Plugin.Interface.GetIpcSubscriber<Dictionary<Guid, string>>("ExtraChat.GetChannelNames");
        _channelNamesChanged = Plugin.Interface.GetIpcSubscriber<Dictionary<Guid, string>, object>("ExtraChat.ChannelNames");
    }

    /// <summary>ExtraChat linkshell names by channel id.</summary>
    internal IReadOnlyDictionary<Guid, string> ChannelNames { get; private set; } = new Dictionary<Guid, string>();

    internal void Initialize()
    {
        _channelNamesChanged.Subscribe(OnChannelNames);
        try
        {
            ChannelNames = _getChannelNames.InvokeFunc();
        }
        catch (IpcNotReadyError)
        {
            _logger.LogDebug("ExtraChat is not loaded");
        }
    }

    private void OnChannelNames(Dictionary<Guid, string> names) => ChannelNames = names;

    public void Dispose() => _channelNamesChanged.Unsubscribe(OnChannelNames);
}
