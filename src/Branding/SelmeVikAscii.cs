/*
 * Reads a small ASCII-art text block from the assembly's embedded resources the first time it is
 * requested, then caches the text in a static field for later reads.
 */
using System.IO;
using System.Reflection;

namespace IxroTra.Branding;

/// <summary>Loads the snarling-fox ASCII art block from an embedded resource.
/// Kept lazy, and falling back to an empty string if the asset is missing.</summary>
internal static class SelmeVikAscii
{
    /// <summary>
    /// Null until the first read; an empty result is cached as well, so a missing resource is not
    /// looked up again.
    /// </summary>
    private static string? _foxMini;

    /// <summary>Compact snarling-fox mini variant. Returns empty string if the
    /// resource is missing.</summary>
    public static string FoxMini => _foxMini ??= Load("IxroTra.Branding.fox-mini.txt");

    /// <summary>Opens and reads an embedded resource by full name. Returns empty
    /// string if the resource stream can't be obtained.</summary>
    private static string Load(string resourceName)
    {
        using var stream = typeof(SelmeVikAscii).Assembly.GetManifestResourceStream(resourceName);
        if (stream is null) return string.Empty;
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}
