/*
 * Compares the registry's built-in slugs with ThemePicker.CategoryMapSlugs and fails on the first
 * problem found. The problems are checked in order: a slug listed twice in the category map, a
 * built-in slug absent from the map, then a map slug with no matching built-in. Duplicates are
 * checked first because the later checks use hash sets, which would collapse repeats.
 */
using System.Linq;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Components.Settings;

namespace IxroTra.SelfTests;

/// <summary>
/// Validates the theme picker category map covers every registered built-in
/// theme exactly once: no duplicate slugs, registered slugs matching the
/// category map, and the category map adding no unknown slugs.
/// </summary>
internal sealed class ThemePickerCategoryStep : ISelfTestStep
{
    private readonly Plugin _plugin;

    public ThemePickerCategoryStep(Plugin plugin) { _plugin = plugin; }

    public string Name => "IxroTra - Theme picker category coverage";

    public SelfTestStepResult RunStep()
    {
        // The registered slugs go straight into a set, so repeats among the built-ins themselves
        // are never reported.
        var registered = _plugin.ThemeRegistry.BuiltinSlugs.ToHashSet();
        var categoryList = ThemePicker.CategoryMapSlugs.ToList();

        // Identify duplicates in the category map (the hash set below would hide them)
        var duplicates = categoryList
            .GroupBy(x => x)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key)
            .ToList();

        if (duplicates.Count > 0)
        {
            ImGui.Text($"Duplicate slugs in category map: {string.Join(", ", duplicates)}");
            return SelfTestStepResult.Fail;
        }

        var categorized = categoryList.ToHashSet();
        // Set difference runs both ways: registered {a, b} and categorized {b, c} give missing [a]
        // and unknown [c]. Default string equality applies, so a case-only difference counts as a
        // mismatch.
        var missing = registered.Except(categorized).ToList();
        var unknown = categorized.Except(registered).ToList();

        if (missing.Count > 0)
        {
            ImGui.Text($"Builtin slugs missing from category map: {string.Join(", ", missing)}");
            return SelfTestStepResult.Fail;
        }

        if (unknown.Count > 0)
        {
            ImGui.Text($"Unknown slugs in category map (no matching builtin): {string.Join(", ", unknown)}");
            return SelfTestStepResult.Fail;
        }

        return SelfTestStepResult.Pass;
    }

    public void CleanUp() { }
}
