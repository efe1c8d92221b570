/*
 * Drives one theme-editing round trip: begin editing the active theme, push one colour change,
 * then discard. A counter on OnEditingBufferChanged must read one, the buffer must be null after
 * discarding, and the active theme must compare equal to before.
 */
using System;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Themes;

namespace IxroTra.SelfTests;

internal sealed class ColorEditorBufferStep : ISelfTestStep
{
    private readonly Plugin _plugin;

    public ColorEditorBufferStep(Plugin plugin) => _plugin = plugin;

    public string Name => "IxroTra - Color editor buffer";

    public SelfTestStepResult RunStep()
    {
        var registry = _plugin.ThemeRegistry;
        var originalActive = registry.Active;
        var fired = 0;
        // Kept in a local so the same delegate instance can be removed in the finally block.
        Action onChanged = () => fired++;

        try
        {
            registry.OnEditingBufferChanged += onChanged;
            registry.BeginEditing(originalActive);

            if (registry.EditingThemeBuffer is null)
            {
                ImGui.Text("EditingThemeBuffer should not be null after BeginEditing");
                return SelfTestStepResult.Fail;
            }

            // The with-expression yields a copy of Colors that differs only in Primary.
            var newColors = registry.EditingThemeBuffer.Colors with { Primary = 0xFFFF00FF };
            registry.UpdateEditingBuffer(newColors);

            // The handler was attached before BeginEditing, so 1 means one event across both the
            // begin and the update.
            if (fired != 1)
            {
                ImGui.Text($"Expected OnEditingBufferChanged once, got {fired}");
                return SelfTestStepResult.Fail;
            }

            registry.DiscardEditingBuffer();

            if (registry.EditingThemeBuffer is not null)
            {
                ImGui.Text("EditingThemeBuffer should be null after Discard");
                return SelfTestStepResult.Fail;
            }

            if (registry.Active != originalActive)
            {
                ImGui.Text("Active theme should be unchanged after Discard");
                return SelfTestStepResult.Fail;
            }

            return SelfTestStepResult.Pass;
        }
        finally
        {
            // Runs on every exit, including the early Fail returns, so the handler never outlives
            // the step.
            registry.OnEditingBufferChanged -= onChanged;
        }
    }

    public void CleanUp() { }
}
