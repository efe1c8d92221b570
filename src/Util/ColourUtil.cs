/*
 * Packs, unpacks, converts and mixes 32-bit colours. Theme colours are RGBA (0xRRGGBBAA, alpha in
 * the low byte); ImGui and draw lists take ABGR (0xAABBGGRR, alpha in the top byte). The two differ
 * only in byte order, so RgbaToAbgr is a byte reversal that turns either form into the other.
 */
using System;
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;

namespace IxroTra.Util;

internal static class ColourUtil
{
    /// <summary>
    /// Reverses the byte order: RGBA becomes ABGR and ABGR becomes RGBA, so applying it twice
    /// gives the input back.
    /// </summary>
    internal static uint RgbaToAbgr(this uint rgba) => BinaryPrimitives.ReverseEndianness(rgba);

    /// <summary>Multiplies the alpha (top byte) of an ABGR colour by <paramref name="alpha"/>, clamped to 0..1.</summary>
    internal static uint ApplyAlpha(this uint abgr, float alpha)
    {
        var a = (uint)MathF.Round((abgr >> 24) * Math.Clamp(alpha, 0f, 1f));
        return (abgr & 0x00FFFFFFu) | (a << 24);
    }

    /// <summary>Blends two packed colours byte by byte; works on either byte order as long as both match.</summary>
    internal static uint Lerp(this uint a, uint b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        uint result = 0;
        for (var shift = 0; shift < 32; shift += 8)
        {
            var from = (a >> shift) & 0xFF;
            var to = (b >> shift) & 0xFF;
            result |= (uint)MathF.Round(from + (to - (float)from) * t) << shift;
        }
        return result;
    }

    /// <summary>Moves the colour channels of an ABGR colour toward white, keeping its alpha.</summary>
    internal static uint LerpTowardWhite(uint abgr, float t) => Lerp(abgr, abgr | 0x00FFFFFFu, t);

    /// <summary>Moves the colour channels of an ABGR colour toward black, keeping its alpha.</summary>
    internal static uint LerpTowardBlack(uint abgr, float t) => Lerp(abgr, abgr & 0xFF000000u, t);

    /// <summary>
    /// Returns <paramref name="fgAbgr"/> moved toward white or black, whichever side gives more
    /// room, by the least step that reaches the WCAG contrast ratio <paramref name="minRatio"/>
    /// against <paramref name="bgAbgr"/>. A colour that already meets it comes back unchanged.
    /// </summary>
    internal static uint EnsureContrast(this uint fgAbgr, uint bgAbgr, float minRatio = 4.5f)
    {
        if (ContrastRatio(fgAbgr, bgAbgr) >= minRatio)
            return fgAbgr;

        var towardWhite = ContrastRatio(0xFFFFFFFFu, bgAbgr) >= ContrastRatio(0xFF000000u, bgAbgr);
        for (var step = 1; step <= 20; step++)
        {
            var t = step / 20f;
            var candidate = towardWhite ? LerpTowardWhite(fgAbgr, t) : LerpTowardBlack(fgAbgr, t);
            if (ContrastRatio(candidate, bgAbgr) >= minRatio)
                return candidate;
        }
        return towardWhite ? fgAbgr | 0x00FFFFFFu : fgAbgr & 0xFF000000u;
    }

    /// <summary>
    /// The colour to draw on <paramref name="bgAbgr"/>: <paramref name="preferred"/> while it keeps
    /// a 3:1 contrast or beats <paramref name="fallback"/>, otherwise <paramref name="fallback"/>.
    /// </summary>
    internal static uint OnColour(uint bgAbgr, uint preferred, uint fallback)
    {
        var ratio = ContrastRatio(preferred, bgAbgr);
        return ratio >= 3f || ratio >= ContrastRatio(fallback, bgAbgr) ? preferred : fallback;
    }

    /// <summary>WCAG contrast ratio of two ABGR colours, from 1 to 21; alpha is ignored.</summary>
    private static float ContrastRatio(uint aAbgr, uint bAbgr)
    {
        var la = Luminance(aAbgr);
        var lb = Luminance(bAbgr);
        return (MathF.Max(la, lb) + 0.05f) / (MathF.Min(la, lb) + 0.05f);
    }

    // WCAG relative luminance of the sRGB channels of an ABGR colour.
    private static float Luminance(uint abgr)
    {
        static float Linear(uint channel)
        {
            var c = channel / 255f;
            return c <= 0.03928f ? c / 12.92f : MathF.Pow((c + 0.055f) / 1.055f, 2.4f);
        }

        return 0.2126f * Linear(abgr & 0xFF) + 0.7152f * Linear((abgr >> 8) & 0xFF) + 0.0722f * Linear((abgr >> 16) & 0xFF);
    }

    /// <summary>
    /// Parses "#RRGGBB" (opaque) or "#RRGGBBAA" into RGBA; anything else throws
    /// <see cref="FormatException"/>.
    /// </summary>
    internal static uint HexToRgba(string hex)
    {
        var digits = hex.StartsWith('#') ? hex[1..] : hex;
        var value = digits.Length is 6 or 8
            ? uint.Parse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture)
            : throw new FormatException($"Colour '{hex}' is not #RRGGBB or #RRGGBBAA.");
        return digits.Length == 6 ? (value << 8) | 0xFFu : value;
    }

    /// <summary>Formats an RGBA colour as "#RRGGBBAA", the form <see cref="HexToRgba"/> reads.</summary>
    internal static string RgbaToHex(uint rgba) => "#" + rgba.ToString("X8", CultureInfo.InvariantCulture);

    internal static uint ComponentsToRgba(byte r, byte g, byte b, byte a) =>
        ((uint)r << 24) | ((uint)g << 16) | ((uint)b << 8) | a;

    internal static Vector4 RgbaToVector4(uint rgba) =>
        new((rgba >> 24) / 255f, ((rgba >> 16) & 0xFF) / 255f, ((rgba >> 8) & 0xFF) / 255f, (rgba & 0xFF) / 255f);

    internal static Vector3 RgbaToVector3(uint rgba)
    {
        var v = RgbaToVector4(rgba);
        return new Vector3(v.X, v.Y, v.Z);
    }

    internal static uint Vector4ToRgba(Vector4 colour) =>
        ComponentsToRgba(ToByte(colour.X), ToByte(colour.Y), ToByte(colour.Z), ToByte(colour.W));

    /// <summary>An opaque RGBA colour from the three channels.</summary>
    internal static uint Vector3ToRgba(Vector3 colour) => Vector4ToRgba(new Vector4(colour, 1f));

    private static byte ToByte(float channel) => (byte)MathF.Round(Math.Clamp(channel, 0f, 1f) * 255f);
}
