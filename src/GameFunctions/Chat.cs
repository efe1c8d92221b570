/*
 * The chat part of the game functions: the colour the game's settings give each chat channel, and
 * the game's own chat log windows, which the plug-in hides while the settings ask it to, and whether
 * the game's New Game+ window is open.
 */
using Dalamud.Game.Config;
using FFXIVClientStructs.FFXIV.Component.GUI;
using IxroTra.Code;

namespace IxroTra.GameFunctions;

internal sealed class Chat
{
    /// <summary>The game's own chat log and its extra panels.</summary>
    private static readonly string[] ChatLogAddons = ["ChatLog", "ChatLogPanel_0", "ChatLogPanel_1", "ChatLogPanel_2", "ChatLogPanel_3"];

    /// <summary>Shows or hides the game's own chat log windows.</summary>
    internal unsafe void SetGameChatVisible(bool visible)
    {
        foreach (var name in ChatLogAddons)
        {
            var addon = (AtkUnitBase*)Plugin.GameGui.GetAddonByName(name);
            if (addon != null)
                addon->IsVisible = visible;
        }
    }

    /// <summary>Whether the game's New Game+ window ("QuestRedo") is shown.</summary>
    internal unsafe bool IsNewGamePlusMenuVisible()
    {
        var addon = (AtkUnitBase*)Plugin.GameGui.GetAddonByName("QuestRedo");
        return addon != null && addon->IsVisible;
    }

    /// <summary>
    /// The game's colour for <paramref name="type"/> as RGBA, or null when the game has no colour
    /// setting for that channel or the setting cannot be read.
    /// </summary>
    internal uint? GetChannelColor(ChatType type)
    {
        UiConfigOption? option = type switch
        {
            ChatType.Say => UiConfigOption.ColorSay,
            ChatType.Shout => UiConfigOption.ColorShout,
            ChatType.TellOutgoing or ChatType.TellIncoming => UiConfigOption.ColorTell,
            ChatType.Party or ChatType.CrossParty => UiConfigOption.ColorParty,
            ChatType.Alliance => UiConfigOption.ColorAlliance,
            ChatType.Linkshell1 => UiConfigOption.ColorLS1,
            ChatType.Linkshell2 => UiConfigOption.ColorLS2,
            ChatType.Linkshell3 => UiConfigOption.ColorLS3,
            ChatType.Linkshell4 => UiConfigOption.ColorLS4,
            ChatType.Linkshell5 => UiConfigOption.ColorLS5,
            ChatType.Linkshell6 => UiConfigOption.ColorLS6,
            ChatType.Linkshell7 => UiConfigOption.ColorLS7,
            ChatType.Linkshell8 => UiConfigOption.ColorLS8,
            ChatType.FreeCompany => UiConfigOption.ColorFCompany,
            ChatType.PvpTeam => UiConfigOption.ColorPvPGroup,
            ChatType.PvpTeamAnnouncement => UiConfigOption.ColorPvPGroupAnnounce,
            ChatType.NoviceNetwork => UiConfigOption.ColorBeginner,
            ChatType.CustomEmote => UiConfigOption.ColorEmoteUser,
            ChatType.StandardEmote => UiConfigOption.ColorEmote,
            ChatType.Yell => UiConfigOption.ColorYell,
            ChatType.FreeCompanyAnnouncement => UiConfigOption.ColorFCAnnounce,
            ChatType.NoviceNetworkSystem => UiConfigOption.ColorBeginnerAnnounce,
            ChatType.CrossLinkshell1 => UiConfigOption.ColorCWLS,
            ChatType.CrossLinkshell2 => UiConfigOption.ColorCWLS2,
            ChatType.CrossLinkshell3 => UiConfigOption.ColorCWLS3,
            ChatType.CrossLinkshell4 => UiConfigOption.ColorCWLS4,
            ChatType.CrossLinkshell5 => UiConfigOption.ColorCWLS5,
            ChatType.CrossLinkshell6 => UiConfigOption.ColorCWLS6,
            ChatType.CrossLinkshell7 => UiConfigOption.ColorCWLS7,
            ChatType.CrossLinkshell8 => UiConfigOption.ColorCWLS8,
            ChatType.Error => UiConfigOption.ColorSysError,
            ChatType.System => UiConfigOption.ColorSysMsg,
            ChatType.GatheringSystem => UiConfigOption.ColorSysGathering,
            ChatType.NpcDialogue => UiConfigOption.ColorNpcSay,
            ChatType.Echo => UiConfigOption.ColorEcho,
            _ => null,
        };

        // The game keeps the colour as 0xAARRGGBB; the plug-in's colours are 0xRRGGBBAA.
        if (option is not { } o || !Plugin.GameConfig.TryGet(o, out uint colour))
            return null;
        return (colour << 8) | 0xFF;
    }
}
