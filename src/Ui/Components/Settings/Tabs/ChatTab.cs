/*
 * Draws the Chat settings tab as five collapsible section cards, top to bottom in the order Draw
 * calls them. Each section asks the shared SettingsWidgets helper whether its card is expanded and
 * returns early when it is not, so a collapsed card draws no rows. Every row binds a getter and a
 * setter lambda to a field of the static Plugin.Config, so the widgets read and write
 * configuration directly. The plugin instance is used only so the history toggle can re-filter the
 * open chat tabs.
 */
using Dalamud.Bindings.ImGui;
using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;

namespace IxroTra.Ui.Components.Settings.Tabs;

/// <summary>
///     The Chat settings tab, organised into section cards.
///     Every row is drawn through SettingsWidgets so each one shows the same label, info text
///     and control.
/// </summary>
internal sealed class ChatTab(Plugin plugin, TokenResolver resolver)
{
    /// <summary>
    /// Kept only to reach MessageManager from the history toggle; configuration values are reached
    /// through the static Plugin.Config instead.
    /// </summary>
    private readonly Plugin _plugin = plugin;
    /// <summary>
    /// Built once per tab and shared by every section, with its colours taken from the resolver
    /// through a SettingsPalette.
    /// </summary>
    private readonly SettingsWidgets _w = new(plugin, new SettingsPalette(resolver));

    /// <summary>
    /// The order of these calls sets the vertical order of the cards; each section checks its own
    /// expanded state, so one collapsed card does not hide the ones after it.
    /// </summary>
    public void Draw()
    {
        DrawDisplaySection();
        DrawHistorySection();
        DrawCommandHelpSection();
        DrawPluginDisclosureSection();
        DrawAutoTranslateSection();
    }

    // ===== Display =======================================================================

    private void DrawDisplaySection()
    {
        // ImGui.GetID hashes the dotted key against the current ID stack, so each card and row
        // needs a distinct key to keep its own open state and input identity.
        if (!_w.Section(ImGui.GetID("chat.display"), TelrotroStrings.Settings_Section_DisplayModes))
            return;

        _w.ToggleRow(
            ImGui.GetID("chat.display.density"),
            TelrotroStrings.Appearance_UseCompactDensity_Name,
            TelrotroStrings.Appearance_UseCompactDensity_Description,
            () => Plugin.Config.UseCompactDensity,
            v => Plugin.Config.UseCompactDensity = v);

        // Passes null for the description, so this row carries no info text, unlike its
        // neighbours.
        _w.ToggleRow(
            ImGui.GetID("chat.display.clock"),
            TelrotroStrings.Settings_Chat_Clock24_Name,
            null,
            () => Plugin.Config.Use24HourClock,
            v => Plugin.Config.Use24HourClock = v);

        _w.ToggleRow(
            ImGui.GetID("chat.display.samestamps"),
            Language.Options_HideSameTimestamps_Name,
            Language.Options_HideSameTimestamps_Description,
            () => Plugin.Config.HideSameTimestamps,
            v => Plugin.Config.HideSameTimestamps = v);

        // The last lambda turns each enum value into its shown label through Name(), and it is
        // applied to every option in the combo as well as the current value.
        _w.EnumComboRow(
            ImGui.GetID("chat.display.worldsuffix"),
            TelrotroStrings.Settings_Chat_WorldSuffix_Name,
            TelrotroStrings.Settings_Chat_WorldSuffix_Description,
            () => Plugin.Config.WorldSuffixMode,
            v => Plugin.Config.WorldSuffixMode = v,
            v => v.Name());

        _w.EnumComboRow(
            ImGui.GetID("chat.display.nameform"),
            TelrotroStrings.Settings_Chat_NameForm_Name,
            TelrotroStrings.Settings_Chat_NameForm_Description,
            () => Plugin.Config.NameFormMode,
            v => Plugin.Config.NameFormMode = v,
            v => v.Name());
    }

    // ===== History =======================================================================

    private void DrawHistorySection()
    {
        if (!_w.Section(ImGui.GetID("chat.history"), TelrotroStrings.Settings_Section_History))
            return;

        _w.ToggleRow(
            ImGui.GetID("chat.history.previoussessions"),
            TelrotroStrings.Settings_Chat_PreviousSessions_Name,
            TelrotroStrings.Settings_Chat_PreviousSessions_Description,
            () => Plugin.Config.FilterIncludePreviousSessions,
            v =>
            {
                Plugin.Config.FilterIncludePreviousSessions = v;
                // Runs after the config field is set, so FilterAllTabs sees the new value and tabs
                // already on screen are re-filtered at once instead of on their next refresh.
                _plugin.MessageManager.FilterAllTabs();
            });
    }

    // ===== Command help ===================================================================

    private void DrawCommandHelpSection()
    {
        // Passes open: false, while the Display and History cards leave that argument at its
        // default.
        if (!_w.Section(ImGui.GetID("chat.commandhelp"), TelrotroStrings.Settings_Section_CommandHelp, open: false))
            return;

        _w.EnumComboRow(
            ImGui.GetID("chat.commandhelp.side"),
            TelrotroStrings.Settings_Chat_CommandHelpSide_Name,
            TelrotroStrings.Settings_Chat_CommandHelpSide_Description,
            () => Plugin.Config.CommandHelpSide,
            v => Plugin.Config.CommandHelpSide = v,
            v => v.Name());
    }

    // ===== Plugin disclosure ==============================================================

    private void DrawPluginDisclosureSection()
    {
        if (!_w.Section(ImGui.GetID("chat.disclosure"), TelrotroStrings.Settings_Section_PluginDisclosure, open: false))
            return;

        _w.ToggleRow(
            ImGui.GetID("chat.disclosure.notify"),
            TelrotroStrings.Settings_Chat_NotifyPluginDisclosure_Name,
            TelrotroStrings.Settings_Chat_NotifyPluginDisclosure_Description,
            () => Plugin.Config.NotifyPluginDisclosure,
            v => Plugin.Config.NotifyPluginDisclosure = v);
    }

    // ===== Auto-Translate =================================================================

    private void DrawAutoTranslateSection()
    {
        if (!_w.Section(ImGui.GetID("chat.autotranslate"), TelrotroStrings.Settings_Section_AutoTranslate, open: false))
            return;

        // Changes only the SortAutoTranslate flag; nothing in this tab re-sorts or refreshes
        // anything when it flips.
        _w.ToggleRow(
            ImGui.GetID("chat.autotranslate.sort"),
            Language.Options_SortAutoTranslate_Name,
            Language.Options_SortAutoTranslate_Description,
            () => Plugin.Config.SortAutoTranslate,
            v => Plugin.Config.SortAutoTranslate = v);
    }
}
