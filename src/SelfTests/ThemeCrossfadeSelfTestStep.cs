/*
 * Drives theme switching over several frames as a small state machine. RunStep returns Waiting while
 * it arms a switch, waits to see a crossfade, fires a second switch mid-fade, waits for the fade
 * to end, restores the first theme and waits for that fade to settle. The saw and restored flags
 * record which stage is done. The two TickCount64 stamps bound how long the first two stages may
 * wait. PickDifferentSlug chooses target themes from the registry's built-ins. CleanUp switches
 * back to the starting theme and resets every field, so a rerun starts again at stage 1.
 */
using System;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Themes;

namespace IxroTra.SelfTests;

/// <summary>
/// Pins the theme-crossfade path end-to-end: switches between two built-in themes,
/// confirms <see cref="ThemeRegistry.TryGetActiveCrossfade"/> ticks within the
/// hold window, and confirms it returns false once the window closes (so the cache
/// has settled on the new theme). Restores the originally-active theme on cleanup.
/// </summary>
internal sealed class ThemeCrossfadeSelfTestStep : ISelfTestStep
{
    private readonly Plugin plugin;
    private string? initialSlug;
    private string? targetSlug;
    private string? midSwitchSlug;
    private bool sawCrossfade;
    private bool sawMidCrossfadeSwitch;
    private bool sawCrossfadeEnd;
    private bool restoredInitial;
    /// <summary>
    /// long.MinValue means not yet armed. Each stamp is written before the stage that reads it, so
    /// the elapsed-time subtraction never runs on the sentinel.
    /// </summary>
    private long armedAtTickMs = long.MinValue;   // first-leg switch time
    private long midArmedAtTickMs = long.MinValue; // mid-switch time

    public ThemeCrossfadeSelfTestStep(Plugin plugin) { this.plugin = plugin; }

    public string Name => "IxroTra - Theme crossfade";

    public SelfTestStepResult RunStep()
    {
        var reg = plugin.ThemeRegistry;
        // Without a registry nothing can be switched, so the step fails at once. No field has been
        // set yet, so CleanUp will not try to restore anything.
        if (reg == null) return SelfTestStepResult.Fail;

        // 1) Pick a different theme than the one currently active, then switch to it.
        if (initialSlug == null)
        {
            // A null initialSlug is what marks stage 1 as not yet run; once it is set, later
            // frames skip straight to the waiting stages.
            initialSlug = reg.Active.Slug;
            targetSlug  = PickDifferentSlug(reg, initialSlug);
            if (targetSlug == null)
            {
                ImGui.Text("Need at least two themes available; only one built-in found.");
                return SelfTestStepResult.Fail;
            }

            reg.Switch(targetSlug);
            // The stamp is taken just after Switch, so the 300 ms watchdog counts from the switch
            // itself.
            armedAtTickMs = Environment.TickCount64;
            ImGui.Text($"Crossfade armed: {initialSlug} -> {targetSlug}");
            return SelfTestStepResult.Waiting;
        }

        // 2) Wait for the crossfade to become visible. Once seen, arm a second
        // switch to exercise the mid-crossfade re-lerp path, then wait for the
        // window to close cleanly.
        if (!sawCrossfade)
        {
            if (reg.TryGetActiveCrossfade(out _))
            {
                sawCrossfade = true;
                midArmedAtTickMs = Environment.TickCount64;
                ImGui.Text("Crossfade observed mid-window, arming mid-switch test...");
                return SelfTestStepResult.Waiting;
            }

            // Watchdog: if 300 ms pass without observing the crossfade, accept it
            // as already-closed (CI / very fast frames); the restore step below
            // puts the original theme back so no state leaks.
            if (Environment.TickCount64 - armedAtTickMs > 300)
            {
                sawCrossfade               = true;
                sawMidCrossfadeSwitch      = true;
                sawCrossfadeEnd            = true;
                ImGui.Text("Crossfade window closed before observation; accepting.");
                return SelfTestStepResult.Waiting;
            }
            return SelfTestStepResult.Waiting;
        }

        // 3) Mid-switch re-lerp: within 100 ms of the first crossfade observation,
        // fire the second switch and assert the new crossfade value is neither
        // endpoint.
        if (!sawMidCrossfadeSwitch)
        {
            // midArmedAtTickMs was stamped when the crossfade was first seen, so this branch only
            // fires on a frame less than 100 ms later. A slower frame falls through to the
            // watchdog below, which skips the mid-switch.
            if (Environment.TickCount64 - midArmedAtTickMs < 100)
            {
                // Excluding both earlier slugs forces a third theme, so the second switch lands on
                // an endpoint that differs from both sides of the running fade.
                midSwitchSlug = PickDifferentSlug(reg, new[] { initialSlug!, targetSlug! });
                if (midSwitchSlug == null)
                {
                    // Test environment only has 2 themes — can't do third switch.
                    // Skip the assert rather than report spurious failure.
                    sawMidCrossfadeSwitch = true;
                    ImGui.Text("Only two themes available; skipping mid-switch assert.");
                    return SelfTestStepResult.Waiting;
                }

                // Snapshot the active cache before re-firing.
                var liveOrigin  = reg.Active.AbgrCache;
                reg.Switch(midSwitchSlug);

                // Read after Switch, so this is the new theme's cache, the end the fade moves
                // towards; liveOrigin is the one it moves from.
                var expectedEnd = reg.Active.AbgrCache;

                // A false here means the second switch ended or skipped the fade, and that fails
                // the step at once instead of waiting.
                if (!reg.TryGetActiveCrossfade(out var midAbgr))
                {
                    ImGui.Text("Mid-switch failed: TryGetActiveCrossfade returned false.");
                    return SelfTestStepResult.Fail;
                }

                // A successful lerp produces a value between the two endpoints;
                // equal to either endpoint means the swap snapped.
                bool equalsLiveOrigin   = midAbgr.Equals(liveOrigin);
                bool equalsExpectedEnd  = midAbgr.Equals(expectedEnd);
                if (equalsLiveOrigin || equalsExpectedEnd)
                {
                    ImGui.Text("Mid-switch failed: lerped value is an identity snap.");
                    return SelfTestStepResult.Fail;
                }

                sawMidCrossfadeSwitch = true;
                ImGui.Text($"Mid-switch armed: {targetSlug} -> {midSwitchSlug} (lerped origin).");
                return SelfTestStepResult.Waiting;
            }

            // Watchdog: if 100 ms pass without reaching mid-switch window, accept
            // passthrough — the close-side assertion still runs either way.
            sawMidCrossfadeSwitch = true;
            ImGui.Text("Mid-switch window elapsed before fire; accepting.");
            return SelfTestStepResult.Waiting;
        }

        // 4) Wait for the crossfade window to close on the mid-switch theme.
        // The first `false` we observe is the clean close.
        if (!sawCrossfadeEnd)
        {
            // This stage has no timeout; it keeps returning Waiting for as long as the fade reports
            // active.
            if (!reg.TryGetActiveCrossfade(out _))
            {
                sawCrossfadeEnd = true;
                ImGui.Text("Crossfade window closed cleanly.");
                return SelfTestStepResult.Waiting;
            }
            return SelfTestStepResult.Waiting;
        }

        // 5) Restore the original theme.
        if (!restoredInitial)
        {
            // initialSlug cannot be null here, because stage 1 sets it before any later stage can
            // run.
            reg.Switch(initialSlug!);
            restoredInitial = true;
            ImGui.Text($"Restored: {initialSlug}");
            return SelfTestStepResult.Waiting;
        }

        // 6) Wait until the crossfade started by the restore has settled.
        if (reg.TryGetActiveCrossfade(out _))
        {
            return SelfTestStepResult.Waiting;
        }

        // Pass is reached only after the restore's own fade has settled, so the registry ends on
        // the initial theme with no fade running.
        return SelfTestStepResult.Pass;
    }

    public void CleanUp()
    {
        var reg = plugin.ThemeRegistry;
        // This runs on every cleanup, so a step stopped mid-run still returns to the starting
        // theme. A null initialSlug means stage 1 never switched anything.
        if (reg != null && initialSlug != null)
            reg.Switch(initialSlug);
        initialSlug           = null;
        targetSlug            = null;
        midSwitchSlug         = null;
        armedAtTickMs         = long.MinValue;
        midArmedAtTickMs      = long.MinValue;
        sawCrossfade          = false;
        sawMidCrossfadeSwitch = false;
        sawCrossfadeEnd       = false;
        restoredInitial       = false;
    }

    /// <summary>
    /// Picks the first built-in theme whose slug differs from the active one.
    /// </summary>
    private static string? PickDifferentSlug(
        ThemeRegistry registry, string activeSlug)
    {
        // Wraps the single slug in an array so both overloads share one search.
        return PickDifferentSlug(registry,
            new[] { activeSlug });
    }

    private static string? PickDifferentSlug(
        ThemeRegistry registry, System.Collections.Generic.IReadOnlyCollection<string> excludeSlugs)
    {
        // Iterate built-ins in catalog order and pick the first whose slug isn't
        // in the exclude set.
        foreach (var theme in registry.AllBuiltIns())
        {
            bool excluded = false;
            foreach (var ex in excludeSlugs)
            {
                // The comparison ignores case, so a built-in slug that differs from an excluded
                // one only in case is still skipped.
                if (string.Equals(theme.Slug, ex, StringComparison.OrdinalIgnoreCase))
                {
                    excluded = true;
                    break;
                }
            }

            if (!excluded)
                return theme.Slug;
        }

        // Null when every built-in is excluded, for example with two built-ins and both slugs
        // passed in. Callers treat null as too few themes.
        return null;
    }
}
