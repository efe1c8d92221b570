/*
 * A keybind as the configuration stores it: one key and the modifiers held with it.
 */
using System;
using Dalamud.Game.ClientState.Keys;
using IxroTra.GameFunctions.Types;

namespace IxroTra;

/// <summary>
/// One key plus its modifiers. The settings replace the whole instance when the bind changes,
/// so a new reference marks an edit.
/// </summary>
[Serializable]
public class ConfigKeyBind
{
    public ModifierFlag Modifier;
    public VirtualKey Key;
}
