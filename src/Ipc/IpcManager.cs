/*
 * The plug-in's own IPC gates, through which other plug-ins add entries to the menu the chat shows
 * for a clicked player or link. A plug-in asks "IxroTra.Register" for an id and hands it back to
 * "IxroTra.Unregister" when it unloads. While the menu is drawn, each registered id gets an
 * "IxroTra.Invoke" message and draws its entries into it. "IxroTra.Available" tells plug-ins that
 * loaded first that they can register now.
 */
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.Ipc;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ipc;

internal sealed class IpcManager : IDisposable
{
    private readonly ILogger<IpcManager> _logger;
    private readonly ICallGateProvider<string> _register;
    private readonly ICallGateProvider<string, object> _unregister;
    private readonly ICallGateProvider<object> _available;
    private readonly ICallGateProvider<string, PlayerPayload?, Payload?, object> _invoke;
    private readonly List<string> _registered = [];

    public IpcManager(ILogger<IpcManager> logger)
    {
        _logger = logger;
        _register = Plugin.Interface.GetIpcProvider<string>("IxroTra.Register");
        _unregister = Plugin.Interface.GetIpcProvider<string, object>("IxroTra.Unregister");
        _available = Plugin.Interface.GetIpcProvider<object>("IxroTra.Available");
        _invoke = Plugin.Interface.GetIpcProvider<string, PlayerPayload?, Payload?, object>("IxroTra.Invoke");
    }

    /// <summary>The ids registered by other plug-ins, in registration order.</summary>
    internal IReadOnlyList<string> Registered => _registered;

    internal void Initialize()
    {
        _register.RegisterFunc(Register);
        _unregister.RegisterAction(id => _registered.Remove(id));
        _available.SendMessage();
    }

    /// <summary>Lets the plug-in behind <paramref name="id"/> draw its entries for the clicked sender and link.</summary>
    internal void Invoke(string id, PlayerPayload? sender, Payload? link) => _invoke.SendMessage(id, sender, link);

    private string Register()
    {
        var id = Guid.NewGuid().ToString();
        _registered.Add(id);
        _logger.LogDebug("IPC menu entry registered: {Id}", id);
        return id;
    }

    public void Dispose()
    {
        _register.UnregisterFunc();
        _unregister.UnregisterAction();
        _registered.Clear();
    }
}
