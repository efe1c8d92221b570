/*
 * The recommended privacy settings: the channels each profile stores and how many days each
 * channel is kept when the user has set nothing else.
 */
using IxroTra.Code;

namespace IxroTra.Privacy;

internal static class PrivacyDefaults
{
    /// <summary>Tells only: the least the tell tabs need to show their history.</summary>
    internal static readonly IReadOnlyCollection<ChatType> PrivacyFirstWhitelist =
    [
        ChatType.TellIncoming, ChatType.TellOutgoing,
    ];

    /// <summary>The everyday conversation channels.</summary>
    internal static readonly IReadOnlyCollection<ChatType> CasualWhitelist =
    [
        ChatType.TellIncoming, ChatType.TellOutgoing, ChatType.Say, ChatType.Party, ChatType.CrossParty,
        ChatType.Alliance, ChatType.FreeCompany, ChatType.NoviceNetwork,
        ChatType.Linkshell1, ChatType.Linkshell2, ChatType.Linkshell3, ChatType.Linkshell4,
        ChatType.Linkshell5, ChatType.Linkshell6, ChatType.Linkshell7, ChatType.Linkshell8,
        ChatType.CrossLinkshell1, ChatType.CrossLinkshell2, ChatType.CrossLinkshell3, ChatType.CrossLinkshell4,
        ChatType.CrossLinkshell5, ChatType.CrossLinkshell6, ChatType.CrossLinkshell7, ChatType.CrossLinkshell8,
    ];

    /// <summary>Say, emotes and tells, the channels a scene is played in.</summary>
    internal static readonly IReadOnlyCollection<ChatType> RoleplayWhitelist =
    [
        ChatType.TellIncoming, ChatType.TellOutgoing, ChatType.Say, ChatType.Yell,
        ChatType.CustomEmote, ChatType.StandardEmote, ChatType.Party, ChatType.CrossParty,
    ];

    /// <summary>
    /// The recommended days per channel; a channel not listed keeps
    /// <see cref="Configuration.RetentionDefaultDays"/>.
    /// </summary>
    internal static readonly IReadOnlyDictionary<ChatType, int> DefaultRetentionDays = new Dictionary<ChatType, int>
    {
        [ChatType.TellIncoming] = 90,
        [ChatType.TellOutgoing] = 90,
        [ChatType.Shout] = 7,
        [ChatType.Yell] = 7,
        [ChatType.NoviceNetwork] = 7,
        [ChatType.StandardEmote] = 7,
    };

    /// <summary>Casual keeps passing talk in say only for a week.</summary>
    internal static readonly IReadOnlyDictionary<ChatType, int> CasualRetentionOverrides = new Dictionary<ChatType, int>
    {
        [ChatType.Say] = 7,
    };

    /// <summary>Roleplay keeps its scenes for a year.</summary>
    internal static readonly IReadOnlyDictionary<ChatType, int> RoleplayRetentionOverrides = new Dictionary<ChatType, int>
    {
        [ChatType.Say] = 365,
        [ChatType.Yell] = 365,
        [ChatType.CustomEmote] = 365,
        [ChatType.StandardEmote] = 365,
        [ChatType.TellIncoming] = 365,
        [ChatType.TellOutgoing] = 365,
    };
}
