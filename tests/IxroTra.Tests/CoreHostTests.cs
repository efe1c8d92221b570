using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.GameFunctions.Types;
using IxroTra.Host;
using IxroTra.SelfTests;
using Xunit;

namespace IxroTra.Tests;

/// <summary>The plug-in's start and its saved settings, through the stand-in host.</summary>
public class CoreHostTests
{
    private static StandInHost Start(string dir)
    {
        var host = new StandInHost(dir, TextWriter.Null, TextWriter.Null);
        host.Load(typeof(Plugin).Assembly);
        return host;
    }

    [Fact]
    public void AFirstStartOpensTheWizardWithAStarterTab()
    {
        using var host = Start(Directory.CreateTempSubdirectory().FullName);

        Assert.True(Plugin.Instance.FirstRunWizard.IsOpen);
        Assert.NotEmpty(Plugin.Config.Tabs);
        Assert.Same(Plugin.Config.Tabs[0], Plugin.Instance.CurrentTab);
    }

    [Fact]
    public void SavedSettingsComeBackWithoutTheSessionOnlyTabs()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        using (var host = Start(dir))
        {
            Plugin.Instance.MainWindow.Toggle();
            Plugin.Config.FirstRunCompleted = true;
            Plugin.Config.SidebarWidth = 222;
            Plugin.Config.Tabs.Add(new Tab { Name = "unpinned", IsTempTab = true });
            Plugin.Config.Tabs.Add(new Tab
            {
                Name = "pinned", IsTempTab = true, IsPinned = true, PopOut = true,
                TellTarget = new TellTarget("Partner", 21, 0, TellReason.Direct),
            });
            Plugin.Instance.SaveConfig();
            Assert.Contains(Plugin.Config.Tabs, t => t.Name == "unpinned");
            Assert.DoesNotContain(((Configuration)host.PluginInterface.GetPluginConfig()!).Tabs, t => t.Name == "unpinned");
        }

        using var again = Start(dir);

        Assert.False(Plugin.Instance.FirstRunWizard.IsOpen);
        Assert.False(Plugin.Instance.MainWindow.IsOpen);
        Assert.Equal(222, Plugin.Config.SidebarWidth);
        Assert.DoesNotContain(Plugin.Config.Tabs, t => t.Name == "unpinned");
        var pinned = Assert.Single(Plugin.Config.Tabs, t => t.Name == "pinned");
        Assert.False(pinned.PopOut);
        Assert.Equal("Partner", pinned.TellTarget?.Name);
    }

    [Fact]
    public void TheTabMenuClosesAnUnpinnedTabPinsATellTabAndSaysWhyAPinnedOrTheLastTabStays()
    {
        using var host = Start(Directory.CreateTempSubdirectory().FullName);
        var (general, ann, bob) = (Plugin.Config.Tabs[0], new Tab { IsTempTab = true }, new Tab { IsTempTab = true });
        Plugin.Config.Tabs.AddRange([ann, bob]);
        void Pick(Tab tab, string item)
        {
            host.Frame();
            host.Click($"##telrotro-sidebar-{tab.Identifier}-menu");
            host.Frame();
            host.Click(item);
            host.Frame();
        }

        Pick(ann, "Close");
        Pick(bob, "Pin");
        Pick(bob, "Close");
        Pick(general, "Close");

        Assert.Equal([general, bob], Plugin.Config.Tabs);
        Assert.True(bob.IsPinned);
        Assert.DoesNotContain(((Configuration)host.PluginInterface.GetPluginConfig()!).Tabs, t => t.Identifier == ann.Identifier);
        var texts = ImGuiStandIn.LastFrame.Select(r => r.Text).ToList();
        Assert.Contains("Unpin this tab to close it.", texts);
        Assert.Contains("The last tab of your own cannot be closed.", texts);

        Plugin.Config.AutoTellTabsShowGreetedToggle = true;
        host.Click($"##telrotro-sidebar-{bob.Identifier}-greeted");
        host.Frame(2);
        Assert.True(bob.IsGreeted);
    }

    [Fact]
    public void AConfigOfAnOlderSchemaComesUpAs28WithTheStepsAppliedAndSaved()
    {
        using var host = new StandInHost(Directory.CreateTempSubdirectory().FullName, TextWriter.Null, TextWriter.Null);
        host.PluginInterface.SavePluginConfig(new Configuration
        {
            Version = 23, PrivacyFilterEnabled = true, PrivacyPersistUnknownChannels = false, Tabs = [new Tab { Name = "old" }],
        });
        host.Load(typeof(Plugin).Assembly);

        Assert.Equal(28, ((Configuration)host.PluginInterface.GetPluginConfig()!).Version);
        Assert.False(Plugin.Config.PrivacyFilterEnabled);
        Assert.DoesNotContain(Plugin.Config.Tabs, t => t.Name == "old");
        Assert.Equal(SelfTestStepResult.Pass, host.SelfTests.Steps.OfType<ConfigMigrationV27Step>().Single().RunStep());
    }
}
