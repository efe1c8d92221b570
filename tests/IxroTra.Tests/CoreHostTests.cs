using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using Dalamud.Plugin;
using Dalamud.Plugin.SelfTest;
using FFXIVClientStructs.FFXIV.Component.GUI;
using IxroTra.GameFunctions.Types;
using IxroTra.Host;
using IxroTra.SelfTests;
using Xunit;

namespace IxroTra.Tests;

/// <summary>The whole program in the stand-in host: its start, its saved settings, chat and unload.</summary>
public class CoreHostTests
{
    /// <summary>
    /// Without a dir, each host gets a new temporary folder, so no saved config carries over
    /// between tests; passing the same dir twice makes the second load read what the first one
    /// saved. Printed lines and errors go to TextWriter.Null unless an output is given.
    /// </summary>
    internal static StandInHost Start(string? dir = null, PluginLoadReason reason = PluginLoadReason.Boot, TextWriter? output = null)
    {
        // Boot by default: no refill from the store runs behind the test's back.
        output ??= TextWriter.Null;
        var host = new StandInHost(dir ?? Directory.CreateTempSubdirectory("ixrotra-host-").FullName, output, output, reason: reason);
        host.Load(typeof(Plugin).Assembly);
        return host;
    }

    /// <summary>
    /// Reads the JSON file back from disk rather than Plugin.Config, so a test sees what saving
    /// kept or dropped; it gives null when nothing has been saved yet.
    /// </summary>
    internal static Configuration Saved(StandInHost host) => (Configuration)host.PluginInterface.GetPluginConfig()!;

    /// <summary>
    /// A frame follows each click, so a control that the previous click opens, such as a menu item,
    /// is drawn before the next label is clicked.
    /// </summary>
    internal static void Click(StandInHost host, params string[] labels)
    {
        foreach (var label in labels)
        {
            host.Click(label);
            host.Frame();
        }
    }

    [Fact]
    public void AFirstStartOpensTheWizardWithAStarterTabAndRegistersEverySelfTestStepWithTheHost()
    {
        using var host = Start();

        Assert.True(Plugin.Instance.FirstRunWizard.IsOpen);
        Assert.NotEmpty(Plugin.Config.Tabs);
        Assert.Same(Plugin.Config.Tabs[0], Plugin.Instance.CurrentTab);

        var stepTypes = typeof(Plugin).Assembly.GetTypes()
            .Where(t => typeof(ISelfTestStep).IsAssignableFrom(t) && !t.IsAbstract);
        // This count has to change whenever a step is added or removed; the set check below also
        // requires every concrete ISelfTestStep type in the assembly to be registered, and nothing
        // else.
        Assert.Equal(25, host.SelfTests.Steps.Count);
        Assert.Equal(stepTypes.ToHashSet(), host.SelfTests.Steps.Select(s => s.GetType()).ToHashSet());
        Assert.All(host.SelfTests.Steps, s => Assert.StartsWith("IxroTra - ", s.Name));
    }

    [Fact]
    public unsafe void TheMainWindowShowsAChatLineWithItsSenderInTheChosenNameFormTheGamesOwnChatLogIsHiddenWhileTheSettingAsksAndTheHostUnloadsThePlugin()
    {
        // The host is not wrapped in a using, because the test disposes it itself and then checks
        // the state after unload.
        var host = Start();
        var chatLog = (AtkUnitBase*)Plugin.GameGui.GetAddonByName("ChatLog");

        host.Frame();
        Assert.False(chatLog->IsVisible);
        Plugin.Config.NameFormMode = NameFormMode.Initials;
        host.Chat(XivChatType.Say, "Test Tester", "hello");
        // With the line added and HideChat now off, three frames pass. The main window, whose
        // window id ends in ###telrotro-main, must show the text, and "Test Tester" in the
        // Initials form, as "T. T.".
        Plugin.Config.HideChat = false;
        host.Frame(3);
        var main = ImGuiStandIn.LastFrame.Where(r => r.Window.EndsWith("###telrotro-main")).Select(r => r.Text).ToList();
        Assert.Contains("hello", main);
        Assert.Contains("T. T.", main);
        Assert.True(chatLog->IsVisible);
        // Once HideChat is off, the plug-in leaves the chat log as the game set it and no longer
        // shows or hides it each frame.
        chatLog->IsVisible = false;
        host.Frame();
        Assert.False(chatLog->IsVisible);

        Plugin.Config.HideChat = true;
        host.Frame();
        // Unloading with HideChat on must make the game's chat log visible again.
        host.Dispose();
        Assert.True(Plugin.Instance.IsDisposing);
        Assert.True(chatLog->IsVisible);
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
            // Both tabs are temporary. The unpinned one stays in memory but is left out of the
            // saved file, while the pinned one comes back after a reload with PopOut cleared and
            // its tell target kept.
            Plugin.Config.Tabs.Add(new Tab { Name = "unpinned", IsTempTab = true });
            Plugin.Config.Tabs.Add(new Tab
            {
                Name = "pinned", IsTempTab = true, IsPinned = true, PopOut = true,
                TellTarget = new TellTarget("Partner", 21, 0, TellReason.Direct),
            });
            Plugin.Instance.SaveConfig();
            Assert.Contains(Plugin.Config.Tabs, t => t.Name == "unpinned");
            Assert.DoesNotContain(Saved(host).Tabs, t => t.Name == "unpinned");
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
        using var host = Start();
        var (general, ann, bob) = (Plugin.Config.Tabs[0], new Tab { IsTempTab = true }, new Tab { IsTempTab = true });
        Plugin.Config.Tabs.AddRange([ann, bob]);
        void Pick(Tab tab, string item)
        {
            host.Frame();
            Click(host, $"##telrotro-sidebar-{tab.Identifier}-menu", item);
        }

        // Closing ann removes it and pinning bob works, but closing the pinned bob is refused with
        // a message. Closing general is refused as well, since bob is a temporary tab and general
        // is the last tab of the player's own.
        Pick(ann, "Close");
        Pick(bob, "Pin");
        Pick(bob, "Close");
        Pick(general, "Close");

        Assert.Equal([general, bob], Plugin.Config.Tabs);
        Assert.True(bob.IsPinned);
        Assert.DoesNotContain(Saved(host).Tabs, t => t.Identifier == ann.Identifier);
        var texts = ImGuiStandIn.LastFrame.Select(r => r.Text).ToList();
        Assert.Contains("Unpin this tab to close it.", texts);
        Assert.Contains("The last tab of your own cannot be closed.", texts);

        // The greeted toggle is drawn in the sidebar only while this setting is on, and two frames
        // pass before the click takes effect.
        Plugin.Config.AutoTellTabsShowGreetedToggle = true;
        host.Click($"##telrotro-sidebar-{bob.Identifier}-greeted");
        host.Frame(2);
        Assert.True(bob.IsGreeted);
    }

    [Fact]
    public void AConfigOfAnOlderSchemaComesUpAs28WithTheStepsAppliedAndSaved()
    {
        // The host is built directly rather than through Start, so a version 23 config can be
        // saved before the plug-in loads.
        using var host = new StandInHost(Directory.CreateTempSubdirectory().FullName, TextWriter.Null, TextWriter.Null);
        host.PluginInterface.SavePluginConfig(new Configuration
        {
            Version = 23, PrivacyFilterEnabled = true, PrivacyPersistUnknownChannels = false, Tabs = [new Tab { Name = "old" }],
        });
        host.Load(typeof(Plugin).Assembly);

        Assert.Equal(28, Saved(host).Version);
        Assert.False(Plugin.Config.PrivacyFilterEnabled);
        Assert.DoesNotContain(Plugin.Config.Tabs, t => t.Name == "old");
        Assert.Equal(SelfTestStepResult.Pass, host.SelfTests.Steps.OfType<ConfigMigrationV27Step>().Single().RunStep());
    }
}
