using Dalamud.Bindings.ImGui;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;


namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// Draws settings section headers with colors taken from the active theme.
/// The theme is read fresh so live recoloring still works; the color struct is recomputed only when the frame advances.
/// </summary>
internal sealed class SectionRenderer
{
    private readonly ThemeRegistry _themes;
    private readonly SettingsPalette _palette;
    private int _frame = -1;
    private SectionHeaderColors _colors;

    internal SectionRenderer(ThemeRegistry themes, TokenResolver resolver)
    {
        _themes = themes;
        _palette = new SettingsPalette(resolver);
    }


    internal bool Draw(uint key, string title, bool open = true, bool disabled = false)
    {
        if (_frame != ImGui.GetFrameCount())
        {
            _frame = ImGui.GetFrameCount();
            _colors = _palette.Section(_themes.Active.Colors);
        }
        return SectionHeader.Draw(key, title, null, _colors, open, disabled);
    }
}
