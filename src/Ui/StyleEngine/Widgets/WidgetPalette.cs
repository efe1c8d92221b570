using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine.Widgets;

/// <summary>
/// Resolves theme tokens to the ABGR colours the widgets draw with.
/// </summary>
internal sealed class WidgetPalette {
    private readonly TokenResolver _resolver;

    public WidgetPalette(TokenResolver resolver) {
        _resolver = resolver;
    }

    internal uint Abgr(Token token, ThemeColors colors) => ColourUtil.RgbaToAbgr(_resolver.Resolve(token, colors));

    /// <summary>
    /// The token's colour with its alpha scaled - the disabled dimming in one place.
    /// </summary>
    internal uint Abgr(Token token, ThemeColors colors, float alpha) {
        var abgr = Abgr(token, colors);
        var a = (uint)Math.Clamp(MathF.Round(((abgr >> 24) & 0xFFu) * alpha), 0f, 255f);

        return (abgr & 0x00FFFFFFu) | (a << 24);
    }
}
