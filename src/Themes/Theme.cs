/*
 * One theme: its identity (slug, display name, author, built-in or custom), its colours, layout,
 * typography and suggested chat colours. The ABGR cache is derived from the colours whenever they
 * are set, so a with-expression that changes Colors also refreshes it.
 */
using Newtonsoft.Json;

namespace IxroTra.Themes;

/// <param name="Slug">Stable id, also the file name of a custom theme.</param>
/// <param name="Name">Display name.</param>
/// <param name="Author">Shown under the name on the theme card.</param>
/// <param name="IsBuiltIn">True for the themes compiled into the plugin; never read from a file.</param>
/// <param name="ChatColors">Channel colours the theme suggests; null or empty when it has none.</param>
public sealed record Theme(
    string Slug,
    string Name,
    string Author,
    bool IsBuiltIn,
    ThemeColors Colors,
    ThemeLayout Layout,
    ThemeTypography? Typography,
    ThemeChatColors? ChatColors)
{
    private readonly ThemeColors _colors = Colors;

    public ThemeColors Colors
    {
        get => _colors;
        init
        {
            _colors = value;
            AbgrCache = value.ToAbgrCache();
        }
    }

    /// <summary>The colours pre-packed as ABGR for per-frame ImGui use.</summary>
    [JsonIgnore]
    public ThemeAbgrCache AbgrCache { get; private init; } = Colors.ToAbgrCache();
}
