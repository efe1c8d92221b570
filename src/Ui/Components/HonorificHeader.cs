/*
 * The eyebrow band at the top of the main window that shows the local character's Honorific title
 * as a crown and «title», in the title's own colour. It takes no space while the option is off or there is no title.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using IxroTra.Integrations;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;
using IxroTra.Util;

namespace IxroTra.Ui.Components;

internal sealed class HonorificHeader
{
    private readonly HonorificService _service;
    private readonly FontManager _fonts;
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;

    public HonorificHeader(HonorificService service, FontManager fonts, ThemeRegistry themes, TokenResolver resolver)
    {
        _service = service;
        _fonts = fonts;
        _themes = themes;
        _resolver = resolver;
    }

    internal HonorificService? GetServiceForSelfTest() => _service;

    /// <summary>Draws the band across <paramref name="contentWidth"/>, with a rule under it.</summary>
    public void Draw(float contentWidth)
    {
        if (!Plugin.Config.ShowHonorificTitleInHeader || !_fonts.FontsReady || _service.CurrentTitle is not { } title)
            return;

        var theme = _themes.Active;
        var origin = ImGui.GetCursorScreenPos();
        float height = Metrics.HonorificHeight;
        var dl = ImGui.GetWindowDrawList();
        float x = origin.X + Metrics.HonorificInset;
        float y = origin.Y + Metrics.CenterY(height);
        string crown = FontAwesomeIcon.Crown.ToIconString();
        using (_fonts.FontAwesome.Push())
        {
            dl.AddText(new Vector2(x, y), ColourUtil.RgbaToAbgr(_resolver.Resolve(Token.HonorificCrown, theme.Colors)), crown);
            x += ImGui.CalcTextSize(crown).X + Metrics.HonorificBracketGap;
        }
        dl.AddText(new Vector2(x, y), HonorificTitleColor.ResolveTitleAbgr(title.Color, theme), $"«{title.Title}»");
        dl.AddRectFilled(
            new Vector2(origin.X, origin.Y + height - Metrics.StatusBorderThickness),
            new Vector2(origin.X + contentWidth, origin.Y + height),
            ColourUtil.RgbaToAbgr(theme.Colors.Border));

        ImGui.Dummy(new Vector2(contentWidth, height));
        if (ImGui.IsItemHovered())
            ImGui.SetTooltip(TelrotroStrings.ChatHeader_HonorificTitle_Tooltip);
    }
}
