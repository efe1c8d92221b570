/*
 * Selects how much of the channel header a tab draws: everything on chat tabs, only details
 * elsewhere.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Resources;
using IxroTra.Ui;

namespace IxroTra.Ui.StyleEngine.Widgets;

internal enum ChannelHeaderMode
{
    /// <summary>Full channel header used by chat-mode tabs.</summary>
    Full,
    /// <summary>Detail-only header used by non-chat tabs.</summary>
    DetailOnly,
}
