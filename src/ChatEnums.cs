/*
 * Declares the enumerations shared by settings, chat rendering and payload serialization. Most
 * members carry explicit integer values, so reordering or renumbering them changes what any stored
 * number maps to.
 */
namespace IxroTra
{
    public enum ChunkSource : int
    {
        None = 0,
        Sender = 1,
        Content = 2,
    }
    [System.Serializable]
    public enum CommandHelpSide : int
    {
        None = 0,
        Left = 1,
        Right = 2,
    }
    /// <summary>
    /// Each member is a distinct power of two, so any set of glyph ranges combines into one int
    /// with bitwise OR, e.g. Cyrillic | Greek = 4 + 256 = 260. There is no zero member, so an empty
    /// set has no name.
    /// </summary>
    [System.Serializable, System.Flags]
    public enum ExtraGlyphRanges : int
    {
        ChineseFull = 1,
        ChineseSimplifiedCommon = 2,
        Cyrillic = 4,
        Japanese = 8,
        Korean = 16,
        Thai = 32,
        Vietnamese = 64,
        LatinExtended = 128,
        Greek = 256,
    }
    [System.Serializable]
    public enum KeybindMode : int
    {
        Flexible = 0,
        Strict = 1,
    }
    [System.Serializable]
    public enum LanguageOverride : int
    {
        None = 0,
        ChineseSimplified = 1,
        ChineseTraditional = 2,
        Dutch = 3,
        English = 4,
        French = 5,
        German = 6,
        Greek = 7,
        Japanese = 8,
        PortugueseBrazil = 9,
        Romanian = 10,
        Russian = 11,
        Spanish = 12,
        Swedish = 13,
        Italian = 14,
        Korean = 15,
        Norwegian = 16,
        Catalan = 17,
        Czech = 18,
        Danish = 19,
        Finnish = 20,
        Hungarian = 21,
        Polish = 22,
        PortuguesePortugal = 23,
        Turkish = 24,
        Ukrainian = 25,
    }
    [System.Serializable]
    public enum MainWindowLayoutMode : int
    {
        Sidebar = 0,
        TopTabs = 1,
    }
    public enum NameFormMode : int
    {
        Full = 0,
        FirstNameOnly = 1,
        Initials = 2
    }
    /// <summary>
    /// Backed by a byte; Achievement through Emote take 0 to 3 implicitly, while Other is fixed at
    /// 255 and does not move if members are inserted before it.
    /// </summary>
    internal enum PayloadMessagePackType : byte
    {
        Achievement,
        PartyFinder,
        Uri,
        Emote,
        Other = 255
    }
    [System.Serializable]
    public enum PreviewPosition : int
    {
        None = 0,
        Inside = 1,
        Top = 2,
        Bottom = 3,
        Tooltip = 4,
    }
    [System.Serializable]
    public enum TellAutoOpenMode : int
    {
        Off = 0,
        Sidebar = 1,
        TopTab = 2,
        Popout = 3,
    }
    [System.Serializable]
    public enum UnreadMode : int
    {
        All = 0,
        Unseen = 1,
        None = 2,
    }
    public enum WorldSuffixMode : int
    {
        Never = 0,
        OtherWorldOnly = 1,
        Always = 2,
    }
}
