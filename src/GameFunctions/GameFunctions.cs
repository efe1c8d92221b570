/*
 * The plug-in's way into the game's own state, one part per area. The chat part reads the colours
 * the player set for each channel in the game's settings; the tab keybinds are read from the game's
 * key state once a frame.
 */
using Dalamud.Game.ClientState.Keys;
using IxroTra.GameFunctions.Types;
using Microsoft.Extensions.Logging;

namespace IxroTra.GameFunctions;

internal sealed class GameFunctions
{
    // The bind keys held this frame and last frame, so a held key fires its bind once; the two
    // sets swap each poll.
    private HashSet<VirtualKey> _held = [];
    private HashSet<VirtualKey> _heldLastFrame = [];

    public GameFunctions(Plugin plugin, ILogger<GameFunctions> logger, ILoggerFactory loggerFactory)
    {
        Chat = new Chat();
    }

    internal Chat Chat { get; }

    /// <summary>Which way a tab keybind pressed this frame steps the tabs, if one was.</summary>
    internal RotateMode PollTabKeybinds()
    {
        (_heldLastFrame, _held) = (_held, _heldLastFrame);
        _held.Clear();
        var forward = Pressed(Plugin.Config.ChatTabForward);
        var backward = Pressed(Plugin.Config.ChatTabBackward);
        return forward ? RotateMode.Forward : backward ? RotateMode.Reverse : RotateMode.None;
    }

    /// <summary>True when the bind's key went down this frame with its modifiers held: exactly
    /// them in Strict mode, at least them in Flexible mode.</summary>
    private bool Pressed(ConfigKeyBind? bind)
    {
        if (bind is null || !Plugin.KeyState[bind.Key])
            return false;
        _held.Add(bind.Key);
        if (_heldLastFrame.Contains(bind.Key))
            return false;

        var modifier = HeldModifiers();
        return Plugin.Config.KeybindMode == KeybindMode.Strict
            ? modifier == bind.Modifier
            : (modifier & bind.Modifier) == bind.Modifier;
    }

    /// <summary>The modifier keys held down in the game's key state.</summary>
    internal static ModifierFlag HeldModifiers()
    {
        var modifier = ModifierFlag.None;
        if (Plugin.KeyState[VirtualKey.SHIFT]) modifier |= ModifierFlag.Shift;
        if (Plugin.KeyState[VirtualKey.CONTROL]) modifier |= ModifierFlag.Ctrl;
        if (Plugin.KeyState[VirtualKey.MENU]) modifier |= ModifierFlag.Alt;
        return modifier;
    }
}
