// Stand-in for Dalamud (the plug-in host): Dalamud.Interface.FontAwesomeIcon, the icon font's
// glyphs the plug-in names, each with its private-use code point.
namespace Dalamud.Interface;

public enum FontAwesomeIcon
{
    ArrowDown = 0xF063,
    ArrowRight = 0xF061,
    ArrowUp = 0xF062,
    BookOpen = 0xF518,
    Camera = 0xF030,
    CheckCircle = 0xF058,
    Circle = 0xF111,
    Cog = 0xF013,
    Comments = 0xF086,
    Copy = 0xF0C5,
    Crown = 0xF521,
    EllipsisH = 0xF141,
    Envelope = 0xF0E0,
    ExclamationTriangle = 0xF071,
    ExternalLinkAlt = 0xF35D,
    EyeSlash = 0xF070,
    Hammer = 0xF6E3,
    Hashtag = 0xF292,
    Hourglass = 0xF254,
    InfoCircle = 0xF05A,
    Lock = 0xF023,
    LongArrowAltDown = 0xF309,
    Palette = 0xF53F,
    Plus = 0xF067,
    Shield = 0xF132,
    SlidersH = 0xF1DE,
    SmileBeam = 0xF5B8,
    TheaterMasks = 0xF630,
    Times = 0xF00D,
    TrashAlt = 0xF2ED,
    UndoAlt = 0xF2EA,
    WindowMaximize = 0xF2D0,
}

public static class FontAwesomeExtensions
{
    /// <summary>The icon's glyph as a one-character string.</summary>
    public static string ToIconString(this FontAwesomeIcon icon) => ((char)icon).ToString();
}
