/*
 * Reports whether text contains any UTF-16 char in U+E000 to U+E2FF, a slice of the Private Use
 * Area. It scans char by char and stops at the first match, so empty text returns false.
 */
namespace IxroTra._Helpers;

public static class PluginDisclosureScanner
{
    // The CJK-symbols-and-punctuation range (U+3000-U+303F, part of the BMP)
    // is actual text that normal Japanese chat legitimately uses, so matching
    // the entire BMP would false-positive ordinary Japanese chat.
    private const char PrivateUseFirst = '\uE000';
    private const char PrivateUseLast = '\uE2FF';

    public static bool ContainsPrivateUseGlyph(string text)
    {
        foreach (var ch in text)
            if (ch is >= PrivateUseFirst and <= PrivateUseLast) return true;
        return false;
    }
}
