/*
 * Tells other plug-ins over the host's IPC whether the player is typing in the main input bar:
 * they can ask at any time, and they get a message each time the state changes. The state is
 * sampled once per framework tick.
 */
using Dalamud.Plugin.Ipc;
using Dalamud.Plugin.Services;
using IxroTra.Ui.Components;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ipc;

internal sealed class TypingIpc : IDisposable
{
    private readonly InputBar _input;
    private readonly ILogger<TypingIpc> _logger;
    private readonly ICallGateProvider<bool> _isTyping;
    private readonly ICallGateProvider<bool, object> _typingChanged;
    private bool _lastTyping;

    public TypingIpc(Plugin plugin, InputBar input, ILogger<TypingIpc> logger)
    {
        _input = input;
        _logger = logger;
        _isTyping = Plugin.Interface.GetIpcProvider<bool>("IxroTra.IsTyping");
        _typingChanged = Plugin.Interface.GetIpcProvider<bool, object>("IxroTra.TypingChanged");
    }

    /// <summary>Typing: the input has focus and holds text.</summary>
    private bool IsTyping => _input.IsFocused && _input.PendingLength > 0;

    internal void Initialize()
    {
        _isTyping.RegisterFunc(() => IsTyping);
        Plugin.Framework.Update += OnUpdate;
    }

    private void OnUpdate(IFramework framework)
    {
        var typing = IsTyping;
        if (typing == _lastTyping) return;
        _lastTyping = typing;
        _logger.LogTrace("Typing: {Typing}", typing);
        _typingChanged.SendMessage(typing);
    }

    public void Dispose()
    {
        Plugin.Framework.Update -= OnUpdate;
        _isTyping.UnregisterFunc();
    }
}
