// Stand-in for Dalamud (the plug-in host): the chat types, relation kinds and game icon glyphs of
// Dalamud.Game.Text.

namespace Dalamud.Game.Text;

/// <summary>The game's chat channels, by their log kind number.</summary>
public enum XivChatType : ushort
{
    None = 0,
    Debug = 1,
    Urgent = 2,
    Notice = 3,
    Say = 10,
    Shout = 11,
    TellOutgoing = 12,
    TellIncoming = 13,
    Party = 14,
    Alliance = 15,
    Ls1 = 16,
    Ls2 = 17,
    Ls3 = 18,
    Ls4 = 19,
    Ls5 = 20,
    Ls6 = 21,
    Ls7 = 22,
    Ls8 = 23,
    FreeCompany = 24,
    NoviceNetwork = 27,
    CustomEmote = 28,
    StandardEmote = 29,
    Yell = 30,
    CrossParty = 32,
    PvPTeam = 36,
    CrossLinkShell1 = 37,
    Echo = 56,
    SystemMessage = 57,
    SystemError = 58,
    GatheringSystemMessage = 59,
    ErrorMessage = 60,
    NPCDialogue = 61,
    NPCDialogueAnnouncements = 68,
    RetainerSale = 71,
    CrossLinkShell2 = 101,
    CrossLinkShell3 = 102,
    CrossLinkShell4 = 103,
    CrossLinkShell5 = 104,
    CrossLinkShell6 = 105,
    CrossLinkShell7 = 106,
    CrossLinkShell8 = 107,
}

/// <summary>How the sender or target of a chat line relates to the local player.</summary>
public enum XivChatRelationKind : byte
{
    None = 0,
    LocalPlayer = 1,
    Other = 4,
}

/// <summary>Glyphs of the game font, by their private-use code point.</summary>
public enum SeIconChar
{
    BotanistSprout = 0xE034,
    ItemLevel = 0xE033,
    AutoTranslateOpen = 0xE040,
    AutoTranslateClose = 0xE041,
    HighQuality = 0xE03C,
    Collectible = 0xE03D,
    Clock = 0xE031,
    Gil = 0xE049,
    Hyadelyn = 0xE048,
    MouseLeftClick = 0xE04E,
    MouseRightClick = 0xE04F,
    ArrowRight = 0xE06F,
    ArrowDown = 0xE035,
    LinkMarker = 0xE0BB,
    CrossWorld = 0xE05D,
    LocalTimeEn = 0xE0D0,
    ServerTimeEn = 0xE0D1,
    EorzeaTimeEn = 0xE0D2,
    QuestSync = 0xE0BE,
    ExperienceFilled = 0xE03E,
}

/// <summary>Extensions of <see cref="SeIconChar"/>.</summary>
public static class SeIconCharExtensions
{
    public static string ToIconString(this SeIconChar icon) => ((char)icon).ToString();
}
