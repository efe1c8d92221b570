/*
 * The preset tabs the tab editor offers: each a fresh tab showing a few related channels from
 * every source.
 */
using IxroTra.Code;
using IxroTra.Resources;

namespace IxroTra.Util;

internal static class TabsUtil
{
    /// <summary>Every source bit of <see cref="ChatSource"/>.</summary>
    internal const ChatSource AllSources = (ChatSource)4094;

    /// <summary>
    /// Each read of a preset property runs Preset again, so every caller gets a new Tab, and
    /// changing one leaves later reads of the same preset untouched.
    /// </summary>
    internal static Tab TelrotroParty => Preset(TelrotroStrings.Tabs_Presets_Party,
        ChatType.Party, ChatType.CrossParty, ChatType.Alliance);

    internal static Tab TelrotroFreeCompany => Preset(TelrotroStrings.Tabs_Presets_FreeCompany,
        ChatType.FreeCompany, ChatType.FreeCompanyAnnouncement, ChatType.FreeCompanyLoginLogout);

    /// <summary>
    /// Lists all sixteen linkshell channels, the eight plain and the eight cross ones, so this
    /// single tab gathers every linkshell.
    /// </summary>
    internal static Tab TelrotroLinkshell => Preset(TelrotroStrings.Tabs_Presets_Linkshell,
        ChatType.Linkshell1, ChatType.Linkshell2, ChatType.Linkshell3, ChatType.Linkshell4,
        ChatType.Linkshell5, ChatType.Linkshell6, ChatType.Linkshell7, ChatType.Linkshell8,
        ChatType.CrossLinkshell1, ChatType.CrossLinkshell2, ChatType.CrossLinkshell3, ChatType.CrossLinkshell4,
        ChatType.CrossLinkshell5, ChatType.CrossLinkshell6, ChatType.CrossLinkshell7, ChatType.CrossLinkshell8);

    internal static Tab TelrotroSystem => Preset(TelrotroStrings.Tabs_Presets_System,
        ChatType.System, ChatType.Echo, ChatType.Error, ChatType.Notice, ChatType.Urgent, ChatType.Alarm,
        ChatType.NpcAnnouncement, ChatType.LootNotice, ChatType.RetainerSale);

    internal static Tab TelrotroBeginner => Preset(TelrotroStrings.Tabs_Presets_Beginner,
        ChatType.NoviceNetwork, ChatType.NoviceNetworkSystem);

    /// <summary>
    /// Builds a tab with the given name and, for each listed type, stores the pair (AllSources,
    /// AllSources) under that type in SelectedChannels. With no types, the tab holds only its name.
    /// </summary>
    internal static Tab Preset(string name, params ChatType[] types)
    {
        var tab = new Tab { Name = name };
        foreach (var type in types)
            tab.SelectedChannels[type] = (AllSources, AllSources);
        return tab;
    }
}
