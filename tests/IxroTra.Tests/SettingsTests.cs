/*
 * Drives the settings window, its tabs and the first-run wizard through StandInHost, then checks
 * the saved config, the database and the theme files. Clicks and typing go through the same
 * helpers as the main window tests, and settings are read back through Saved. Preview and delete
 * run asynchronously, so FrameUntil keeps drawing frames until a given text appears.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Game.ClientState.Keys;
using IxroTra.Code;
using IxroTra.Host;
using IxroTra.Privacy;
using IxroTra.Resources;
using Newtonsoft.Json;
using Xunit;
using static IxroTra.Tests.CoreHostTests;
using static IxroTra.Tests.PipelineTests;

namespace IxroTra.Tests;

/// <summary>The settings window, its tabs and the first-run wizard, through the stand-in host.</summary>
public class SettingsTests
{
    /// <summary>Draws frames until the last one drew <paramref name="text"/>.</summary>
    private static void FrameUntil(StandInHost host, string text)
    {
        // Up to 500 frames with 10 ms pauses, about five seconds, before giving up.
        for (var i = 0; i < 500; i++)
        {
            host.Frame();
            if (ImGuiStandIn.LastFrame.Any(r => r.Text == text))
                return;
            Thread.Sleep(10);
        }
        throw new TimeoutException($"never drew '{text}'");
    }

    private static StandInHost OpenSettings()
    {
        var host = Start();
        // A fresh start opens the wizard, so it is closed before the settings window is opened.
        Plugin.Instance.FirstRunWizard.IsOpen = false;
        Plugin.Instance.SettingsWindow.IsOpen = true;
        host.Frame();
        return host;
    }

    [Fact]
    public void AToggleRowFlipsItsSettingAndSavesTheConfigAndATabEditorEditIsSavedWhenItsPaneIsLeftAndWhenTheWindowCloses()
    {
        using var host = OpenSettings();
        var tab = Plugin.Config.Tabs[0];

        // The toggle's id is built from the ImGui id of its settings key, so the click lands on
        // that row.
        Click(host, $"##hc-sw-{ImGui.GetID("general.behaviour.reducemotion"u8)}");
        Assert.True(Plugin.Config.ReduceMotion);
        Assert.True(Saved(host).ReduceMotion);

        // Opens the channels tab, then the first tab's node in its editor.
        Click(host, "##tab-channels", $"{tab.Name}###hc-tab-node");
        host.Type("Name", "Renamed");
        host.Frame();
        // Leaving the pane is what saves the edit.
        Click(host, "##tab-general");
        Assert.Equal("Renamed", Saved(host).Tabs[0].Name);

        Click(host, "##tab-channels");
        host.Type("Name", "Again");
        host.Frame();
        // Closing the window with an unsaved edit must save it too.
        Plugin.Instance.SettingsWindow.IsOpen = false;
        host.Frame();
        Assert.Equal("Again", Saved(host).Tabs[0].Name);
    }

    [Theory]
    [InlineData("##profile-card-casual", true, 7)]
    [InlineData("##profile-card-full", false, 30)]
    public void WizardFinishAppliesTheChosenProfileAndSaves(string card, bool filter, int sayDays)
    {
        using var host = Start();
        // Say is set to 1 day first, so the check proves the profile overwrote it.
        Plugin.Config.RetentionPerChannelDays[ChatType.Say] = 1;

        // Next, the profile card, two more Nexts, then Finish.
        Click(host, "##wiz-primary-Next", card, "##wiz-primary-Next", "##wiz-primary-Next", "##wiz-primary-Finish");

        Assert.False(Plugin.Instance.FirstRunWizard.IsOpen);
        var saved = Saved(host);
        Assert.True(saved.FirstRunCompleted);
        Assert.Equal(filter, saved.PrivacyFilterEnabled);
        Assert.Equal(filter, saved.RetentionEnabled);
        // The casual profile lists the casual whitelist; the full profile lists no channels.
        Assert.Equal(filter ? PrivacyDefaults.CasualWhitelist.Order() : [], saved.PrivacyPersistChannels.Order());
        Assert.Equal(sayDays, saved.GetRetentionDays(ChatType.Say));
        // Both profiles leave TellIncoming at 90 days.
        Assert.Equal(90, saved.GetRetentionDays(ChatType.TellIncoming));
    }

    [Fact]
    public void WizardSkipMarksTheFirstRunDoneAndAppliesNothingElse()
    {
        using var host = Start();
        // The config is serialized before the wizard runs so it can be compared afterwards.
        var before = JsonConvert.SerializeObject(Plugin.Config);

        // A profile card is picked before skipping, yet none of its settings may apply.
        Click(host, "##wiz-primary-Next", "##profile-card-casual", "##wiz-primary-Next", "##wiz-skip");

        Assert.False(Plugin.Instance.FirstRunWizard.IsOpen);
        Assert.True(Saved(host).FirstRunCompleted);
        // FirstRunCompleted is reset so it is the only field that can differ from the snapshot.
        Plugin.Config.FirstRunCompleted = false;
        Assert.Equal(before, JsonConvert.SerializeObject(Plugin.Config));
    }

    [Fact]
    public void TheCleanupPreviewCountsPerChannelAndApplyDeletesExactlyThoseRows()
    {
        using var host = OpenSettings();
        // Four rows: two Say, one Shout and one TellIncoming, all dated now.
        foreach (var type in new[] { ChatType.Say, ChatType.Say, ChatType.Shout, ChatType.TellIncoming })
            Insert(type, DateTimeOffset.Now);
        Plugin.Config.PrivacyFilterEnabled = true;
        Plugin.Config.PrivacyPersistUnknownChannels = false;
        Plugin.Config.PrivacyPersistChannels = [];

        // With none listed the cleanup would delete every row: it is not offered.
        Click(host, "##tab-data-privacy", $"##telrotro-section-{ImGui.GetID("privacy.cleanup"u8)}");
        Assert.Contains(TelrotroStrings.Cleanup_Unavailable_NothingListed, ImGuiStandIn.LastFrame.Select(r => r.Text));
        Plugin.Config.PrivacyPersistChannels = [ChatType.TellIncoming];
        Click(host, "Refresh preview");
        // Three of the four rows are not listed and so are due for deletion.
        FrameUntil(host, "Will be deleted: 3");
        Click(host, "Per channel");
        var texts = ImGuiStandIn.LastFrame.Select(r => r.Text).ToList();
        Assert.Contains($"[delete] {ChatType.Say.Name()}: 2", texts);
        Assert.Contains($"[delete] {ChatType.Shout.Name()}: 1", texts);
        Assert.Contains($"[keep] {ChatType.TellIncoming.Name()}: 1", texts);

        // Ctrl and Shift are held while clicking "Delete now"; the check below expects the delete
        // to go through.
        host.Hold(VirtualKey.CONTROL, VirtualKey.SHIFT);
        Click(host, "Delete now");
        host.Hold();
        // The preview is cleared once the delete finishes.
        FrameUntil(host, "No preview yet.");

        // Only the listed TellIncoming row remains.
        Assert.Equal(new Dictionary<int, long> { [(int)ChatType.TellIncoming] = 1 }, Counts());
    }

    [Fact]
    public void ExportingTheActiveThemeWritesItsFileAndImportingItBackRenamesTheSlug()
    {
        using var host = OpenSettings();
        var themes = Plugin.Instance.ThemeRegistry;
        var file = Path.Combine(Plugin.Interface.ConfigDirectory.FullName, "exported.json");

        Click(host, "##tab-appearance", "Export active theme");
        host.Type("File name", file);
        Click(host, "Ok");
        host.Type("##theme-import-path", file);
        host.Frame();
        // Import is clicked twice, importing the same file twice.
        Click(host, "Import file", "Import file");

        // The first import appends "_imported" to the active slug, and the second clashes with it
        // and appends it again.
        var slug = themes.Active.Slug + "_imported";
        Assert.Equal([slug, slug + "_imported"], themes.AllCustom().Select(t => t.Slug).Order());
        Assert.True(File.Exists(Path.Combine(themes.CustomThemesDir, slug + ".json")));
    }
}
