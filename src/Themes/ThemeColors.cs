/*
 * The twenty-one colours of a theme, each a packed RGBA value (0xRRGGBBAA). The slots and their
 * order are the ones ThemeAbgrCache holds, so ToAbgrCache converts one to the other slot by slot.
 */
using IxroTra.Util;

namespace IxroTra.Themes;

/// <summary>
/// Brand primary and accent ramps, the identity (crown and title-bar) colour, the surfaces, the
/// border, three text levels and four status colours. Edited copies are made with a
/// with-expression.
/// </summary>
public sealed record ThemeColors(
    uint PrimaryDark, uint Primary, uint PrimaryLight, uint PrimaryGlow,
    uint AccentDark, uint Accent, uint AccentLight, uint Identity,
    uint WindowBg, uint ChildBg, uint FrameBg, uint Surface, uint SurfaceHover, uint Border,
    uint TextPrimary, uint TextMuted, uint TextDim,
    uint StatusSuccess, uint StatusDanger, uint StatusWarning, uint StatusInfo)
{
    /// <summary>The same colours converted to ABGR, in the cache's parameter order.</summary>
    internal ThemeAbgrCache ToAbgrCache() => new(
        PrimaryDark.RgbaToAbgr(), Primary.RgbaToAbgr(), PrimaryLight.RgbaToAbgr(), PrimaryGlow.RgbaToAbgr(),
        AccentDark.RgbaToAbgr(), Accent.RgbaToAbgr(), AccentLight.RgbaToAbgr(), Identity.RgbaToAbgr(),
        WindowBg.RgbaToAbgr(), ChildBg.RgbaToAbgr(), FrameBg.RgbaToAbgr(), Surface.RgbaToAbgr(), SurfaceHover.RgbaToAbgr(), Border.RgbaToAbgr(),
        TextPrimary.RgbaToAbgr(), TextMuted.RgbaToAbgr(), TextDim.RgbaToAbgr(),
        StatusSuccess.RgbaToAbgr(), StatusDanger.RgbaToAbgr(), StatusWarning.RgbaToAbgr(), StatusInfo.RgbaToAbgr());
}
