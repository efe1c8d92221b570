/*
 * Talks to the Honorific plug-in over the host's IPC: the API version handshake decides whether it
 * is there and usable, and the local character's title is read once it is and kept up to date from
 * Honorific's change event. Honorific loading or unloading later is followed through its Ready and
 * Disposing events.
 */
using Dalamud.Plugin;
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Ipc.Exceptions;
using Dalamud.Plugin.Services;
using Microsoft.Extensions.Logging;

namespace IxroTra.Integrations;

internal sealed class HonorificService : IDisposable
{
    /// <summary>The Honorific API major version this client speaks.</summary>
    internal const uint SupportedMajor = 3;

    private readonly ILogger<HonorificService> _logger;
    private readonly IFramework _framework;
    private readonly ICallGateSubscriber<(uint, uint)> _apiVersion;
    private readonly ICallGateSubscriber<string> _getLocalTitle;
    private readonly ICallGateSubscriber<string, object> _localTitleChanged;
    private readonly ICallGateSubscriber<object> _ready;
    private readonly ICallGateSubscriber<object> _disposing;

    public HonorificService(IDalamudPluginInterface pluginInterface, ILogger<HonorificService> logger, IFramework framework)
    {
        _logger = logger;
        _framework = framework;
        _apiVersion = pluginInterface.GetIpcSubscriber<(uint, uint)>("Honorific.ApiVersion");
        _getLocalTitle = pluginInterface.GetIpcSubscriber<string>("Honorific.GetLocalCharacterTitle");
        _localTitleChanged = pluginInterface.GetIpcSubscriber<string, object>("Honorific.LocalCharacterTitleChanged");
        _ready = pluginInterface.GetIpcSubscriber<object>("Honorific.Ready");
        _disposing = pluginInterface.GetIpcSubscriber<object>("Honorific.Disposing");

        _ready.Subscribe(OnReady);
        _disposing.Subscribe(OnDisposing);
        _localTitleChanged.Subscribe(OnLocalTitleChanged);
        Refresh();
    }

    /// <summary>Honorific answered the handshake with the supported major version.</summary>
    public bool IsAvailable { get; private set; }

    /// <summary>The version Honorific reported, or null when it did not answer.</summary>
    public (uint Major, uint Minor)? DetectedApiVersion { get; private set; }

    /// <summary>The local character's title, or null when there is none or Honorific is not usable.</summary>
    public HonorificTitleData? CurrentTitle { get; private set; }

    internal void TestOnly_SetState(bool available, (uint Major, uint Minor)? version, HonorificTitleData? title)
    {
        IsAvailable = available;
        DetectedApiVersion = version;
        CurrentTitle = title;
    }

    private void Refresh()
    {
        try
        {
            var (major, minor) = _apiVersion.InvokeFunc();
            DetectedApiVersion = (major, minor);
            IsAvailable = major == SupportedMajor;
            CurrentTitle = IsAvailable ? HonorificTitleData.FromJson(_getLocalTitle.InvokeFunc()) : null;
        }
        catch (IpcNotReadyError)
        {
            // Honorific is not loaded.
            Reset();
        }

        _logger.LogDebug("Honorific: available {Available}, API {Version}", IsAvailable, DetectedApiVersion);
    }

    private void Reset()
    {
        IsAvailable = false;
        DetectedApiVersion = null;
        CurrentTitle = null;
    }

    private void OnReady() => _framework.RunOnFrameworkThread(Refresh);

    private void OnDisposing() => _framework.RunOnFrameworkThread(Reset);

    private void OnLocalTitleChanged(string json)
        => _framework.RunOnFrameworkThread(() => CurrentTitle = IsAvailable ? HonorificTitleData.FromJson(json) : null);

    public void Dispose()
    {
        _ready.Unsubscribe(OnReady);
        _disposing.Unsubscribe(OnDisposing);
        _localTitleChanged.Unsubscribe(OnLocalTitleChanged);
    }
}
