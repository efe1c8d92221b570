/*
 * String helpers for null-terminated UTF-8 encoding, human-readable byte sizes, and ImGui-width
 * truncation with a trailing ellipsis.
 */
using System;
using Dalamud.Bindings.ImGui;

namespace IxroTra.Util;

internal static class StringUtil
{
    /// <summary>
    /// UTF-8 bytes of the string followed by a terminating 0x00, for game
    /// functions that read text until the first null byte.
    /// </summary>
    internal static byte[] ToTerminatedBytes(this string s)
    {
        var encoding = System.Text.Encoding.UTF8;
        // One byte past the encoded length is reserved for the terminator; a new array is already
        // zeroed, so the later write only makes that explicit.
        var bytes = new byte[encoding.GetByteCount(s) + 1];
        encoding.GetBytes(s, 0, s.Length, bytes, 0);
        bytes[bytes.Length - 1] = 0; // null terminator
        return bytes;
    }

    internal static string BytesToString(long byteCount)
    {
        string[] suf = ["B", "KB", "MB", "GB", "TB", "PB", "EB"];
        if (byteCount == 0)
            return "0" + suf[0];

        long bytes = Math.Abs(byteCount);
        // place is the power of 1024 at or below the size. For example, 1536 gives a log of 1.06,
        // place 1 and 1.5 after rounding to one decimal, so the output is 1.5KB. The sign is
        // reapplied afterwards, so -2048 gives -2KB.
        int place = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));
        double num = Math.Round(bytes / Math.Pow(1024, place), 1);

        return (Math.Sign(byteCount) * num).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + suf[place];
    }

    public static string TruncateToFitWidth(string text, float maxWidth)
    {
        if (ImGui.CalcTextSize(text).X <= maxWidth)
            return text;

        // This is a binary search on prefix length, and mid rounds up so that lo = mid always
        // makes progress.
        int lo = 0, hi = text.Length;
        while (lo < hi)
        {
            int mid = (lo + hi + 1) / 2;
            if (ImGui.CalcTextSize(text[..mid] + "…").X <= maxWidth)
                lo = mid;
            else
                hi = mid - 1;
        }
        return lo == 0 ? "…" : text[..lo] + "…";
    }
}
