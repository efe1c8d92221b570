/*
 * The channels input can be sent to. Invalid, the default, means none is picked.
 */
namespace IxroTra.Code;

/// <summary>
/// The three linkshell blocks must stay consecutive and in order 1 to 8. InputChannelExt finds
/// their members by range and derives both the chat type and the command number by subtraction, so
/// a member inserted inside a block would shift every later result.
/// </summary>
public enum InputChannel : byte
{
    /// <summary>
    /// This is the enum's default value. ToChatType throws ArgumentOutOfRangeException for it, and
    /// Prefix returns an empty string.
    /// </summary>
    Invalid = 0,
    Tell,
    Say,
    Party,
    Alliance,
    Yell,
    Shout,
    FreeCompany,
    PvpTeam,
    NoviceNetwork,
    /// <summary>
    /// ToChatType maps this member on its own and CrossLinkshell2 to CrossLinkshell8 by offset,
    /// while Prefix treats 1 to 8 as one range.
    /// </summary>
    CrossLinkshell1,
    CrossLinkshell2,
    CrossLinkshell3,
    CrossLinkshell4,
    CrossLinkshell5,
    CrossLinkshell6,
    CrossLinkshell7,
    CrossLinkshell8,
    Linkshell1,
    Linkshell2,
    Linkshell3,
    Linkshell4,
    Linkshell5,
    Linkshell6,
    Linkshell7,
    Linkshell8,
    /// <summary>
    /// Prefix numbers this block from 1, so ExtraChatLinkshell1 gives "/ecl1".
    /// </summary>
    ExtraChatLinkshell1,
    ExtraChatLinkshell2,
    ExtraChatLinkshell3,
    ExtraChatLinkshell4,
    ExtraChatLinkshell5,
    ExtraChatLinkshell6,
    ExtraChatLinkshell7,
    ExtraChatLinkshell8,
}

/// <summary>
/// As a worked example, Linkshell3 gives ChatType.Linkshell1 + (Linkshell3 − Linkshell1), which is
/// Linkshell3, and its prefix number is 2 + 1 = 3, giving "/l3". Tell comes back as TellOutgoing
/// and sends with "/r", so ChatTypeExt.ToInputChannel followed by ToChatType turns TellIncoming
/// into TellOutgoing.
/// </summary>
internal static class InputChannelExt
{
    /// <summary>The chat type a message sent on the channel comes back as.</summary>
    internal static ChatType ToChatType(this InputChannel channel) => channel switch
    {
        InputChannel.Tell => ChatType.TellOutgoing,
        InputChannel.Say => ChatType.Say,
        InputChannel.Party => ChatType.Party,
        InputChannel.Alliance => ChatType.Alliance,
        InputChannel.Yell => ChatType.Yell,
        InputChannel.Shout => ChatType.Shout,
        InputChannel.FreeCompany => ChatType.FreeCompany,
        InputChannel.PvpTeam => ChatType.PvpTeam,
        InputChannel.NoviceNetwork => ChatType.NoviceNetwork,
        InputChannel.CrossLinkshell1 => ChatType.CrossLinkshell1,
        >= InputChannel.CrossLinkshell2 and <= InputChannel.CrossLinkshell8
            => ChatType.CrossLinkshell2 + (channel - InputChannel.CrossLinkshell2),
        >= InputChannel.Linkshell1 and <= InputChannel.Linkshell8
            => ChatType.Linkshell1 + (channel - InputChannel.Linkshell1),
        >= InputChannel.ExtraChatLinkshell1 and <= InputChannel.ExtraChatLinkshell8
            => ChatType.ExtraChatLinkshell1 + (channel - InputChannel.ExtraChatLinkshell1),
        _ => throw new ArgumentOutOfRangeException(nameof(channel), channel, null),
    };

    /// <summary>
    /// The command that sends plain text to the channel. A tell with no usable target replies to
    /// the last partner.
    /// </summary>
    internal static string Prefix(this InputChannel channel) => channel switch
    {
        InputChannel.Tell => "/r",
        InputChannel.Say => "/s",
        InputChannel.Party => "/p",
        InputChannel.Alliance => "/a",
        InputChannel.Yell => "/y",
        InputChannel.Shout => "/sh",
        InputChannel.FreeCompany => "/fc",
        InputChannel.PvpTeam => "/pvpteam",
        InputChannel.NoviceNetwork => "/n",
        >= InputChannel.CrossLinkshell1 and <= InputChannel.CrossLinkshell8
            => $"/cwl{channel - InputChannel.CrossLinkshell1 + 1}",
        >= InputChannel.Linkshell1 and <= InputChannel.Linkshell8
            => $"/l{channel - InputChannel.Linkshell1 + 1}",
        >= InputChannel.ExtraChatLinkshell1 and <= InputChannel.ExtraChatLinkshell8
            => $"/ecl{channel - InputChannel.ExtraChatLinkshell1 + 1}",
        _ => string.Empty,
    };
}
