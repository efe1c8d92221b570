/*
 * The chat types in the groups the privacy filter and the export list them by. Every chat type
 * belongs to exactly one group: whatever the conversation groups leave over is a system log.
 */
using IxroTra.Code;
using Strings = IxroTra.Resources.TelrotroStrings;

namespace IxroTra.Privacy;

internal static class ChannelGroups
{
    /// <summary>Each group's localised name (read when drawn) and its chat types.</summary>
    internal static readonly (Func<string> Name, ChatType[] Types)[] All = WithSystemLogs(
    [
        (() => Strings.Privacy_Group_DirectMessages, [ChatType.TellIncoming, ChatType.TellOutgoing]),
        (() => Strings.Privacy_Group_PartyAlliance, [ChatType.Party, ChatType.CrossParty, ChatType.Alliance, ChatType.PvpTeam]),
        (() => Strings.Privacy_Group_FreeCompany, [ChatType.FreeCompany, ChatType.FreeCompanyAnnouncement, ChatType.FreeCompanyLoginLogout]),
        (() => Strings.Privacy_Group_Linkshells,
        [
            ChatType.Linkshell1, ChatType.Linkshell2, ChatType.Linkshell3, ChatType.Linkshell4,
            ChatType.Linkshell5, ChatType.Linkshell6, ChatType.Linkshell7, ChatType.Linkshell8,
        ]),
        (() => Strings.Privacy_Group_CrossLinkshells,
        [
            ChatType.CrossLinkshell1, ChatType.CrossLinkshell2, ChatType.CrossLinkshell3, ChatType.CrossLinkshell4,
            ChatType.CrossLinkshell5, ChatType.CrossLinkshell6, ChatType.CrossLinkshell7, ChatType.CrossLinkshell8,
        ]),
        (() => Strings.Privacy_Group_ExtraChat,
        [
            ChatType.ExtraChatLinkshell1, ChatType.ExtraChatLinkshell2, ChatType.ExtraChatLinkshell3, ChatType.ExtraChatLinkshell4,
            ChatType.ExtraChatLinkshell5, ChatType.ExtraChatLinkshell6, ChatType.ExtraChatLinkshell7, ChatType.ExtraChatLinkshell8,
        ]),
        (() => Strings.Privacy_Group_PublicChat,
        [
            ChatType.Say, ChatType.Shout, ChatType.Yell, ChatType.NoviceNetwork, ChatType.CustomEmote, ChatType.StandardEmote,
        ]),
    ]);

    /// <summary>Appends the system-log group: every chat type no other group holds.</summary>
    private static (Func<string> Name, ChatType[] Types)[] WithSystemLogs((Func<string> Name, ChatType[] Types)[] groups)
    {
        var grouped = groups.SelectMany(g => g.Types).ToHashSet();
        return
        [
            .. groups,
            (() => Strings.Privacy_Group_SystemLogs, Enum.GetValues<ChatType>().Where(t => !grouped.Contains(t)).ToArray()),
        ];
    }
}
