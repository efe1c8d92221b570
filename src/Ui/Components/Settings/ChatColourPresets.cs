/*
 * The chat colour presets: named sets of channel colours (RGBA) the colour settings apply in one
 * click. The brand preset is drawn with an outline of its own.
 */
using IxroTra.Code;

namespace IxroTra.Ui.Components.Settings;

/// <summary>One preset. <see cref="LocalizationKey"/> names its label in TelrotroStrings;
/// <see cref="DisplayName"/> is the label when that key has no text.</summary>
internal sealed record ChatColourPreset(
    string LocalizationKey,
    string DisplayName,
    bool IsBrandPreset,
    IReadOnlyDictionary<ChatType, uint> Colours);

internal static class ChatColourPresets
{
    /// <summary>The channels a preset colours; every channel of a group takes the same colour.</summary>
    private static readonly ChatType[][] Groups =
    [
        [ChatType.Say],
        [ChatType.Shout],
        [ChatType.Yell],
        [ChatType.TellIncoming, ChatType.TellOutgoing],
        [ChatType.Party, ChatType.CrossParty],
        [ChatType.Alliance],
        [ChatType.FreeCompany],
        [ChatType.NoviceNetwork],
        [
            ChatType.Linkshell1, ChatType.Linkshell2, ChatType.Linkshell3, ChatType.Linkshell4,
            ChatType.Linkshell5, ChatType.Linkshell6, ChatType.Linkshell7, ChatType.Linkshell8,
        ],
        [
            ChatType.CrossLinkshell1, ChatType.CrossLinkshell2, ChatType.CrossLinkshell3, ChatType.CrossLinkshell4,
            ChatType.CrossLinkshell5, ChatType.CrossLinkshell6, ChatType.CrossLinkshell7, ChatType.CrossLinkshell8,
        ],
        [ChatType.CustomEmote, ChatType.StandardEmote],
        [ChatType.Echo],
    ];

    /// <summary>Every preset in button order; one colour per entry of <see cref="Groups"/>.</summary>
    internal static readonly (string Name, ChatColourPreset Preset)[] All =
    [
        Make("Default", "Default", false,
            0xF7F7F7FF, 0xFFA666FF, 0xFFFF00FF, 0xFFB8DEFF, 0x66E5FFFF, 0xFF7F00FF,
            0xABDBE5FF, 0xD4FF7DFF, 0xD4FF7DFF, 0xD4FF7DFF, 0xBAFFF0FF, 0xCCCCCCFF),
        Make("HighContrast", "High contrast", false,
            0xFFFFFFFF, 0xFF8C00FF, 0xFFFF00FF, 0xFF66FFFF, 0x00FFFFFF, 0xFF6600FF,
            0x66FF66FF, 0xADFF2FFF, 0x00FF7FFF, 0x7FFFD4FF, 0xE0E0E0FF, 0xBFBFBFFF),
        Make("Pastell", "Pastel", false,
            0xF5F5F5FF, 0xFFCBA4FF, 0xFFF5A5FF, 0xF8C8DCFF, 0xAEE6F0FF, 0xFFD1A1FF,
            0xC7DCEFFF, 0xD5F5C0FF, 0xC8F0D0FF, 0xC0E8E0FF, 0xE6E0F8FF, 0xD8D8D8FF),
        Make("DarkModeTuned", "Dark mode", false,
            0xE6E6E6FF, 0xF2A65AFF, 0xF2D95AFF, 0xE79AD1FF, 0x6CCFF6FF, 0xF28C5AFF,
            0x9FC6E0FF, 0xA8E07AFF, 0x8FD9A8FF, 0x7FD1C2FF, 0xC8B8F0FF, 0xA0A0A0FF),
        Make("Telrotro", "Telrotro", true,
            0xF5F3FFFF, 0xF0B090FF, 0xFACC15FF, 0xFF80C8FF, 0x93C5FDFF, 0xF0B090FF,
            0xA8C8E8FF, 0x10B981FF, 0xD946EFFF, 0xC084FCFF, 0xF0ABFCFF, 0xA5A0C0FF),
        Make("NightBlue", "Night blue", false,
            0xDCE6F5FF, 0xF5B97AFF, 0xF5E27AFF, 0xC7A8F5FF, 0x7AB8F5FF, 0xF59E7AFF,
            0x8FB3E0FF, 0x7AD9B8FF, 0x7AC4F5FF, 0x9AD0F0FF, 0xB0C4E8FF, 0x8A9BB5FF),
        Make("IndigoViolet", "Indigo violet", false,
            0xEDE9FEFF, 0xFDBA74FF, 0xFDE68AFF, 0xF0ABFCFF, 0xA5B4FCFF, 0xFB923CFF,
            0xC4B5FDFF, 0x86EFACFF, 0xA78BFAFF, 0x818CF8FF, 0xDDD6FEFF, 0xA1A1AAFF),
    ];

    private static (string, ChatColourPreset) Make(string name, string displayName, bool brand, params uint[] colours)
    {
        var map = new Dictionary<ChatType, uint>();
        for (var i = 0; i < Groups.Length; i++)
            foreach (var type in Groups[i])
                map[type] = colours[i];
        return (name, new ChatColourPreset("ChatColourPresets_" + name, displayName, brand, map));
    }
}
