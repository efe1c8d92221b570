/*
 * Holds the built-in themes, the custom themes read from <config dir>/themes/<slug>.json, and the
 * active theme. A switch starts a short crossfade from the colours on screen (the running blend,
 * if a fade was already under way) to the new theme's. The colour editor works on a separate
 * buffer that only becomes a custom theme, written to disk, when it is saved.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using IxroTra.Themes.Builtin;
using Microsoft.Extensions.Logging;

namespace IxroTra.Themes;

internal sealed class ThemeRegistry
{
    /// <summary>Length of the colour blend after a switch, in milliseconds.</summary>
    private const float CrossfadeMs = 300f;

    private readonly ILogger<ThemeRegistry> _logger;

    // Catalog order; the first entry is the default theme.
    private readonly Theme[] _builtIns =
    [
        TelrotroArctic.Build(), TelrotroSpectrum.Build(), ForgeMerchantman.Build(),
        NightBlue.Build(), EventHorizon.Build(), IndigoViolet.Build(), CrystalNocturne.Build(),
        MintGrove.Build(), Classic.Build(), SynthwaveSunset.Build(),
    ];

    private readonly Dictionary<string, Theme> _custom = new(StringComparer.OrdinalIgnoreCase);

    private Action? _activeChanged;
    private ThemeAbgrCache _fadeFrom;
    // long.MinValue means no fade has started.
    private long _fadeStartMs = long.MinValue;

    public ThemeRegistry(string customThemesDir, ILogger<ThemeRegistry> logger)
    {
        CustomThemesDir = customThemesDir;
        _logger = logger;
        Active = _builtIns[0];

        Directory.CreateDirectory(customThemesDir);
        foreach (var path in Directory.EnumerateFiles(customThemesDir, "*.json"))
        {
            try
            {
                var theme = ThemeJsonLoader.LoadFromString(File.ReadAllText(path), logger);
                if (!IsUsableCustomTheme(theme))
                {
                    _logger.LogWarning("Skipped custom theme {Path}: not a usable theme", path);
                    continue;
                }
                _custom[theme.Slug] = theme;
            }
            catch (Exception ex) when (ex is FormatException or IOException or UnauthorizedAccessException)
            {
                _logger.LogWarning(ex, "Skipped custom theme {Path}", path);
            }
        }
    }

    /// <summary>Raised when the colour editor changes the buffer's colours.</summary>
    public event Action? OnEditingBufferChanged;

    public string CustomThemesDir { get; }

    public Theme Active { get; private set; }

    /// <summary>The theme being edited, or null when the colour editor is idle.</summary>
    public Theme? EditingThemeBuffer { get; private set; }

    public IEnumerable<string> BuiltinSlugs => _builtIns.Select(t => t.Slug);

    public IEnumerable<Theme> AllBuiltIns() => _builtIns;

    public IEnumerable<Theme> AllCustom() => _custom.Values;

    /// <summary>Finds a built-in or custom theme; slugs match without regard to case.</summary>
    public bool TryGet(string slug, [MaybeNullWhen(false)] out Theme theme)
    {
        theme = _builtIns.FirstOrDefault(t => string.Equals(t.Slug, slug, StringComparison.OrdinalIgnoreCase));
        return theme is not null || _custom.TryGetValue(slug, out theme);
    }

    /// <summary>The theme with that slug, or the default theme when there is none.</summary>
    public Theme Get(string slug) => TryGet(slug, out var theme) ? theme : _builtIns[0];

    /// <summary>
    /// Makes the theme active, fading from the colours currently shown, and runs the
    /// active-changed callback. Saving the choice in the config is the caller's job.
    /// </summary>
    public void Switch(string slug)
    {
        _fadeFrom = TryGetActiveCrossfade(out var shown) ? shown : Active.AbgrCache;
        Active = Get(slug);
        _fadeStartMs = Environment.TickCount64;
        _activeChanged?.Invoke();
    }

    /// <summary>Makes the theme active at once, without a fade or the callback.</summary>
    public void SwitchSilent(string slug)
    {
        Active = Get(slug);
        _fadeStartMs = long.MinValue;
    }

    public void SetActiveChangedCallback(Action callback) => _activeChanged = callback;

    /// <summary>
    /// True while the fade after a switch runs, with <paramref name="mid"/> the blend shown now;
    /// false once it has ended, with <paramref name="mid"/> the active theme's colours.
    /// </summary>
    public bool TryGetActiveCrossfade(out ThemeAbgrCache mid)
    {
        var elapsed = Environment.TickCount64 - _fadeStartMs;
        if (_fadeStartMs == long.MinValue || elapsed >= CrossfadeMs)
        {
            mid = Active.AbgrCache;
            return false;
        }

        mid = ThemeAbgrCacheLerp.Lerp(_fadeFrom, Active.AbgrCache, elapsed / CrossfadeMs);
        return true;
    }

    /// <summary>Starts editing <paramref name="source"/>; raises no change event.</summary>
    public void BeginEditing(Theme source) => EditingThemeBuffer = source;

    public void UpdateEditingBuffer(ThemeColors colors)
    {
        EditingThemeBuffer = EditingThemeBuffer! with { Colors = colors };
        OnEditingBufferChanged?.Invoke();
    }

    /// <summary>
    /// Writes the buffer to <c>&lt;CustomThemesDir&gt;/&lt;slug&gt;.json</c>, registers it as a custom
    /// theme (replacing one with the same slug, and the active theme if it is that one) and clears
    /// the buffer. An unsafe or built-in slug, or a failed write, returns false and keeps the buffer.
    /// </summary>
    public bool SaveEditingBuffer(out string? path)
    {
        path = null;
        var theme = EditingThemeBuffer;
        if (!IsUsableCustomTheme(theme))
            return false;

        var target = Path.Combine(CustomThemesDir, theme.Slug + ".json");
        try
        {
            Directory.CreateDirectory(CustomThemesDir);
            File.WriteAllText(target, ThemeJsonWriter.Serialize(theme));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            _logger.LogWarning(ex, "Could not write theme {Slug} to {Path}", theme.Slug, target);
            return false;
        }

        _custom[theme.Slug] = theme;
        if (string.Equals(Active.Slug, theme.Slug, StringComparison.OrdinalIgnoreCase))
            Active = theme;
        EditingThemeBuffer = null;
        path = target;
        return true;
    }

    /// <summary>Drops the buffer; the active theme is left as it was.</summary>
    public void DiscardEditingBuffer() => EditingThemeBuffer = null;

    /// <summary>A custom theme needs a safe slug that no built-in theme has.</summary>
    private bool IsUsableCustomTheme([NotNullWhen(true)] Theme? theme) =>
        theme is not null && IsSafeThemeSlug(theme.Slug) && !BuiltinSlugs.Contains(theme.Slug, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// A slug doubles as a file name, so only lower-case letters, digits, '-' and '_' are allowed.
    /// </summary>
    public static bool IsSafeThemeSlug(string slug) =>
        !string.IsNullOrEmpty(slug) && slug.All(c => c is (>= 'a' and <= 'z') or (>= '0' and <= '9') or '-' or '_');
}
