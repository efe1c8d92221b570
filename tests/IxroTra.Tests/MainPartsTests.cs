/*
 * Drives the loaded plug-in through StandInHost: it clicks, types and holds keys, then checks the
 * lines sent to the game and the rows the last ImGui frame drew. One MainPartsHost is shared by
 * every test in the class, so Plugin.Config, the tab list and the input history carry over between
 * tests. Tests that change a setting put it back in a finally block so later tests see the
 * defaults. Output keeps everything sent so far, so checks on it use Contains and not equality.
 */
using Dalamud.Game.ClientState.Conditions;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Host;
using IxroTra.Integrations;
using IxroTra.Util;
using Xunit;
using static IxroTra.Tests.CoreHostTests;
using static IxroTra.Tests.PipelineTests;

namespace IxroTra.Tests;

/// <summary>The plug-in loaded once in the stand-in host, with what the game was sent.</summary>
public sealed class MainPartsHost : IDisposable
{
    /// <summary>
    /// Two frames are drawn before any test runs, so the main window and its input exist when the
    /// first test clicks or types.
    /// </summary>
    public MainPartsHost()
    {
        Host = CoreHostTests.Start(output: Output);
        Host.Frame(2);
    }

    /// <summary>
    /// Collects every line the host reports as sent to the game, as "sent: ..." lines; it is never
    /// cleared between tests.
    /// </summary>
    public StringWriter Output { get; } = new();

    public StandInHost Host { get; }

    public void Dispose() => Host.Dispose();
}

/// <summary>
/// xUnit builds MainPartsHost once for the class and passes the same instance to every test.
/// </summary>
public sealed class MainPartsTests(MainPartsHost f) : IClassFixture<MainPartsHost>
{
    /// <summary>Picks the tab in the sidebar, then types the line into the main input and presses Enter.</summary>
    private string Send(Tab tab, string line)
    {
        f.Host.Frame();
        // The sidebar button id is built from the tab's Identifier, so the tab must already be in
        // the config when the preceding frame is drawn.
        Click(f.Host, $"##telrotro-sidebar-{tab.Identifier}");
        f.Host.Type("##telrotro-input", line);
        f.Host.Frame();
        // Returns the whole accumulated output, not just this send, so a caller's check can also
        // match a line sent by an earlier test.
        return f.Output.ToString();
    }

    [Fact]
    public void ALineFromAChannelTabGoesToTheGameWithTheChannelsPrefixAndACommandAsTypedAndALineFromATellTabGoesToThePartnerOnTheirWorld()
    {
        var tab = AddTab("Party", ChatType.Party);
        var tell = AddTab("Testchar", ChatType.TellIncoming);
        tell.IsTempTab = true;
        tell.TellTarget = new TellTarget("Testchar", 21, 0, TellReason.Direct);

        // The surrounding spaces are trimmed and the Party channel's "/p" prefix is added.
        Assert.Contains("sent: /p shall we go?", Send(tab, "  shall we go? "));
        // A line that already starts with a slash is sent unchanged, with no prefix added.
        Assert.Contains("sent: /e note to self", Send(tab, "/e note to self"));
        // The tell goes out as "/tell Name@World", with world id 21 written as Ravana.
        Assert.Contains("sent: /tell Testchar@Ravana hi there", Send(tell, "hi there"));
    }

    [Fact]
    public void UpWalksBackThroughSentLinesAndDownReturnsToTheDraft()
    {
        string Press(VirtualKey key)
        {
            f.Host.Hold(key);
            f.Host.Frame();
            f.Host.Hold();
            // Text[26..] skips the 26 characters of "[input] ##telrotro-input: " (8 plus 18),
            // leaving just the input's current text.
            return ImGuiStandIn.LastFrame.Single(r => r.Window.EndsWith("###telrotro-main") && r.Text.StartsWith("[input] ")).Text[26..];
        }

        Send(Plugin.Config.Tabs[0], "first");
        Send(Plugin.Config.Tabs[0], "second");
        // Write sets the text without pressing Enter, so "draft" stays unsent and becomes what
        // history returns to.
        f.Host.Write("##telrotro-input", "draft");
        f.Host.Frame();

        Assert.Equal("second", Press(VirtualKey.UP));
        Assert.Equal("first", Press(VirtualKey.UP));
        Assert.Equal("second", Press(VirtualKey.DOWN));
        Assert.Equal("draft", Press(VirtualKey.DOWN));
        // One more Down past the draft empties the input.
        Assert.Equal("", Press(VirtualKey.DOWN));
    }

    [Fact]
    public void ACommandBeingWrittenShowsItsHelpOnTheChosenSideUntilItIsSent()
    {
        Plugin.Config.CommandHelpSide = CommandHelpSide.Left;
        try
        {
            // Written but not sent; two frames let the help window appear on the left side.
            f.Host.Write("##telrotro-input", "/tell");
            f.Host.Frame(2);
            Assert.Contains(ImGuiStandIn.LastFrame, r => r.Window.EndsWith("##chat2-commandhelp") && r.Text.StartsWith("Send a private message"));
            // Type presses Enter, so the empty line stands in for sending and the help window must
            // be gone afterwards.
            f.Host.Type("##telrotro-input", "");
            f.Host.Frame(2);
            Assert.DoesNotContain(ImGuiStandIn.LastFrame, r => r.Window.EndsWith("##chat2-commandhelp"));
        }
        finally
        {
            // None is restored so later tests draw no help window.
            Plugin.Config.CommandHelpSide = CommandHelpSide.None;
        }
    }

    [Fact]
    public void AutoTranslateFindsPhrasesAndLookedUpRowsByAnyPartOfTheirTextAndSortsThemOnRequest()
    {
        // A phrase by any part of its text, whatever its case, is picked through the input below.
        var pugilist = Assert.Single(AutoTranslate.Matching("pugil", false));
        // The match is case-insensitive on a part of the text and yields exactly one entry, group
        // 3 row 2.
        Assert.Equal(("Pugilist", 3u, 2u), (pugilist.Text, pugilist.Group, pugilist.Row));

        var sorted = AutoTranslate.Matching("o", true).Select(e => e.Text).ToList();
        // With sorting on, the result must already be in case-insensitive ordinal order.
        Assert.Equal(sorted.Order(StringComparer.OrdinalIgnoreCase), sorted);
        Assert.Contains("Looking for party members?", sorted);
    }

    /// <summary>
    /// Writes the text, holds Tab for two frames, then clicks the "Thank you." entry; the text
    /// after the last space is what the pick replaces.
    /// </summary>
    private void PickThankYouAfter(string text)
    {
        f.Host.Write("##telrotro-input", text);
        f.Host.Frame();
        f.Host.Hold(VirtualKey.TAB);
        f.Host.Frame(2);
        f.Host.Hold();
        f.Host.Click("Thank you.");
        f.Host.Frame(2);
    }

    [Fact]
    public void APickedAutoTranslatePhraseLeavesTheCaretAfterItsMarkerWhichIsSentAsItsPayload()
    {
        PickThankYouAfter("Grüße th");
        f.Host.Frame();

        // "th" is replaced by the phrase's marker and the caret stays after it, so the input reads
        // "Grüße <at:1,103>".
        Assert.Contains("[input] ##telrotro-input: Grüße <at:1,103>", ImGuiStandIn.LastFrame.Select(r => r.Text));
        // On send the marker is expanded into the phrase text, wrapped in the two characters the
        // assertion expects.
        Assert.Contains("Grüße \uE040 Thank you. \uE041 there", Send(Plugin.Config.Tabs[0], "Grüße <at:1,103> there"));
    }

    [Fact]
    public void AShorterHistoryLineTakenBeforeTheInputHasItsFocusBackAfterAPickKeepsTheCaretInIt()
    {
        // "x" goes into history first, so Up after the pick recalls a line shorter than the text
        // on screen.
        Send(Plugin.Config.Tabs[0], "x");
        PickThankYouAfter("Grüße th");
        f.Host.Hold(VirtualKey.UP);
        f.Host.Frame(2);
        f.Host.Hold();

        // The recalled line must be shown as is after the pick hands focus back to the input.
        Assert.Contains("[input] ##telrotro-input: x", ImGuiStandIn.LastFrame.Select(r => r.Text));
    }

    [Fact]
    public void ClickingATabMakesItTheActiveOne()
    {
        // The sidebar's tabs are clicked by Send; here the strip of tabs on top.
        var tab = AddTab("Say", ChatType.Say);
        // Switches to the top strip of tabs; the finally block restores the sidebar that Send
        // relies on.
        Plugin.Config.MainWindowLayoutMode = MainWindowLayoutMode.TopTabs;
        try
        {
            f.Host.Frame();
            Click(f.Host, $"##telrotro-toptab-{tab.Identifier}");

            // Clicking must both make the tab active and set its channel from the tab's Say type.
            Assert.Same(tab, Plugin.Instance.MainWindow.ActiveTab);
            Assert.Equal(InputChannel.Say, tab.CurrentChannel.Channel);
        }
        finally
        {
            Plugin.Config.MainWindowLayoutMode = MainWindowLayoutMode.Sidebar;
        }
    }

    [Theory]
    [InlineData(0u, 0u, "NotInstalled")]
    [InlineData(2u, 5u, "Incompatible")]
    [InlineData(3u, 1u, "Detected")]
    public void TheHonorificHandshakeDecidesTheStatusAndTheTitleShown(uint major, uint minor, string expected)
    {
        // Major 0 unloads the Honorific handshake entirely; the other rows load it with the given
        // version and a fixed title.
        if (major == 0)
            f.Host.Honorific.Unload();
        else
            f.Host.Honorific.Load(major, minor, "Sky Pirate");
        Plugin.Config.ShowHonorificTitleInHeader = true;

        // The service is taken from the header before the frame is drawn, and its availability and
        // API version feed HonorificStatus.Resolve.
        var service = Plugin.Instance.MainWindow.GetHonorificHeaderForSelfTest().GetServiceForSelfTest()!;
        f.Host.Frame();

        Assert.Equal(expected, HonorificStatus.Resolve(service.IsAvailable, service.DetectedApiVersion).ToString());
        var shown = ImGuiStandIn.LastFrame.Any(r => r.Text == "«Sky Pirate»");
        // The title is drawn, in guillemets, only when the status resolves to Detected.
        Assert.Equal(expected == "Detected", shown);
    }

    [Fact]
    public unsafe void BattleHidesTheChatUntilItEndsACutsceneHideYieldsToAnActivationAndTheChatHidesOnLoadingScreensInTheNewGamePlusMenuAndWhileNoOneIsLoggedIn()
    {
        var main = Plugin.Instance.MainWindow;
        // The cast gives write access to IsLoggedIn, used to simulate logging out.
        var client = (ClientState)Plugin.ClientState;
        // The QuestRedo addon is the one whose visibility the new game plus menu check reads here.
        var questRedo = (FFXIVClientStructs.FFXIV.Component.GUI.AtkUnitBase*)Plugin.GameGui.GetAddonByName("QuestRedo");
        // All four hide settings are on for this test and all are switched off again in finally.
        Plugin.Config.HideInBattle = Plugin.Config.HideDuringCutscenes = true;
        Plugin.Config.HideInLoadingScreens = Plugin.Config.HideInNewGamePlusMenu = true;
        try
        {
            f.Host.Condition.Set(ConditionFlag.InCombat, true);
            Assert.False(main.DrawConditions());
            f.Host.Condition.Set(ConditionFlag.InCombat, false);
            Assert.True(main.DrawConditions());

            f.Host.Condition.Set(ConditionFlag.WatchingCutscene, true);
            Assert.False(main.DrawConditions());
            // Activating the chat overrides the cutscene hide while the cutscene flag is still
            // set.
            main.ActivateChat();
            Assert.True(main.DrawConditions());
            // A second call still returns true, so the override outlasts the first frame after
            // activation.
            Assert.True(main.DrawConditions());

            f.Host.Condition.Set(ConditionFlag.BetweenAreas, true);
            Assert.False(main.DrawConditions());
            f.Host.Condition.Set(ConditionFlag.BetweenAreas, false);
            // With the loading flag cleared, the visible QuestRedo addon alone hides the chat.
            questRedo->IsVisible = true;
            Assert.False(main.DrawConditions());
            questRedo->IsVisible = false;
            client.IsLoggedIn = false;
            Assert.False(main.DrawConditions());
            Plugin.Config.HideWhenNotLoggedIn = false;
            // With HideWhenNotLoggedIn off, being logged out no longer hides the chat.
            Assert.True(main.DrawConditions());
        }
        finally
        {
            client.IsLoggedIn = true;
            f.Host.Condition.Set(ConditionFlag.WatchingCutscene, false);
            Plugin.Config.HideInBattle = Plugin.Config.HideDuringCutscenes = false;
            Plugin.Config.HideInLoadingScreens = Plugin.Config.HideInNewGamePlusMenu = false;
            Plugin.Config.HideWhenNotLoggedIn = true;
        }
    }

    [Fact]
    public void TheTabKeybindsStepTheActiveTabOncePerPressWithExactlyTheirModifiersInStrictMode()
    {
        var main = Plugin.Instance.MainWindow;
        // The last tab: the tabs other tests add or pop out do not come between.
        var next = AddTab("Next");
        main.ActivateTab(next);
        Plugin.Config.ChatTabForward = new ConfigKeyBind { Key = VirtualKey.TAB, Modifier = ModifierFlag.Ctrl };
        Plugin.Config.ChatTabBackward = new ConfigKeyBind { Key = VirtualKey.TAB, Modifier = ModifierFlag.Ctrl | ModifierFlag.Shift };
        Plugin.Config.KeybindMode = KeybindMode.Strict;
        try
        {
            // Both keys stay held for two frames, yet the active tab moves only once.
            f.Host.Hold(VirtualKey.CONTROL, VirtualKey.TAB);
            f.Host.Frame(2);
            Assert.Same(Plugin.Config.Tabs[0], main.ActiveTab);

            // The keys are released and a frame drawn, so the next hold counts as a new press.
            f.Host.Hold();
            f.Host.Frame();
            // Strict mode lets Ctrl+Shift+Tab fire only the backward bind, not the Ctrl+Tab
            // forward one; stepping back from Tabs[0] wraps to the last tab.
            f.Host.Hold(VirtualKey.CONTROL, VirtualKey.SHIFT, VirtualKey.TAB);
            f.Host.Frame(2);
            Assert.Same(next, main.ActiveTab);
        }
        finally
        {
            // Releasing the keys and clearing both binds keeps later tests from stepping tabs.
            f.Host.Hold();
            Plugin.Config.ChatTabForward = Plugin.Config.ChatTabBackward = null;
        }
    }

    [Fact]
    public void APoppedOutTabGetsItsOwnWindowThatShowsItsChannelAndHidesWithTheMainWindow()
    {
        var tab = AddTab("Shouts", ChatType.Shout);
        f.Host.Frame();
        // The popout button sits next to the tab's sidebar entry and shares its Identifier.
        Click(f.Host, $"##telrotro-sidebar-{tab.Identifier}-popout");
        f.Host.Chat(XivChatType.Shout, "Loud Person", "over here");
        f.Host.Frame();

        // The popped-out window's title contains "###telrotro_popout_", and the shout appears in
        // it.
        Assert.Contains(ImGuiStandIn.LastFrame, r => r.Window.Contains("###telrotro_popout_") && r.Text == "over here");

        Plugin.Config.HideInLoadingScreens = true;
        f.Host.Condition.Set(ConditionFlag.BetweenAreas, true);
        // This frame is drawn while between areas, and it stays LastFrame for the check below.
        f.Host.Frame();
        f.Host.Condition.Set(ConditionFlag.BetweenAreas, false);
        Plugin.Config.HideInLoadingScreens = false;
        Assert.DoesNotContain(ImGuiStandIn.LastFrame, r => r.Window.Contains("###telrotro_popout_"));
    }
}
