/*
 * Holds twenty-one packed 32-bit theme colors in a readonly record struct and blends two such sets
 * for animated theme changes. Instances are built through the all-colors constructor or object
 * initializers, and are read back through properties or the hand-written Deconstruct, which uses
 * the same parameter order. ThemeAbgrCacheLerp.Lerp takes a from snapshot, a to snapshot and a
 * progress value, and returns a new snapshot without changing either input.
 */
using System;

namespace IxroTra.Themes;

// Pre-packed ABGR forms of every theme-derived color the plugin passes to ImGui, so per-frame code
// that needs a uint color can read a property instead of re-walking the palette and chat-type tables.
// Being a readonly value type, a copy handed out stays a consistent snapshot.
public readonly record struct ThemeAbgrCache : IEquatable<ThemeAbgrCache> {
    /// <summary>
    /// Properties are init-only, so a changed set is made with a with-expression or a new instance
    /// rather than by assignment.
    /// </summary>
    public uint PrimaryDark { get; init; }
    public uint Primary { get; init; }
    public uint PrimaryLight { get; init; }
    public uint PrimaryGlow { get; init; }

    public uint AccentDark { get; init; }
    public uint Accent { get; init; }
    public uint AccentLight { get; init; }
    public uint Identity { get; init; }

    public uint WindowBg { get; init; }
    public uint ChildBg { get; init; }
    public uint FrameBg { get; init; }
    public uint Surface { get; init; }
    public uint SurfaceHover { get; init; }
    public uint Border { get; init; }

    public uint TextPrimary { get; init; }
    public uint TextMuted { get; init; }
    public uint TextDim { get; init; }

    public uint StatusSuccess { get; init; }
    public uint StatusDanger { get; init; }
    public uint StatusWarning { get; init; }
    public uint StatusInfo { get; init; }

    // Public constructor taking every color, so instances can be built directly (e.g. by the lerp path).
    public ThemeAbgrCache(
        uint PrimaryDark, uint Primary, uint PrimaryLight, uint PrimaryGlow,
        uint AccentDark, uint Accent, uint AccentLight, uint Identity,
        uint WindowBg, uint ChildBg, uint FrameBg, uint Surface, uint SurfaceHover, uint Border,
        uint TextPrimary, uint TextMuted, uint TextDim,
        uint StatusSuccess, uint StatusDanger, uint StatusWarning, uint StatusInfo) {
        // The parameters share the property names, so the this. qualifier is required; without it
        // each statement would assign a parameter to itself and leave the property at its default
        // of zero.
        this.PrimaryDark = PrimaryDark; this.Primary = Primary; this.PrimaryLight = PrimaryLight; this.PrimaryGlow = PrimaryGlow;
        this.AccentDark = AccentDark; this.Accent = Accent; this.AccentLight = AccentLight; this.Identity = Identity;
        this.WindowBg = WindowBg; this.ChildBg = ChildBg; this.FrameBg = FrameBg; this.Surface = Surface; this.SurfaceHover = SurfaceHover; this.Border = Border;
        this.TextPrimary = TextPrimary; this.TextMuted = TextMuted; this.TextDim = TextDim;
        this.StatusSuccess = StatusSuccess; this.StatusDanger = StatusDanger; this.StatusWarning = StatusWarning; this.StatusInfo = StatusInfo;
    }

    public void Deconstruct(
        out uint PrimaryDark, out uint Primary, out uint PrimaryLight, out uint PrimaryGlow,
        out uint AccentDark, out uint Accent, out uint AccentLight, out uint Identity,
        out uint WindowBg, out uint ChildBg, out uint FrameBg, out uint Surface, out uint SurfaceHover, out uint Border,
        out uint TextPrimary, out uint TextMuted, out uint TextDim,
        out uint StatusSuccess, out uint StatusDanger, out uint StatusWarning, out uint StatusInfo) {
        // Outputs follow the constructor's parameter order, so a positional deconstruction of a
        // snapshot lines up one-to-one with its construction, and both lists must change together
        // when a color is added.
        PrimaryDark = this.PrimaryDark; Primary = this.Primary; PrimaryLight = this.PrimaryLight; PrimaryGlow = this.PrimaryGlow;
        AccentDark = this.AccentDark; Accent = this.Accent; AccentLight = this.AccentLight; Identity = this.Identity;
        WindowBg = this.WindowBg; ChildBg = this.ChildBg; FrameBg = this.FrameBg; Surface = this.Surface; SurfaceHover = this.SurfaceHover; Border = this.Border;
        TextPrimary = this.TextPrimary; TextMuted = this.TextMuted; TextDim = this.TextDim;
        StatusSuccess = this.StatusSuccess; StatusDanger = this.StatusDanger; StatusWarning = this.StatusWarning; StatusInfo = this.StatusInfo;
    }
}

// Blend two snapshots channel by channel in ABGR space - each channel byte is read directly via shifts/
// masks rather than allocating Vector4 intermediates and reconverting. Pure function; safe on any
// thread. t clamps to [0, 1] so callers don't need to guard.
internal static class ThemeAbgrCacheLerp {
    /// <summary>
    /// Every color is blended with the same t. The arguments are passed by position, and since all
    /// 21 are uint, two lines in the wrong order would still compile and silently swap those
    /// colors.
    /// </summary>
    public static ThemeAbgrCache Lerp(ThemeAbgrCache from, ThemeAbgrCache to, float t) {
        // Clamping keeps each blended channel between its two endpoint bytes, so the later byte
        // cast cannot wrap. A t of 1.3 becomes 1 and every channel equals the to value exactly,
        // while a t of 0 returns the from values.
        t = Math.Clamp(t, 0f, 1f);
        return new ThemeAbgrCache(
            LerpAbgr(from.PrimaryDark, to.PrimaryDark, t),
            LerpAbgr(from.Primary, to.Primary, t),
            LerpAbgr(from.PrimaryLight, to.PrimaryLight, t),
            LerpAbgr(from.PrimaryGlow, to.PrimaryGlow, t),
            LerpAbgr(from.AccentDark, to.AccentDark, t),
            LerpAbgr(from.Accent, to.Accent, t),
            LerpAbgr(from.AccentLight, to.AccentLight, t),
            LerpAbgr(from.Identity, to.Identity, t),
            LerpAbgr(from.WindowBg, to.WindowBg, t),
            LerpAbgr(from.ChildBg, to.ChildBg, t),
            LerpAbgr(from.FrameBg, to.FrameBg, t),
            LerpAbgr(from.Surface, to.Surface, t),
            LerpAbgr(from.SurfaceHover, to.SurfaceHover, t),
            LerpAbgr(from.Border, to.Border, t),
            LerpAbgr(from.TextPrimary, to.TextPrimary, t),
            LerpAbgr(from.TextMuted, to.TextMuted, t),
            LerpAbgr(from.TextDim, to.TextDim, t),
            LerpAbgr(from.StatusSuccess, to.StatusSuccess, t),
            LerpAbgr(from.StatusDanger, to.StatusDanger, t),
            LerpAbgr(from.StatusWarning, to.StatusWarning, t),
            LerpAbgr(from.StatusInfo, to.StatusInfo, t));
    }

    private static uint LerpAbgr(uint from, uint to, float t) {
        // Each byte is isolated by shifting it to the bottom and masking with 0xFF. The difference
        // ta - fa below is computed as int, so it is negative when the target byte is smaller.
        var fa = (byte)( from        & 0xFF);
        var fb = (byte)((from >>  8) & 0xFF);
        var fg = (byte)((from >> 16) & 0xFF);
        var fr = (byte)((from >> 24) & 0xFF);
        var ta = (byte)( to          & 0xFF);
        var tb = (byte)((to   >>  8) & 0xFF);
        var tg = (byte)((to   >> 16) & 0xFF);
        var tr = (byte)((to   >> 24) & 0xFF);

        // Channel-wise lerp then repack, rounding each channel to the nearest value.
        var a = (byte)Math.Round(fa + (ta - fa) * t);
        // Worked example for the byte at bits 8-15: going from 0x00 to 0xFF at t = 0.5 gives
        // 127.5, which Math.Round, rounding midpoints to even by default, turns into 128.
        var b = (byte)Math.Round(fb + (tb - fb) * t);
        var g = (byte)Math.Round(fg + (tg - fg) * t);
        var r = (byte)Math.Round(fr + (tr - fr) * t);

        // Each byte goes back to the shift it was read from, so the packed layout is unchanged.
        // Casting to uint before shifting keeps a top byte of 128 or more from becoming a negative
        // int.
        return ((uint)r << 24) | ((uint)g << 16) | ((uint)b << 8) | a;
    }
}
