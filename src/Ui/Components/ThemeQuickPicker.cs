/*
 * A popup listing every built-in and custom theme, opened from the input bar's More menu. Picking
 * a row switches to that theme and saves it as the configured one, as the settings' theme picker
 * does.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine.Widgets;

namespace IxroTra.Ui.Components;

internal sealed class ThemeQuickPicker(ThemeRegistry themes, Plugin plugin)
{
    private const string PopupId = "##telrotro-theme-quick-picker";

    /// <summary>
    /// Opens the popup. Must run under the same ImGui ID stack as <see cref="Draw"/>.
    /// </summary>
    public void OpenPopup() => ImGui.OpenPopup(PopupId);

    /// <summary>Draws the popup while it is open; call every frame.</summary>
    public void Draw()
    {
        using var popup = ImRaii.Popup(PopupId);
        if (!popup) return;

        ImGui.TextDisabled(TelrotroStrings.Settings_QuickPicker_Themes_Header);
        foreach (var theme in themes.AllBuiltIns().Concat(themes.AllCustom()))
        {
            var active = string.Equals(theme.Slug, themes.Active.Slug, StringComparison.OrdinalIgnoreCase);
            if (!PopupRow.Draw($"##quick-theme-{theme.Slug}", theme.Name, active, plugin.FontManager))
                continue;

            themes.Switch(theme.Slug);
            Plugin.Config.Theme = theme.Slug;
            plugin.SaveConfig();
            ImGui.CloseCurrentPopup();
        }
    }
}
