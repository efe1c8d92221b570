/*
 * Maps a tell partner's name and home world to one palette colour and one glyph name through a
 * deterministic 32-bit hash, so a given partner gets the same picks every time. Colour and icon
 * hash differently ordered keys, so the two choices vary independently rather than in lockstep.
 */
namespace IxroTra.Ui;

/// <summary>
/// Deterministic identity colouring and icons for auto "/tells" tabs. The same name and world
/// always map to the same colour and glyph; an unknown name or world falls back to white and
/// an envelope.
/// </summary>
internal static class AutoTellTabTint
{
    public const uint Fallback = 0xFFFFFFFF;

    public const string IconFallback = "envelope";

    /// <summary>
    /// Colour pool for auto tabs, picked by a stable hash of "{name}@{world}".
    /// </summary>
    public static readonly IReadOnlyList<uint> Palette = new uint[]
    {
        0x00BED2FFu,
        0xF97316FFu,
        0xB585FFFFu,
        0xE374E8FFu,
        0x5DD39EFFu,
        0xF0AD4EFFu,
        0xE85C6AFFu,
        0x5CB85CFFu,
        0x6278FFFFu,
        0xC9982EFFu,
        0x9CCB7CFFu,
        0xE85D04FFu,
    };

    /// <summary>
    /// Glyph names for auto tabs, picked by a stable hash.
    /// </summary>
    public static readonly IReadOnlyList<string> IconPool = new string[]
    {
        "envelope",
        "star",
        "heart",
        "bell",
        "bookmark",
        "flag",
        "fire",
    };

    public static uint For(string name, uint world)
    {
        // An empty name or world 0 cannot identify a partner, so every such tab shares the
        // fallback.
        if (string.IsNullOrEmpty(name) || world == 0)
        {
            return Fallback;
        }

        var hash = StableHash($"{name}@{world}");
        // The unsigned modulo keeps the index within 0 to Count − 1 even when the hash's top bit
        // is set.
        return Palette[(int)(hash % (uint)Palette.Count)];
    }

    /// <summary>
    /// Deterministic glyph pick keyed by a hash of "{world}@{name}". Falls back to
    /// <see cref="IconFallback"/> when the name or world is unknown.
    /// </summary>
    public static string IconFor(string name, uint world)
    {
        if (string.IsNullOrEmpty(name) || world == 0)
        {
            return IconFallback;
        }

        var hash = StableHash($"{world}@{name}");
        return IconPool[(int)(hash % (uint)IconPool.Count)];
    }

    private static uint StableHash(string key)
    {
        unchecked
        {
            uint hash = 0x811C9DC5u;
            // Hashing the UTF-8 bytes keeps the result independent of .NET's per-process
            // randomized string hashing. The trailing shift-xor-multiply steps spread the bits so
            // that small key changes also change the low bits used by the modulo.
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(key))
            {
                hash ^= b;
                hash *= 0x01000193u;
            }

            hash ^= hash >> 16;
            hash *= 0x7FEB352Du;
            hash ^= hash >> 15;
            hash *= 0x846CA68Bu;
            hash ^= hash >> 16;
            return hash;
        }
    }
}
