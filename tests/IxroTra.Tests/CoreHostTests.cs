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
