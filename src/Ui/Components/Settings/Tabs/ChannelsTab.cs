/*
 * Draws the Channels settings tab as four collapsible sections: the tab editor, automatic tell
 * tabs, tell auto-open behaviour and sidebar width. Most rows bind a getter and setter straight to
 * Plugin.Config, so changes apply as the controls move, while tab edits are held by TabEditor
 * until CommitEdits runs. Section and row IDs are hashed from fixed strings with ImGui.GetID, so
 * they stay stable when the localized labels change.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;

namespace IxroTra.Ui.Components.Settings.Tabs;

internal sealed class ChannelsTab
{
    private readonly SettingsWidgets _w;
    private readonly TabEditor _editor;
    private readonly WidgetPalette _palette;

    public ChannelsTab(Plugin plugin, TokenResolver resolver)
    {
        // Rows are styled through a SettingsPalette over the shared TokenResolver; a separate
        // WidgetPalette built from the same resolver supplies the danger colour for the busy hint.
        _w = new SettingsWidgets(plugin, new SettingsPalette(resolver));
        _editor = new TabEditor(plugin);
        _palette = new WidgetPalette(resolver);
    }

    /// <summary>
    /// Values and labels are parallel arrays matched by index, so a new mode needs an entry in both
    /// at the same position.
    /// </summary>
    private static readonly TellAutoOpenMode[] TellOpenValues = [TellAutoOpenMode.Sidebar, TellAutoOpenMode.Popout];
    /// <summary>
    /// Expression-bodied, so the labels are read again from the string resources on each access
    /// instead of being cached.
    /// </summary>
    private static string[] TellOpenLabels =>
    [
        TelrotroStrings.Settings_Channels_TellAutoOpen_MainWindow,
        TelrotroStrings.Settings_Channels_TellAutoOpen_Popout,
    ];

    /// <summary>Writes back the tab editor's pending edits and saves them.</summary>
    public void CommitEdits() => _editor.CommitEdits();

    public void Draw()
    {
        // open: true is the initial expanded state; the editor draws only while the section is
        // open.
        if (_w.Section(ImGui.GetID("channels.tabs"), Language.Options_Tabs_Tab, open: true))
            _editor.Draw();

        if (_w.Section(ImGui.GetID("channels.autotell"), TelrotroStrings.Settings_Section_AutoTellTabs, open: true))
        {
            _w.ToggleRow(ImGui.GetID("channels.autotell.enable"), TelrotroStrings.ChatLog_AutoTellTabs_Enable_Name, TelrotroStrings.ChatLog_AutoTellTabs_Enable_Description,
                () => Plugin.Config.EnableAutoTellTabs, v => Plugin.Config.EnableAutoTellTabs = v);
            // The tell tab limit slider spans 1 to 50; the history preload slider below spans 0 to
            // 200.
            _w.SliderIntRow(ImGui.GetID("channels.autotell.limit"), TelrotroStrings.ChatLog_AutoTellTabs_Limit_Name, TelrotroStrings.ChatLog_AutoTellTabs_Limit_Description,
                () => Plugin.Config.AutoTellTabsLimit, v => Plugin.Config.AutoTellTabsLimit = v, 1, 50);
            _w.ToggleRow(ImGui.GetID("channels.autotell.compact"), TelrotroStrings.ChatLog_AutoTellTabs_Compact_Name, TelrotroStrings.ChatLog_AutoTellTabs_Compact_Description,
                () => Plugin.Config.AutoTellTabsCompactDisplay, v => Plugin.Config.AutoTellTabsCompactDisplay = v);
            _w.SliderIntRow(ImGui.GetID("channels.autotell.preload"), TelrotroStrings.Privacy_AutoTellTabs_Preload_Name, TelrotroStrings.Privacy_AutoTellTabs_Preload_Description,
                () => Plugin.Config.AutoTellTabsHistoryPreload, v => Plugin.Config.AutoTellTabsHistoryPreload = v, 0, 200);
            _w.ToggleRow(ImGui.GetID("channels.autotell.greeted"), TelrotroStrings.ChatLog_AutoTellTabs_GreetedToggle_Name, TelrotroStrings.ChatLog_AutoTellTabs_GreetedToggle_Description,
                () => Plugin.Config.AutoTellTabsShowGreetedToggle, v => Plugin.Config.AutoTellTabsShowGreetedToggle = v);
            ImGui.Spacing();
            ImGui.TextWrapped(TelrotroStrings.ChatLog_AutoTellTabs_ConflictHint);
        }

        if (_w.Section(ImGui.GetID("channels.autoopen"), TelrotroStrings.Settings_Section_TellAutoOpen, open: true))
        {
            // The getter maps any stored mode other than Popout to Sidebar, so the two-option
            // control always shows one of its options even if the config holds another
            // TellAutoOpenMode value.
            _w.SegmentRow(ImGui.GetID("channels.autoopen.mode"), TelrotroStrings.Settings_Channels_TellAutoOpenMode_Name, TelrotroStrings.Settings_Channels_TellAutoOpenMode_Description,
                TellOpenValues, TellOpenLabels,
                () => Plugin.Config.TellAutoOpenMode == TellAutoOpenMode.Popout ? TellAutoOpenMode.Popout : TellAutoOpenMode.Sidebar,
                v => Plugin.Config.TellAutoOpenMode = v);
            // The busy hint appears only while the stored mode is exactly Popout.
            if (Plugin.Config.TellAutoOpenMode == TellAutoOpenMode.Popout)
            {
                ImGui.Spacing();
                // Text colour comes from the StatusDanger token of the active theme, packed by
                // _palette.Abgr; the using scope pops it after the hint.
                using (ImRaii.PushColor(ImGuiCol.Text, _palette.Abgr(Token.StatusDanger, Plugin.Instance.ThemeRegistry.Active.Colors)))
                {
                    ImGui.TextWrapped(TelrotroStrings.Settings_Channels_TellAutoOpen_BusyHint);
                }
            }
            _w.ToggleRow(ImGui.GetID("channels.autoopen.switch"), TelrotroStrings.Settings_Channels_TellSwitchAlways_Name, TelrotroStrings.Settings_Channels_TellSwitchAlways_Description,
                () => Plugin.Config.TellAutoOpenSwitchAlways, v => Plugin.Config.TellAutoOpenSwitchAlways = v);
        }

        // open: false keeps this section collapsed at first; the width slider spans 130 to 300.
        if (_w.Section(ImGui.GetID("channels.sidebar"), TelrotroStrings.Settings_Section_Sidebar, open: false))
        {
            _w.SliderIntRow(ImGui.GetID("channels.sidebar.width"), TelrotroStrings.Settings_ThemeAndLayout_SidebarWidth_Name, TelrotroStrings.Settings_ThemeAndLayout_SidebarWidth_Description,
                () => Plugin.Config.SidebarWidth, v => Plugin.Config.SidebarWidth = v, 130, 300);
        }
    }
}
