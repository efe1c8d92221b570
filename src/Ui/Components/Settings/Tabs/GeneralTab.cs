/*
 * Draws the General settings page as three collapsible sections built with a shared
 * SettingsWidgets helper: behaviour, keybinds and notifications. Rows read config values through
 * getter lambdas and write them back through setter lambdas on Plugin.Config. The language combo
 * uses an order computed once per process. Picking a language runs a fixed sequence: write the
 * config, add any glyph ranges the language needs, save, notify the plugin, then rebuild fonts.
 * Keybind and keybind-mode changes call SaveConfig themselves, right when they happen.
 */
using System;
using System.Linq;
using System.Numerics;

using Dalamud.Bindings.ImGui;

using IxroTra.Resources;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings.Tabs;

/// <summary>
/// "General" category: language override, keybinds, and notifications.
/// </summary>
internal sealed class GeneralTab
{
    /// <summary>
    /// Used only for SaveConfig and for the LanguageChanged notification after a language pick.
    /// </summary>
    private readonly Plugin _plugin;
    private readonly SettingsWidgets _w;
    /// <summary>
    /// Used only to rebuild fonts after the language changes.
    /// </summary>
    private readonly FontManager _fonts;

    public GeneralTab(Plugin plugin, FontManager fonts, TokenResolver resolver)
    {
        _plugin = plugin;
        // Each tab builds and owns its own widget helper, with a palette drawn from the shared
        // token resolver.
        _w = new SettingsWidgets(plugin, new SettingsPalette(resolver));
        _fonts = fonts;
    }

    // Ordered once at startup -- keeps the combo stable and avoids a per-frame
    // sort/Array alloc; locale comparison of native names (mixed Latin/Japanese).
    private static readonly LanguageOverride[] LanguageOrder = BuildLanguageOrder();

    /// <summary>
    /// Puts None first, then every other value sorted by display name under the culture current
    /// when the type initialises. With hypothetical names "Zeta" and "Alpha", the result is [None,
    /// Alpha, Zeta]. A later culture change does not reorder the array.
    /// </summary>
    private static LanguageOverride[] BuildLanguageOrder()
    {
        var ordered = Enum.GetValues<LanguageOverride>()
            .Where(l => l != LanguageOverride.None)
            .OrderBy(l => l.Name(), StringComparer.CurrentCulture);
        // Prepending None keeps it at index 0 whatever its own name would sort to.
        return Enumerable.Repeat(LanguageOverride.None, 1).Concat(ordered).ToArray();
    }

    public void Draw()
    {
        // ---------------------------------------------------------------- Behaviour
        // Reduce motion lives here (not Appearance): it's a motion policy the
        // style engine consults every frame, not just a visual preference.
        if (_w.Section(
                ImGui.GetID("general.behaviour"u8),
                TelrotroStrings.Settings_Section_Behaviour))
        {
            _w.ToggleRow(
                ImGui.GetID("general.behaviour.reducemotion"u8),
                TelrotroStrings.Settings_ThemeAndLayout_ReduceMotion_Name,
                TelrotroStrings.Settings_ThemeAndLayout_ReduceMotion_Description,
                () => Plugin.Config.ReduceMotion,
                v => Plugin.Config.ReduceMotion = v);
            // The language picker sits inside the behaviour section, so it is hidden whenever that
            // section is collapsed.
            DrawLanguagePicker();
        }

        // ---------------------------------------------------------------- Keybinds
        if (_w.Section(
                ImGui.GetID("general.keybinds"u8),
                TelrotroStrings.Settings_Section_Keybinds))
        {
            ImGui.TextDisabled(TelrotroStrings.Settings_Keybinds_Hint);

            DrawKeybind(
                TelrotroStrings.Settings_Keybinds_CycleNext,
                nameof(Plugin.Config.ChatTabForward),
                () => Plugin.Config.ChatTabForward,
                v => Plugin.Config.ChatTabForward = v);

            DrawKeybind(
                TelrotroStrings.Settings_Keybinds_CyclePrevious,
                nameof(Plugin.Config.ChatTabBackward),
                () => Plugin.Config.ChatTabBackward,
                v => Plugin.Config.ChatTabBackward = v);

            // Drawn after both key inputs so the mode combo ends the keybinds section.
            DrawKeybindModePicker();
        }

        // ---------------------------------------------------------------- Notifications
        if (_w.Section(
                ImGui.GetID("general.notifications"u8),
                TelrotroStrings.Settings_Section_Notifications))
        {
            _w.ToggleRow(
                ImGui.GetID("general.notifications.failedtell"u8),
                TelrotroStrings.Settings_Chat_NotifyFailedTell_Name,
                TelrotroStrings.Settings_Chat_NotifyFailedTell_Description,
                () => Plugin.Config.NotifyFailedTell,
                v => Plugin.Config.NotifyFailedTell = v);

            _w.ToggleRow(
                ImGui.GetID("general.notifications.sounds"u8),
                Language.Options_PlaySounds_Name,
                Language.Options_PlaySounds_Description,
                () => Plugin.Config.PlaySounds,
                v => Plugin.Config.PlaySounds = v);

            // Only the range 0.0–1.0 is offered; this row has no description text.
            _w.SliderFloatRow(
                ImGui.GetID("general.notifications.volume"u8),
                TelrotroStrings.Settings_General_CustomSoundVolume_Name,
                description: null,
                () => Plugin.Config.CustomSoundVolume,
                v => Plugin.Config.CustomSoundVolume = v,
                min: 0.0f,
                max: 1.0f);
        }
    }

    // ---------------------------------------------------------------- Sections

    private void DrawLanguagePicker()
    {
        var currentLanguage = Plugin.Config.LanguageOverride;
        // Yields -1 if the stored value is not in LanguageOrder, and the combo then shows no
        // selection.
        var selected = Array.IndexOf(LanguageOrder, currentLanguage);

        // labels runs parallel to LanguageOrder, so combo index i always means LanguageOrder[i].
        var labels = new string[LanguageOrder.Length];
        for (var i = 0; i < LanguageOrder.Length; i++)
            labels[i] = LanguageOrder[i].Name();

        _w.Row(
            ImGui.GetID("general.behaviour.language"u8),
            Language.Options_Language_Name,
            TelrotroStrings.Settings_General_Language_Description,
            ctx =>
            {
                ImGui.SetNextItemWidth(ctx.ControlWidth);
                // Combo returns true only on a user pick; the bounds check keeps a bad index from
                // reaching the array.
                if (ImGui.Combo("##hc-language", ref selected, labels, labels.Length)
                    && selected >= 0 && selected < LanguageOrder.Length)
                    ApplyLanguage(LanguageOrder[selected]);
            });
    }

    private void ApplyLanguage(LanguageOverride picked)
    {
        // Re-picking the current language skips the save, the notification and the font rebuild.
        if (picked == Plugin.Config.LanguageOverride)
            return;

        Plugin.Config.LanguageOverride = picked;

        // Make the picked language's required glyph range(s) available (ticked,
        // and therefore rebuilt/applied below) as soon as it's selected.
        var required = picked.RequiredGlyphRanges();
        // HasFlag is true only when every bit of required is already set. A required value of 0
        // means no extra range is needed.
        if (required != 0
            && !Plugin.Config.ExtraGlyphRanges.HasFlag(required))
        {
            // OR adds the missing bits without clearing ranges the user ticked. For example,
            // existing bit 1 plus required bit 2 gives 3.
            Plugin.Config.ExtraGlyphRanges |= required;
        }

        // One save persists both the language and any glyph-range change.
        _plugin.SaveConfig();

        // Always push the resolved language so the change takes effect at once.
        _plugin.LanguageChanged(Plugin.Interface.UiLanguage);

        // Rebuilds fonts even when no glyph range was added.
        _fonts.RebuildDelegateFonts();
    }

    private void DrawKeybindModePicker()
    {
        var values = Enum.GetValues<KeybindMode>();
        var currentMode = Plugin.Config.KeybindMode;
        // values is in enum declaration order, and labels below is parallel to it.
        var selected = Array.IndexOf(values, currentMode);

        var labels = new string[values.Length];
        for (var i = 0; i < values.Length; i++)
            labels[i] = values[i].Name();

        // The description is the tooltip of the mode stored before this frame's pick, so a new
        // mode shows its own tooltip from the next frame.
        _w.Row(
            ImGui.GetID("general.keybinds.mode"u8),
            Language.Options_KeybindMode_Name,
            Plugin.Config.KeybindMode.Tooltip(),
            ctx =>
            {
                ImGui.SetNextItemWidth(ctx.ControlWidth);
                if (ImGui.Combo("##hc-keybindmode", ref selected, labels, labels.Length)
                    && selected >= 0 && selected < values.Length)
                {
                    Plugin.Config.KeybindMode = values[selected];
                    _plugin.SaveConfig();
                }
            });
    }

    /// <summary>
    /// id is the config property's name and serves as the input's ImGui id. A change is detected by
    /// reference, so KeybindInput must hand back a different object; an in-place edit of the same
    /// instance would be neither set nor saved.
    /// </summary>
    private void DrawKeybind(
        string label,
        string id,
        Func<ConfigKeyBind> get,
        Action<ConfigKeyBind> set)
    {
        ImGui.TextUnformatted(label);
        // A width of -1 makes the input fill the rest of the row.
        ImGui.SetNextItemWidth(-1);

        var keybind = get();
        var originalValue = keybind;
        ImGuiUtil.KeybindInput(id, ref keybind);
        if (!ReferenceEquals(originalValue, keybind))
        {
            set(keybind);
            _plugin.SaveConfig();
        }
    }
}
