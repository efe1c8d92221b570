/*
 * Names the reason the chat box is currently hidden: battle, a cutscene, or a cutscene override.
 * None means no reason applies.
 */
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using Dalamud.Game;
using Dalamud.Game.ClientState.Objects.Enums;
using Dalamud.Game.ClientState.Objects.Types;
using Dalamud.Game.Gui;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.Services;
using FFXIVClientStructs.FFXIV.Client.Game.UI;
using FFXIVClientStructs.FFXIV.Client.System.String;
using FFXIVClientStructs.FFXIV.Client.UI;

namespace IxroTra.Util;

internal enum ChatHideReason
{
    None,
    Battle,
    Cutscene,
    CutsceneOverride,
}
