/*
 * Draws the Window settings page as seven collapsible sections, each made of SettingsWidgets rows.
 * Every row is bound to a Plugin.Config field through a getter and a setter lambda. The
 * input-preview and links-and-tooltips sections start collapsed because they pass open: false; the
 * others use the helper's default. Sliders pass their allowed range as min and max. The class
 * keeps no state beyond its widget helper and never calls SaveConfig itself, so persisting these
 * edits is left to whatever the widgets or setters do.
 */
using Dalamud.Bindings.ImGui;

using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;

namespace IxroTra.Ui.Components.Settings.Tabs;

/// <summary>
/// The "Window" category: layout, window style, opacity, resize behaviour,
/// input preview, hide conditions and tooltip controls - everything that is
/// about the chat window as a window.
/// </summary>
internal sealed class WindowTab
{
    /// <summary>
    /// Parallel to LayoutLabels: index i in one matches index i in the other. This order is also
    /// the order in which the segments appear.
    /// </summary>
    private static readonly MainWindowLayoutMode[] LayoutValues =
    [
        MainWindowLayoutMode.Sidebar,
        MainWindowLayoutMode.TopTabs
    ];

    /// <summary>
    /// As an expression-bodied property it builds a new array on every access, so each draw
    /// re-reads the resource strings.
    /// </summary>
    private static string[] LayoutLabels =>
    [
        TelrotroStrings.Settings_Window_LayoutSidebar,
        TelrotroStrings.Settings_Window_LayoutTopTabs,
    ];

    /// <summary>
    /// The tab's only state; plugin and resolver are used only to construct it.
    /// </summary>
    private readonly SettingsWidgets _w;

    public WindowTab(Plugin plugin, TokenResolver resolver)
        => _w = new SettingsWidgets(plugin, new SettingsPalette(resolver));

    public void Draw()
    {
        // ---------------------------------------------------------------- Layout
        if (_w.Section(
                ImGui.GetID("window.layout"u8),
                TelrotroStrings.Settings_Section_LayoutMode))
        {
            // A new layout mode must be added to both LayoutValues and LayoutLabels at the same
            // position, or labels and values will drift apart.
            _w.SegmentRow(
                ImGui.GetID("window.layout.mode"u8),
                TelrotroStrings.Settings_Window_TabPlacement_Name,
                TelrotroStrings.Settings_Window_TabPlacement_Description,
                LayoutValues,
                LayoutLabels,
                () => Plugin.Config.MainWindowLayoutMode,
                v => Plugin.Config.MainWindowLayoutMode = v);
        }

        // ---------------------------------------------------------------- Window style
        if (_w.Section(
                ImGui.GetID("window.style"u8),
                TelrotroStrings.Settings_ThemeAndLayout_WindowStyle_Heading))
        {
            // These two toggles control the main window's title bar and the pop-out title bar
            // separately.
            _w.ToggleRow(
                ImGui.GetID("window.style.titlebar"u8),
                TelrotroStrings.Settings_Window_TitleBar_Name,
                description: null,
                () => Plugin.Config.ShowTitleBar,
                v => Plugin.Config.ShowTitleBar = v);

            _w.ToggleRow(
                ImGui.GetID("window.style.popouttitlebar"u8),
                TelrotroStrings.Settings_Window_PopoutTitleBar_Name,
                description: null,
                () => Plugin.Config.ShowPopOutTitleBar,
                v => Plugin.Config.ShowPopOutTitleBar = v);

            // The description is a resource format string filled with a fixed argument, rather
            // than a plain resource string.
            _w.ToggleRow(
                ImGui.GetID("window.style.statusbar"u8),
                TelrotroStrings.Settings_Window_StatusBar_Name,
                string.Format(TelrotroStrings.Settings_SuggestedBy, "Robin ^.^"),
                () => Plugin.Config.ShowStatusBar,
                v => Plugin.Config.ShowStatusBar = v);

            // This row has no description; only the name is shown.
            _w.ToggleRow(
                ImGui.GetID("window.style.hidebutton"u8),
                Language.Options_ShowHideButton_Name,
                description: null,
                () => Plugin.Config.ShowHideButton,
                v => Plugin.Config.ShowHideButton = v);
        }

        // ---------------------------------------------------------------- Opacity
        if (_w.Section(
                ImGui.GetID("window.opacity"u8),
                TelrotroStrings.Settings_Section_Opacity))
        {
            // Both opacity sliders stop at 0.10, so they cannot drive the window fully
            // transparent.
            _w.SliderFloatRow(
                ImGui.GetID("window.opacity.active"u8),
                TelrotroStrings.Theme_WindowOpacity_Label,
                description: null,
                () => Plugin.Config.WindowOpacity,
                v => Plugin.Config.WindowOpacity = v,
                min: 0.10f,
                max: 1.00f);

            // A separate value from the one above, with the same 0.10–1.00 range.
            _w.SliderFloatRow(
                ImGui.GetID("window.opacity.inactive"u8),
                TelrotroStrings.Settings_ThemeAndLayout_WindowOpacityInactive_Name,
                TelrotroStrings.Settings_ThemeAndLayout_WindowOpacityInactive_Description,
                () => Plugin.Config.WindowOpacityInactive,
                v => Plugin.Config.WindowOpacityInactive = v,
                min: 0.10f,
                max: 1.00f);
        }

        // ---------------------------------------------------------------- Resize behaviour
        if (_w.Section(
                ImGui.GetID("window.resize"u8),
                TelrotroStrings.Settings_Section_ResizeBehaviour))
        {
            // Moving and resizing are separate flags, so either can be locked on its own.
            _w.ToggleRow(
                ImGui.GetID("window.resize.move"u8),
                TelrotroStrings.Settings_Window_AllowMove_Name,
                description: null,
                () => Plugin.Config.CanMove,
                v => Plugin.Config.CanMove = v);

            _w.ToggleRow(
                ImGui.GetID("window.resize.resize"u8),
                TelrotroStrings.Settings_Window_AllowResize_Name,
                description: null,
                () => Plugin.Config.CanResize,
                v => Plugin.Config.CanResize = v);

            // The threshold is a whole number of pixels, limited to 200–800.
            _w.SliderIntRow(
                ImGui.GetID("window.resize.threshold"u8),
                TelrotroStrings.Settings_Window_SidebarThreshold_Name,
                TelrotroStrings.Settings_Window_SidebarThreshold_Description,
                () => Plugin.Config.SidebarAutoSwitchThresholdPx,
                v => Plugin.Config.SidebarAutoSwitchThresholdPx = v,
                min: 200,
                max: 800);
        }

        // ---------------------------------------------------------------- Input preview
        if (_w.Section(
                ImGui.GetID("window.preview"u8),
                TelrotroStrings.Settings_Section_InputPreview,
                open: false))
        {
            // The combo labels come from each enum value's Name(), so the choices follow the
            // enum's values.
            _w.EnumComboRow(
                ImGui.GetID("window.preview.position"u8),
                TelrotroStrings.Settings_Window_PreviewPosition_Name,
                description: null,
                () => Plugin.Config.PreviewPosition,
                v => Plugin.Config.PreviewPosition = v,
                v => v.Name());

            // This toggle is separate from the minimum below; the two settings are stored and
            // edited independently.
            _w.ToggleRow(
                ImGui.GetID("window.preview.onlyif"u8),
                TelrotroStrings.Settings_Window_PreviewOnlyTyping_Name,
                description: null,
                () => Plugin.Config.OnlyPreviewIf,
                v => Plugin.Config.OnlyPreviewIf = v);

            // The value is an integer from 0 to 20.
            _w.SliderIntRow(
                ImGui.GetID("window.preview.minimum"u8),
                Language.Options_PreviewMinimum_Name,
                Language.Options_PreviewMinimum_Description,
                () => Plugin.Config.PreviewMinimum,
                v => Plugin.Config.PreviewMinimum = v,
                min: 0,
                max: 20);
        }

        // ---------------------------------------------------------------- Hide conditions
        if (_w.Section(
                ImGui.GetID("window.hide"u8),
                TelrotroStrings.Settings_Section_Hide))
        {
            // The section holds seven independent toggles. Four of their descriptions are format
            // strings filled with the same fixed argument, and the rest are plain resource
            // strings.
            _w.ToggleRow(
                ImGui.GetID("window.hide.chat"u8),
                Language.Options_HideChat_Name,
                Language.Options_HideChat_Description,
                () => Plugin.Config.HideChat,
                v => Plugin.Config.HideChat = v);

            // The description is a format string, filled with the same argument used by the other
            // formatted hide rows.
            _w.ToggleRow(
                ImGui.GetID("window.hide.uihidden"u8),
                Language.Options_HideWhenUiHidden_Name,
                string.Format(Language.Options_HideWhenUiHidden_Description, "IxroTra"),
                () => Plugin.Config.HideWhenUiHidden,
                v => Plugin.Config.HideWhenUiHidden = v);

            _w.ToggleRow(
                ImGui.GetID("window.hide.loading"u8),
                Language.Options_HideInLoadingScreens_Name,
                string.Format(Language.Options_HideInLoadingScreens_Description, "IxroTra"),
                () => Plugin.Config.HideInLoadingScreens,
                v => Plugin.Config.HideInLoadingScreens = v);

            _w.ToggleRow(
                ImGui.GetID("window.hide.newgameplus"u8),
                Language.Options_HideInNewGamePlusMenu_Name,
                Language.Options_HideInNewGamePlusMenu_Description,
                () => Plugin.Config.HideInNewGamePlusMenu,
                v => Plugin.Config.HideInNewGamePlusMenu = v);

            _w.ToggleRow(
                ImGui.GetID("window.hide.cutscenes"u8),
                Language.Options_HideDuringCutscenes_Name,
                string.Format(Language.Options_HideDuringCutscenes_Description, "IxroTra"),
                () => Plugin.Config.HideDuringCutscenes,
                v => Plugin.Config.HideDuringCutscenes = v);

            // Uses a plain description string with no format argument.
            _w.ToggleRow(
                ImGui.GetID("window.hide.battle"u8),
                Language.Options_HideInBattle_Name,
                Language.Options_HideInBattle_Description,
                () => Plugin.Config.HideInBattle,
                v => Plugin.Config.HideInBattle = v);

            _w.ToggleRow(
                ImGui.GetID("window.hide.notloggedin"u8),
                Language.Options_HideWhenNotLoggedIn_Name,
                string.Format(Language.Options_HideWhenNotLoggedIn_Description, "IxroTra"),
                () => Plugin.Config.HideWhenNotLoggedIn,
                v => Plugin.Config.HideWhenNotLoggedIn = v);
        }

        // ---------------------------------------------------------------- Links & tooltips
        if (_w.Section(
                ImGui.GetID("window.tooltips"u8),
                TelrotroStrings.Settings_Section_LinksTooltips,
                open: false))
        {
            // The description is formatted the same way as the formatted hide-condition rows.
            _w.ToggleRow(
                ImGui.GetID("window.tooltips.native"u8),
                Language.Options_NativeItemTooltips_Name,
                string.Format(Language.Options_NativeItemTooltips_Description, "IxroTra"),
                () => Plugin.Config.NativeItemTooltips,
                v => Plugin.Config.NativeItemTooltips = v);

            // The slider works in whole pixels from 0 to 200. Any fractional stored offset is
            // dropped on read (12.7 shows as 12), and the int from the setter is converted back to
            // the stored type.
            _w.SliderIntRow(
                ImGui.GetID("window.tooltips.offset"u8),
                Language.Options_TooltipOffset_Name,
                Language.Options_TooltipOffset_Desc,
                () => (int)Plugin.Config.TooltipOffset,
                v => Plugin.Config.TooltipOffset = v,
                min: 0,
                max: 200);
        }
    }
}
