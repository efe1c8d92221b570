/*
 * Display names, default colours, setting groups and the input channel of each chat type.
 */
using IxroTra.Resources;

namespace IxroTra.Code;

/// <summary>
/// SortOrder builds new arrays on every read: four groups (chat, battle, announcements, special).
/// Name looks up "ChatType_" plus the member name, except for three renamed keys, and falls back to
/// the bare enum name when the resource is missing. DefaultColor packs colours as 0xRRGGBBAA, so
/// Error's 0xFF4A4AFF is red FF, green 4A, blue 4A, alpha FF. Its Linkshell range test relies on
/// Linkshell1 to Linkshell8 being consecutive, while CrossLinkshell1 is matched apart from the 2 to
/// 8 range. ToInputChannel folds both tell types into Tell and both party types into Party, and
/// gives null for everything else unlisted.
/// </summary>
internal static class ChatTypeExt
{
    /// <summary>Every chat type in the groups and order the settings list them.</summary>
    internal static (string Name, ChatType[] Types)[] SortOrder =>
    [
        (Language.Options_Tabs_ChannelTypes_Chat,
        [
            ChatType.Say, ChatType.Yell, ChatType.Shout, ChatType.TellIncoming, ChatType.TellOutgoing,
            ChatType.Party, ChatType.CrossParty, ChatType.Alliance, ChatType.FreeCompany, ChatType.PvpTeam,
            ChatType.CrossLinkshell1, ChatType.CrossLinkshell2, ChatType.CrossLinkshell3, ChatType.CrossLinkshell4,
            ChatType.CrossLinkshell5, ChatType.CrossLinkshell6, ChatType.CrossLinkshell7, ChatType.CrossLinkshell8,
            ChatType.Linkshell1, ChatType.Linkshell2, ChatType.Linkshell3, ChatType.Linkshell4,
            ChatType.Linkshell5, ChatType.Linkshell6, ChatType.Linkshell7, ChatType.Linkshell8,
            ChatType.NoviceNetwork, ChatType.StandardEmote, ChatType.CustomEmote,
        ]),
        (Language.Options_Tabs_ChannelTypes_Battle,
        [
            ChatType.Damage, ChatType.Miss, ChatType.Action, ChatType.Item, ChatType.Healing,
            ChatType.GainBuff, ChatType.LoseBuff, ChatType.GainDebuff, ChatType.LoseDebuff, ChatType.BattleSystem,
        ]),
        (Language.Options_Tabs_ChannelTypes_Announcements,
        [
            ChatType.System, ChatType.Error, ChatType.Echo, ChatType.Notice, ChatType.Urgent, ChatType.Alarm,
            ChatType.GatheringSystem, ChatType.NpcDialogue, ChatType.NpcAnnouncement, ChatType.LootNotice,
            ChatType.LootRoll, ChatType.Progress, ChatType.Crafting, ChatType.Gathering,
            ChatType.FreeCompanyAnnouncement, ChatType.FreeCompanyLoginLogout, ChatType.RetainerSale,
            ChatType.PeriodicRecruitmentNotification, ChatType.Sign, ChatType.RandomNumber,
            ChatType.NoviceNetworkSystem, ChatType.Orchestrion, ChatType.PvpTeamAnnouncement,
            ChatType.PvpTeamLoginLogout, ChatType.MessageBook, ChatType.Glamour,
            ChatType.GmTell, ChatType.GmSay, ChatType.GmShout, ChatType.GmYell, ChatType.GmParty,
            ChatType.GmFreeCompany, ChatType.GmLinkshell1, ChatType.GmLinkshell2, ChatType.GmLinkshell3,
            ChatType.GmLinkshell4, ChatType.GmLinkshell5, ChatType.GmLinkshell6, ChatType.GmLinkshell7,
            ChatType.GmLinkshell8, ChatType.GmNoviceNetwork,
        ]),
        (Language.Options_Tabs_ChannelTypes_Special,
        [
            ChatType.ExtraChatLinkshell1, ChatType.ExtraChatLinkshell2, ChatType.ExtraChatLinkshell3,
            ChatType.ExtraChatLinkshell4, ChatType.ExtraChatLinkshell5, ChatType.ExtraChatLinkshell6,
            ChatType.ExtraChatLinkshell7, ChatType.ExtraChatLinkshell8, ChatType.Debug,
        ]),
    ];

    /// <summary>The localised name; the string keys follow the member names but for three.</summary>
    internal static string Name(this ChatType type) =>
        Language.ResourceManager.GetString("ChatType_" + type switch
        {
            ChatType.CrossParty => "CrossWorldParty",
            ChatType.CustomEmote => "CustomEmotes",
            ChatType.StandardEmote => "StandardEmotes",
            _ => type.ToString(),
        }, Language.Culture) ?? type.ToString();

    /// <summary>The game's default colour (RGBA) of the chat channels; null for the rest.</summary>
    internal static uint? DefaultColor(this ChatType type) => type switch
    {
        ChatType.Say => 0xF7F7F7FF,
        ChatType.Shout => 0xFFA666FF,
        ChatType.TellOutgoing or ChatType.TellIncoming => 0xFFB8DEFF,
        ChatType.Party or ChatType.CrossParty => 0x66E5FFFF,
        ChatType.Alliance => 0xFF7F00FF,
        ChatType.FreeCompany => 0xABDBE5FF,
        ChatType.NoviceNetwork => 0xD4FF7DFF,
        ChatType.CustomEmote or ChatType.StandardEmote => 0xBAFFF0FF,
        ChatType.Yell => 0xFFFF00FF,
        ChatType.PvpTeam => 0xABDBE5FF,
        >= ChatType.Linkshell1 and <= ChatType.Linkshell8 => 0xD4FF7DFF,
        ChatType.CrossLinkshell1 or (>= ChatType.CrossLinkshell2 and <= ChatType.CrossLinkshell8) => 0xD4FF7DFF,
        ChatType.Echo => 0xCCCCCCFF,
        ChatType.System => 0xCCCCCCFF,
        ChatType.Error => 0xFF4A4AFF,
        _ => null,
    };

    /// <summary>The channel a tab showing this chat type can send to, if any.</summary>
    internal static InputChannel? ToInputChannel(this ChatType type) => type switch
    {
        ChatType.TellOutgoing or ChatType.TellIncoming => InputChannel.Tell,
        ChatType.Say => InputChannel.Say,
        ChatType.Party or ChatType.CrossParty => InputChannel.Party,
        ChatType.Alliance => InputChannel.Alliance,
        ChatType.Yell => InputChannel.Yell,
        ChatType.Shout => InputChannel.Shout,
        ChatType.FreeCompany => InputChannel.FreeCompany,
        ChatType.PvpTeam => InputChannel.PvpTeam,
        ChatType.NoviceNetwork => InputChannel.NoviceNetwork,
        ChatType.CrossLinkshell1 => InputChannel.CrossLinkshell1,
        ChatType.CrossLinkshell2 => InputChannel.CrossLinkshell2,
        ChatType.CrossLinkshell3 => InputChannel.CrossLinkshell3,
        ChatType.CrossLinkshell4 => InputChannel.CrossLinkshell4,
        ChatType.CrossLinkshell5 => InputChannel.CrossLinkshell5,
        ChatType.CrossLinkshell6 => InputChannel.CrossLinkshell6,
        ChatType.CrossLinkshell7 => InputChannel.CrossLinkshell7,
        ChatType.CrossLinkshell8 => InputChannel.CrossLinkshell8,
        ChatType.Linkshell1 => InputChannel.Linkshell1,
        ChatType.Linkshell2 => InputChannel.Linkshell2,
        ChatType.Linkshell3 => InputChannel.Linkshell3,
        ChatType.Linkshell4 => InputChannel.Linkshell4,
        ChatType.Linkshell5 => InputChannel.Linkshell5,
        ChatType.Linkshell6 => InputChannel.Linkshell6,
        ChatType.Linkshell7 => InputChannel.Linkshell7,
        ChatType.Linkshell8 => InputChannel.Linkshell8,
        ChatType.ExtraChatLinkshell1 => InputChannel.ExtraChatLinkshell1,
        ChatType.ExtraChatLinkshell2 => InputChannel.ExtraChatLinkshell2,
        ChatType.ExtraChatLinkshell3 => InputChannel.ExtraChatLinkshell3,
        ChatType.ExtraChatLinkshell4 => InputChannel.ExtraChatLinkshell4,
        ChatType.ExtraChatLinkshell5 => InputChannel.ExtraChatLinkshell5,
        ChatType.ExtraChatLinkshell6 => InputChannel.ExtraChatLinkshell6,
        ChatType.ExtraChatLinkshell7 => InputChannel.ExtraChatLinkshell7,
        ChatType.ExtraChatLinkshell8 => InputChannel.ExtraChatLinkshell8,
        _ => null,
    };
}
