using System.Diagnostics;
using System.IO;
using System.Security;
using Dalamud.Bindings.ImGui;
using IxroTra.Resources;
using IxroTra.Themes;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Components.Settings;

/// <summary>
/// File-system work for the theme tab: import a .json from a path, export the
/// active theme to a save dialog, and quick actions (fork active, open themes
/// folder). Saves go through the registry's editing buffer.
/// </summary>
/// <param name="themes">Theme registry the import/export/fork actions call into.</param>
/// <param name="logger">Logger scoped to <see cref="ThemeImportExportRow"/>.</param>
internal sealed class ThemeImportExportRow(ThemeRegistry themes, ILogger<ThemeImportExportRow> logger)
{
    // Cap any imported .json at 64 KiB. A real theme is a few KiB; the cap
    // rejects multi-MB blobs before they hit File.ReadAllText — a user-pasted
    // path is in the trust boundary.
    private const int MaxImportFileBytes = 64 * 1024;

    private readonly ThemeRegistry _themes = themes;
    private readonly ILogger<ThemeImportExportRow> _logger = logger;

    // Text buffer for the explicit "Import File" path field.
    private string _importPath = string.Empty;

    /// <summary>Draws the action-button row above the import-path text input.</summary>
    public void Draw()
    {
        if (ImGui.Button(TelrotroStrings.Settings_Theme_ForkActive))
            ForkActive();
        ImGui.SameLine();

        if (ImGui.Button(TelrotroStrings.Settings_Theme_ImportFile))
            ImportFromPath(_importPath);
        ImGui.SameLine();

        if (ImGui.Button(TelrotroStrings.Settings_Themes_OpenFolder))
            OpenThemesFolder();
        ImGui.SameLine();

        if (ImGui.Button(TelrotroStrings.Settings_Themes_ExportActive))
            ExportActive();

        ImGui.SetNextItemWidth(-1);
        ImGui.InputTextWithHint("##theme-import-path", TelrotroStrings.Settings_Theme_ImportPathHint,
            ref _importPath, 512);
    }

    private void ForkActive()
    {
        var current = _themes.Active;
        var forkSlugBase = current.IsBuiltIn ? "fork" : "copy";
        var forkSlug = $"{current.Slug}_{forkSlugBase}";
        var suffix = 2;

        // Bounding the loop keeps the draw thread bounded even if the registry
        // ever reports collisions indefinitely.
        const int maxSlugCollisionRetries = 100;
        while (_themes.TryGet(forkSlug, out _))
        {
            if (suffix > maxSlugCollisionRetries)
            {
                _logger.LogWarning(
                    "ForkActive aborted after {Max} slug-collision attempts on prefix {Prefix}",
                    maxSlugCollisionRetries, current.Slug + "_" + forkSlugBase);
                return;
            }
            forkSlug = $"{current.Slug}_{forkSlugBase}_{suffix++}";
        }

        var fork = current with
        {
            Slug = forkSlug,
            Name = current.Name + " (" + forkSlugBase + ")",
            IsBuiltIn = false,
        };

        _themes.BeginEditing(fork);
        if (!_themes.SaveEditingBuffer(out var dest))
        {
            _logger.LogWarning("Fork-active save failed for slug {Slug}; editing buffer left untouched", forkSlug);
            return;
        }
        _logger.LogInformation("Forked active theme to {Path}", dest);
    }

    private void ImportFromPath(string path)
    {
        // Boundary validation: this method runs against user-pasted paths.
        // Without these checks, pointing the path at a huge file would stall
        // the UI thread inside File.ReadAllText.
        if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
        {
            _logger.LogWarning("Import skipped: file not found at {Path}", path);
            return;
        }
        if (!Path.GetExtension(path).Equals(".json", StringComparison.OrdinalIgnoreCase))
        {
            _logger.LogWarning("Import skipped: not a .json file at {Path}", path);
            return;
        }

        long size;
        try { size = new FileInfo(path).Length; }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or SecurityException)
        {
            _logger.LogWarning(ex, "Import skipped: cannot stat {Path}", path);
            return;
        }
        if (size > MaxImportFileBytes)
        {
            _logger.LogWarning(
                "Import skipped: file {Path} is {Size} bytes, exceeds {Max}",
                path, size, MaxImportFileBytes);
            return;
        }

        try
        {
            var raw = File.ReadAllText(path);
            // LoadFromString can throw FormatException on malformed input.
            Theme? imported;
            try { imported = ThemeJsonLoader.LoadFromString(raw, _logger); }
            catch (FormatException)
            {
                _logger.LogWarning("Import skipped: malformed theme JSON at {Path}", path);
                return;
            }

            if (imported is null)
            {
                _logger.LogWarning("Import skipped: invalid theme JSON at {Path}", path);
                return;
            }

            // The .json file can declare any slug; reject unsafe ones before
            // the slug is used to build a file name.
            var importedSlug = imported.Slug;
            if (!ThemeRegistry.IsSafeThemeSlug(importedSlug))
            {
                _logger.LogWarning("Import skipped: theme at {Path} declares unsafe slug {Slug}", path, importedSlug);
                return;
            }

            // Avoid clobbering a built-in: imported themes with a reserved slug
            // get renamed with an "_imported" suffix so the user can install a
            // theme that happens to use a common name.
            if (_themes.BuiltinSlugs.Contains(imported.Slug, StringComparer.OrdinalIgnoreCase))
            {
                var renamed = imported.Slug + "_imported";
                _logger.LogWarning(
                    "Imported theme slug {Slug} collides with a built-in; renaming to {Renamed}",
                    imported.Slug, renamed);
                imported = imported with { Slug = renamed };
            }
            // Don't let an import clobber an existing custom theme of the same slug.
            if (_themes.TryGet(imported.Slug, out var existing) && !existing.IsBuiltIn)
            {
                var clobberedBase = imported.Slug + "_imported";
                var clobbered = clobberedBase;
                var suffix = 2;
                // Bounding the loop keeps the draw thread bounded even if the
                // registry ever reports collisions indefinitely.
                const int maxSlugCollisionRetries = 100;
                while (_themes.TryGet(clobbered, out _))
                {
                    if (suffix > maxSlugCollisionRetries)
                    {
                        _logger.LogWarning(
                            "Import aborted after {Max} custom-slug-collision attempts on prefix {Prefix}",
                            maxSlugCollisionRetries, clobberedBase);
                        return;
                    }
                    clobbered = $"{clobberedBase}_{suffix++}";
                }
                _logger.LogWarning(
                    "Imported theme slug {Slug} collides with an existing custom theme; renaming to {Renamed}",
                    imported.Slug, clobbered);
                imported = imported with { Slug = clobbered };
            }

            _themes.BeginEditing(imported);
            if (!_themes.SaveEditingBuffer(out var dest))
            {
                _logger.LogWarning("Import save failed for slug {Slug} from {Path}", imported.Slug, path);
                return;
            }
            _logger.LogInformation("Imported theme {Slug} from {Path} to {DestPath}", imported.Slug, path, dest);
        }
        // A file mid-write (IOException) or a denied path (UnauthorizedAccessException)
        // shouldn't unwind the draw loop.
        catch (IOException ex)
        {
            _logger.LogWarning(ex, "I/O error importing theme from {Path}", path);
        }
        catch (UnauthorizedAccessException ex)
        {
            _logger.LogWarning(ex, "Access denied importing theme from {Path}", path);
        }
    }

    private void OpenThemesFolder()
    {
        var dir = _themes.CustomThemesDir;
        if (string.IsNullOrEmpty(dir))
            return;

        try
        {
            Process.Start(new ProcessStartInfo(dir) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Could not open themes folder {Dir}", dir);
        }
    }

    private void ExportActive()
    {
        var theme = _themes.Active;
        var defaultName = theme.Slug + ".json";
        Plugin.FileDialogManager.SaveFileDialog(
            TelrotroStrings.Settings_Theme_ExportDialogTitle,
            ".json",
            defaultName,
            ".json",
            (ok, selected) => { if (ok) ExportTo(theme, selected); },
            null,
            true);
    }

    private void ExportTo(Theme theme, string path)
    {
        // Only the realistic I/O failure modes are caught so a failed write
        // doesn't unwind the UI; anything else propagates.
        try
        {
            var json = ThemeJsonWriter.Serialize(theme);
            File.WriteAllText(path, json);
            _logger.LogInformation("Exported theme {Slug} to {Path}", theme.Slug, path);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or SecurityException)
        {
            _logger.LogWarning(ex, "Theme export to {Path} failed", path);
        }
    }
}
