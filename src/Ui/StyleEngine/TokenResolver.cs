/*
 * Maps each style token to a function that derives an RGBA colour from a theme's colours. Each
 * function either returns a theme field directly or blends two colours with Lerp. The table is
 * static and shared, so every resolver instance gives the same answer for the same token and
 * theme.
 */
using IxroTra.Themes;
using Theme = IxroTra.Themes.Theme;

namespace IxroTra.Ui.StyleEngine;

internal sealed class TokenResolver
{
    // RGBA sentinels used by the resolvers below.
    private const uint White = 0xFFFFFFFFu;
    /// <summary>
    /// Alpha sits in the low byte of these RGBA values, so Black is opaque and Transparent is all
    /// zero.
    /// </summary>
    private const uint Black = 0x000000FFu;
    private const uint Transparent = 0x00000000u;

    /// <summary>
    /// Blending toward Transparent fades all four bytes toward zero, colour as well as alpha, while
    /// blending toward Black raises the low alpha byte. TextDisabled and TextFaint both resolve to
    /// TextDim.
    /// </summary>
    private static readonly Dictionary<Token, Func<ThemeColors, uint>> Resolvers = new()
    {
        [Token.WindowBg] = c => c.WindowBg,
        [Token.ChildBg] = c => c.ChildBg,
        [Token.PopupBg] = c => Lerp(c.WindowBg, Black, 0.10f),
        [Token.FrameBg] = c => c.FrameBg,
        [Token.FrameBgHovered] = c => Lerp(c.FrameBg, c.Primary, 0.15f),
        [Token.FrameBgActive] = c => Lerp(c.FrameBg, c.Primary, 0.30f),
        [Token.Border] = c => c.Border,
        [Token.BorderShadow] = c => Lerp(c.Border, Transparent, 0.5f),
        [Token.Button] = c => Lerp(c.Primary, Transparent, 0.40f),
        [Token.ButtonHovered] = c => c.PrimaryLight,
        [Token.ButtonActive] = c => c.Primary,
        [Token.Header] = c => Lerp(c.Primary, Transparent, 0.50f),
        [Token.HeaderHovered] = c => c.PrimaryLight,
        [Token.HeaderActive] = c => c.Primary,
        [Token.Tab] = c => Lerp(c.Primary, Transparent, 0.70f),
        [Token.TabHovered] = c => c.PrimaryLight,
        [Token.TabActive] = c => c.Primary,
        [Token.Text] = c => c.TextPrimary,
        [Token.TextDisabled] = c => c.TextDim,
        [Token.CheckMark] = c => c.Primary,
        [Token.ScrollbarBg] = c => Lerp(c.WindowBg, Black, 0.20f),
        [Token.ScrollbarGrab] = c => Lerp(c.Border, c.Primary, 0.30f),
        [Token.ScrollbarGrabHovered] = c => Lerp(c.Border, c.Primary, 0.60f),
        [Token.ResizeGrip] = c => Lerp(c.Border, c.Primary, 0.40f),

        [Token.AccentPrimary] = c => c.Primary,
        [Token.AccentEmber] = c => c.Accent,
        [Token.SheenWhite] = _ => 0xFFFFFF20u, // theme-invariant
        [Token.GlowOuter] = c => Lerp(c.Primary, Transparent, 0.70f),

        [Token.HonorificCrown] = c => c.Identity,

        [Token.SlipFill] = c => Lerp(c.Surface, c.Primary, 0.05f),
        [Token.SlipBorder] = c => c.Border,

        [Token.PillTell] = c => c.Accent,
        [Token.PillDefault] = c => c.Primary,

        [Token.StatusSuccess] = c => c.StatusSuccess,
        [Token.StatusDanger] = c => c.StatusDanger,
        [Token.StatusWarning] = c => c.StatusWarning,
        [Token.StatusInfo] = c => c.StatusInfo,

        [Token.SurfaceBase] = c => c.Surface,
        [Token.SurfaceRaised] = c => Lerp(c.Surface, White, 0.06f),
        [Token.SurfaceHover] = c => c.SurfaceHover,
        [Token.SurfaceActive] = c => Lerp(c.Surface, c.Primary, 0.25f),

        [Token.TextMuted] = c => c.TextMuted,
        [Token.TextFaint] = c => c.TextDim,
    };

    /// <summary>
    /// A token without an entry throws rather than falling back, so each new token needs a line in
    /// the table.
    /// </summary>
    public uint Resolve(Token token, ThemeColors theme) =>
        Resolvers.TryGetValue(token, out Func<ThemeColors, uint>? f)
            ? f(theme)
            : throw new InvalidOperationException($"Token {token} has no resolver entry. Add it to TokenResolver.Resolvers.");

    private static uint Lerp(uint from, uint to, float t)
    {
        // Clamping t keeps every blended byte between its two endpoint bytes, so the byte casts
        // below cannot wrap.
        t = Math.Clamp(t, 0f, 1f);
        byte fa = (byte)((from >> 24) & 0xFF), fb = (byte)((from >> 16) & 0xFF),
            fg = (byte)((from >> 8) & 0xFF), fr = (byte)(from & 0xFF);
        byte ta = (byte)((to >> 24) & 0xFF), tb = (byte)((to >> 16) & 0xFF),
            tg = (byte)((to >> 8) & 0xFF), tr = (byte)(to & 0xFF);
        // Each byte is blended on its own, so the result holds whatever the byte order. Example: a
        // byte of 200 blended toward 0 at t = 0.4 gives 120. Math.Round rounds halves to even, so
        // 17 toward 0 at 0.5 gives 8.
        byte a = (byte)Math.Round(fa + ((ta - fa) * t));
        byte b = (byte)Math.Round(fb + ((tb - fb) * t));
        byte grn = (byte)Math.Round(fg + ((tg - fg) * t));
        byte r = (byte)Math.Round(fr + ((tr - fr) * t));
        return ((uint)a << 24) | ((uint)b << 16) | ((uint)grn << 8) | r;
    }
}
