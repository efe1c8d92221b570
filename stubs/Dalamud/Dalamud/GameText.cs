// Stand-in for Dalamud (the plug-in host): the chat types, relation kinds and game icon glyphs of
// Dalamud.Game.Text.

namespace Dalamud.Game.Text;

/// <summary>The game's chat channels, by their log kind number.</summary>
public enum XivChatType : ushort
{
    Say = 10,
    Shout = 11,
    TellOutgoing = 12,
    TellIncoming = 13,
    Party = 14,
    Alliance = 15,
    Ls1 = 16,
    Ls2 = 17,
    FreeCompany = 24,
    NoviceNetwork = 27,
    CustomEmote = 28,
    Yell = 30,
    CrossLinkShell1 = 37,
    Echo = 56,
    ErrorMessage = 60,
    CrossLinkShell2 = 101,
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
    AutoTranslateOpen = 0xE040,
    AutoTranslateClose = 0xE041,
    HighQuality = 0xE03C,
}

/// <summary>Extensions of <see cref="SeIconChar"/>.</summary>
public static class SeIconCharExtensions
{
    public static string ToIconString(this SeIconChar icon) => ((char)icon).ToString();
}
