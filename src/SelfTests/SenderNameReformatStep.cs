using System.Collections.Generic;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Components;

namespace IxroTra.SelfTests;

/// <summary>
/// Exercises IxroTra's sender-name path — the <see cref="ChunkRenderer"/> render seam that real
/// message rendering calls — with Initials formatting forced, and asserts the captured text is the
/// initials form. Proves the formatter really runs through the render path rather than being skipped
/// or hardcoded in-test.
/// </summary>
internal sealed class SenderNameReformatStep : ISelfTestStep {
    private readonly Plugin plugin;

    public SenderNameReformatStep(Plugin plugin) {
        this.plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - sender name reformat";

    public SelfTestStepResult RunStep() {
        var renderer = plugin.ChunkRenderer;
        if (renderer is null) {
            ImGui.Text("Plugin.ChunkRenderer is null");
            return SelfTestStepResult.Fail;
        }

        // ChunkRenderer reads its settings from the global config, not constructor state — saved before
        // mutating and restored in finally, so a throwing or passing step never leaves the
        // user's configuration altered.
        var savedNameFormMode = Plugin.Config.NameFormMode;
        var savedWorldSuffixMode = Plugin.Config.WorldSuffixMode;
        var savedScreenshotMode = Plugin.Config.ScreenshotMode;
        try {
            Plugin.Config.NameFormMode = NameFormMode.Initials;
            Plugin.Config.WorldSuffixMode = WorldSuffixMode.Never;
            Plugin.Config.ScreenshotMode = false;

            var payload = new PlayerPayload("Test Tester", 1);
            var chunks = new List<Chunk> {
                new TextChunk(ChunkSource.Sender, payload, "Test Tester"),
            };

            renderer.DrawChunks(chunks, true);

            if (renderer.LastRenderedSenderText != "T. T.") {
                ImGui.Text(
                    $"LastRenderedSenderText = '{renderer.LastRenderedSenderText}', " +
                    "expected 'T. T.' (Initials reformat through the real render path)");
                return SelfTestStepResult.Fail;
            }

            return SelfTestStepResult.Pass;
        }
        finally {
            Plugin.Config.NameFormMode = savedNameFormMode;
            Plugin.Config.WorldSuffixMode = savedWorldSuffixMode;
            Plugin.Config.ScreenshotMode = savedScreenshotMode;
        }
    }

    public void CleanUp() {
    }
}
