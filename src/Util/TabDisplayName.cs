/*
 * Replaces a partner-supplied name with a stable alias when screenshot mode is on, and otherwise
 * returns the name unchanged.
 */
using System.Security.Cryptography;

namespace IxroTra.Util;

/// <summary>
/// Aliases player names for tabs so that streaming / screenshotting doesn't
/// leak the real character name. Only applied when screenshot mode is on
/// and the name came from a partner.
/// </summary>
internal static class TabDisplayName
{
    // Per-process random salt — stable within a session so the same name
    // always maps to the same alias, but differs across sessions.
    private static readonly string Salt = RandomNumberGenerator.GetInt32(int.MaxValue).ToString();

    internal static string Resolve(string name, bool cameFromPartner, bool screenshotMode)
        => Resolve(name, cameFromPartner, screenshotMode, Salt);

    internal static string Resolve(string name, bool cameFromPartner, bool screenshotMode, string salt)
    {
        if (!screenshotMode || !cameFromPartner)
            return name;

        // Equal salt and name hash alike within a process, giving a stable eight-hex-digit alias;
        // the salt overload lets the salt be supplied.
        var hashCode = (salt + name).GetHashCode();
        return $"Player {hashCode:X8}";
    }
}
