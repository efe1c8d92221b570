/*
 * Declares the tag used to keep game-side and ImGui-side key state apart.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Dalamud.Game.ClientState.Keys;

namespace IxroTra.GameFunctions
{
    // Describes whether a key state comes from the game or from ImGui
    internal enum KeyboardSource
    {
        Game,
        ImGui
    }
}
