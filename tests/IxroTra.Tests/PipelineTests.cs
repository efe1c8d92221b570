/*
 * Runs chat lines through StandInHost and the plug-in's SQLite-backed MessageStore, then reads the
 * tabs' lists and the store's per-type counts. Most tests start their own host; the reload test
 * reuses one directory so a second start opens the same database and config. The static helpers
 * add tabs under TabsListLock, read a tab's texts through its read-only handle and insert rows
 * directly, bypassing the chat path. The remaining tests cover source filtering, chunk styling,
 * refill after reload, retention sweeps, the privacy filter, automatic tell tabs, export and
 * failed-tell notices. MainPartsTests and SettingsTests reuse these helpers.
 */
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin;
using IxroTra.Code;
using IxroTra.Export;
using IxroTra.Host;
using IxroTra.Util;
using Xunit;
using static IxroTra.Tests.CoreHostTests;

namespace IxroTra.Tests;

/// <summary>Chat lines from the host to the tabs and the store, through the stand-in host and a real SQLite file.</summary>
public class PipelineTests
{
    /// <summary>
    /// Always resolves to the store of the plug-in instance currently loaded.
    /// </summary>
    private static MessageStore Store => Plugin.Instance.MessageManager.Store;

    /// <summary>
    /// The tab list is shared with the plug-in, so it is only changed while TabsListLock is held.
    /// </summary>
    internal static Tab AddTab(string name, params ChatType[] types)
    {
        var tab = TabsUtil.Preset(name, types);
        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.Add(tab);
        return tab;
    }

    private static List<string> Texts(Tab tab)
    {
        // The read-only handle is disposed at the end of the method, after ToList has copied the
        // texts out.
        using var messages = tab.Messages.GetReadOnly();
        return messages.Select(m => m.ContentSource.TextValue).ToList();
    }

    /// <summary>
    /// Uses a separate connection so the count does not go through the plug-in's own connection;
    /// keys are ChatType values cast to int.
    /// </summary>
    internal static Dictionary<int, long> Counts()
    {
        using var connection = Store.OpenSecondaryConnection();
        return Store.GetMessageCountsByChatType(connection);
    }

    /// <summary>
    /// Writes a row straight to the store with no sender or target sources and the text "stored",
    /// so it reaches tabs only through a refill.
    /// </summary>
    internal static void Insert(ChatType type, DateTimeOffset date) => Store.Insert(new Message
    {
        Code = new ChatCode(type, ChatSource.None, ChatSource.None),
        Date = date,
        ContentSource = new SeString(new TextPayload("stored")),
    });

    [Fact]
    public void AChatLineReachesTheTabsThatShowItsChannelOnly()
    {
        using var host = Start();
        var say = AddTab("say", ChatType.Say);
        var party = AddTab("party", ChatType.Party);
        var others = AddTab("others");
        // The "others" tab takes Say lines only when the first source is OtherPlayer.
        others.SelectedChannels[ChatType.Say] = (ChatSource.OtherPlayer, TabsUtil.AllSources);

        host.Chat(XivChatType.Say, "Someone", "hello");
        // The sender's relation in the game's code meets the tab's source mask.
        host.Chat((XivChatType)((ushort)XivChatType.Say | (int)XivChatRelationKind.Other << 11), "Someone", "theirs");
        // LocalPlayer reaches the Say tab but not "others"; "hello" carries no relation bits and
        // reaches both.
        host.Chat((XivChatType)((ushort)XivChatType.Say | (int)XivChatRelationKind.LocalPlayer << 11), "Someone", "mine");

        Assert.Equal(["hello", "theirs", "mine"], Texts(say));
        Assert.Empty(Texts(party));
        Assert.Equal(["hello", "theirs"], Texts(others));
    }

    [Fact]
    public void ChunksKeepTheirStyleUntilItIsSwitchedOffAndWebAddressesBecomeLinks()
    {
        var text = new SeString(new EmphasisItalicPayload(true), new TextPayload("see www.example.com now"),
            new EmphasisItalicPayload(false), new TextPayload(" plain"));

        // Each chunk is cast to TextChunk, so the test also requires that this text gives no other
        // kind of chunk.
        var chunks = ChunkUtil.ToChunks(text, ChunkSource.Content, ChatType.Say).Cast<TextChunk>().ToList();

        // The web address becomes a chunk of its own between "see " and " now".
        Assert.Equal(["see ", "www.example.com", " now", " plain"], chunks.Select(c => c.Content));
        // Italic stays on across all three chunks until the closing italic payload, and " plain"
        // is upright.
        Assert.Equal([true, true, true, false], chunks.Select(c => c.Italic));
        // The link gains an https scheme and a trailing slash.
        Assert.Equal("https://www.example.com/", Assert.IsType<UriPayload>(chunks[1].Link).Uri.ToString());
        Assert.All(chunks, c => Assert.Equal(ChatType.Say, c.FallbackColour));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AfterAReloadTheTabsRefillFromTheStoreWithPreviousSessionsOnlyWhenAsked(bool previousSessions)
    {
        // A fresh directory shared by both starts, so the second start finds the first session's
        // config and database.
        var dir = Directory.CreateTempSubdirectory().FullName;
        using (var first = Start(dir))
        {
            AddTab("say", ChatType.Say);
            Plugin.Config.FilterIncludePreviousSessions = previousSessions;
            // Saved explicitly so the reloaded plug-in reads the filter setting.
            Plugin.Instance.SaveConfig();
            first.Chat(XivChatType.Say, "Someone", "hello");
            // Dated after the next start: that session's refill shows it when done.
            Insert(ChatType.Say, DateTimeOffset.Now.AddHours(1));
        }

        // The refill runs asynchronously, hence the wait below.
        using var again = Start(dir, PluginLoadReason.Reload);
        var say = Plugin.Config.Tabs.Single(t => t.Name == "say");

        // Waits up to 5 seconds for the refill to bring in the inserted row.
        Assert.True(SpinWait.SpinUntil(() => Texts(say).Contains("stored"), 5000));
        // "hello" belongs to the earlier session and appears only when
        // FilterIncludePreviousSessions is on.
        Assert.Equal(previousSessions ? ["hello", "stored"] : ["stored"], Texts(say));
    }

    [Fact]
    public void TheRetentionSweepDeletesOnlyWhatIsOlderThanItsChannelKeepsAndRefillsTheTabsAndDoesNotStartWhileTheDatabaseIsBusyOrWhenItIsNotDue()
    {
        using var host = Start();
        var say = AddTab("say", ChatType.Say);
        var now = DateTimeOffset.Now;
        // Say keeps 5 days: the row 10 days old goes and the one 1 day old stays.
        Insert(ChatType.Say, now.AddDays(-10));
        Insert(ChatType.Say, now.AddDays(-1));
        // TellIncoming gets no limit in this test, and its 10-day-old row survives.
        Insert(ChatType.TellIncoming, now.AddDays(-10));
        Insert(ChatType.Shout, now.AddDays(-400));
        Plugin.Config.RetentionPerChannelDays[ChatType.Say] = 5;
        // 0 days keeps a channel for good.
        Plugin.Config.RetentionPerChannelDays[ChatType.Shout] = 0;
        // Fills the tabs first, so the say tab holds both Say rows before the sweep.
        Plugin.Instance.MessageManager.FilterAllTabs();

        // true forces a run whether or not a sweep is due.
        Assert.True(Plugin.Instance.MessageManager.StartRetentionSweep(true));
        Assert.True(SpinWait.SpinUntil(() => !Plugin.Instance.RetentionSweepRunning, 5000));

        var counts = Counts();
        Assert.Equal(1, counts[(int)ChatType.Say]);
        Assert.Equal(1, counts[(int)ChatType.TellIncoming]);
        Assert.Equal(1, counts[(int)ChatType.Shout]);
        Assert.NotEqual(DateTimeOffset.MinValue, Plugin.Config.RetentionLastRunAt);
        // The say tab is refilled after the sweep and shows only the surviving row.
        Assert.Single(Texts(say));

        Plugin.Config.RetentionEnabled = true;
        // A sweep has just run, so an unforced start is not due and is refused.
        Assert.False(Plugin.Instance.MessageManager.StartRetentionSweep(false));
        // Holding an Export operation marks the database busy, so even a forced sweep is refused.
        Assert.True(Plugin.Instance.DbOperations.TryBegin(DbOperation.Export));
        Assert.False(Plugin.Instance.MessageManager.StartRetentionSweep(true));
    }

    [Fact]
    public void ThePrivacyFilterKeepsAnUnlistedChannelOutOfTheStoreButNotOutOfItsTabAndBattleLinesAreStoredOnlyWhenAskedFor()
    {
        using var host = Start();
        Plugin.Config.PrivacyFilterEnabled = true;
        // Only TellIncoming and Damage are listed; Say is left off on purpose.
        Plugin.Config.PrivacyPersistChannels = [ChatType.TellIncoming, ChatType.Damage];
        Plugin.Config.PrivacyPersistUnknownChannels = false;
        var say = AddTab("say", ChatType.Say);

        host.Chat(XivChatType.Say, "Someone", "public");
        host.Chat(XivChatType.TellIncoming, "Someone", "private");
        host.Chat((XivChatType)ChatType.Damage, "", "You hit the dummy.");
        // Say is shown in its tab but not stored, and Damage is not stored until battle messages
        // are enabled.
        Assert.Equal([(int)ChatType.TellIncoming], Counts().Keys);
        Plugin.Config.DatabaseBattleMessages = true;
        host.Chat((XivChatType)ChatType.Damage, "", "You hit the dummy.");

        Assert.Equal(["public"], Texts(say));
        // The second Damage line is stored once DatabaseBattleMessages is on; Order() makes the
        // check independent of key order.
        Assert.Equal([(int)ChatType.TellIncoming, (int)ChatType.Damage], Counts().Keys.Order());
    }

    [Fact]
    public void ATellOpensItsPartnersTabWhichTakesTheirTellsBothWaysAndNoOneElsesAndAReopenedTellTabStartsWithTheStoredConversationAndNoTabOpensPastTheLimitOfInlineTellTabs()
    {
        using var host = Start();
        // The null-forgiving operator asserts the service is loaded under the default config.
        var tells = Plugin.Instance.AutoTellTabsService!;

        host.Chat(XivChatType.TellIncoming, "Mira Vale@Bismarck", "hi");
        host.Chat(XivChatType.TellOutgoing, "Mira Vale@Bismarck", "hello back");
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");

        // The tab is found by name and world id; the test uses 22 for Bismarck and 21 for Ravana.
        var mira = tells.FindTempTabSafe("Mira Vale", 22);
        Assert.NotNull(mira);
        Assert.True(mira.IsTempTab);
        Assert.Equal("Mira Vale", mira.TellTarget?.Name);
        // The outgoing reply to Mira lands in Mira's tab, and Bo's line stays out of it.
        Assert.Equal(["hi", "hello back"], Texts(mira));
        Assert.Equal(["psst"], Texts(tells.FindTempTabSafe("Bo Lenn", 21)!));

        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.RemoveAll(t => t.IsTempTab);
        // With a limit of 1, only the first tab reopened below fits.
        Plugin.Config.AutoTellTabsLimit = 1;
        using (var connection = Store.OpenSecondaryConnection())
        using (var sameTime = connection.CreateCommand())
        {
            // Gives every stored row the newest row's Date, so the reopened history can differ
            // only by row order, not time.
            sameTime.CommandText = "UPDATE messages SET Date = (SELECT MAX(Date) FROM messages)";
            sameTime.ExecuteNonQuery();
        }

        host.Chat(XivChatType.TellIncoming, "Mira Vale@Bismarck", "again");
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");

        mira = tells.FindTempTabSafe("Mira Vale", 22)!;
        // The reopened tab starts with the two stored lines, then the new one.
        Assert.Equal(["hi", "hello back", "again"], Texts(mira));
        // Mira's tab fills the single slot, so no tab opens for Bo.
        Assert.Null(tells.FindTempTabSafe("Bo Lenn", 21));

        // A pinned tab counts toward the limit; a popped-out one does not.
        mira.IsPinned = true;
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");
        Assert.Null(tells.FindTempTabSafe("Bo Lenn", 21));
        // Popping Mira's tab out takes it off the limit, and Bo's next tell then opens a tab.
        Plugin.Instance.ChannelPopoutPool.TryOpen(mira);
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");
        Assert.NotNull(tells.FindTempTabSafe("Bo Lenn", 21));
    }

    [Theory]
    [InlineData("Markdown", "| Say | Mira | hello, \"you\" |")]
    [InlineData("Json", "\"message\": \"hello, \\\"you\\\"\"")]
    [InlineData("Csv", ",Say,\"Mira\",\"hello, \"\"you\"\"\"")]
    public void ExportWritesEachFormatWithTheChosenSendersLinesOnlyAndAnExportThatMatchesNothingLeavesTheFileAsItWas(string formatName, string line)
    {
        using var host = Start();
        host.Chat(XivChatType.Say, "Mira", "hello, \"you\"");
        host.Chat(XivChatType.Say, "Bo", "not this one");
        var format = Enum.Parse<ExportFormat>(formatName);
        // The file's extension comes from the chosen format.
        var path = Path.Combine(Plugin.Interface.ConfigDirectory.FullName, "export" + format.Extension());

        int Export(string sender)
        {
            using var connection = Store.OpenSecondaryConnection();
            using var messages = Store.StreamForExport(connection, [(int)ChatType.Say], null, null);
            // Exports only Say rows, filtered by sender, and returns how many lines were written.
            return MessageExporter.ExportToFile(path, format, messages, new MessageExporter.FilterDescription(null, null, null, sender));
        }

        // "mir" picks Mira by part of the name, whatever the case, and writes one line.
        Assert.Equal(1, Export("mir"));
        // A sender that matches nothing writes zero lines; the later read still finds Mira's line,
        // so the file is left as it was.
        Assert.Equal(0, Export("nobody-at-all"));

        var text = File.ReadAllText(path);
        // Read only after both exports, so this checks the first export's file survived the empty
        // one.
        Assert.Contains(line, text);
        Assert.DoesNotContain("not this one", text);
    }

    [Fact]
    public void AnUndeliveredTellIsNotifiedOnlyWhileTheSettingAsksForIt()
    {
        var output = new StringWriter();
        using (var host = Start(output: output))
        {
            // Three log messages go in, the third after the setting is turned off; the host is
            // disposed before the output is read.
            host.ChatGui.AddLogMessage(3832, "Jane Doe");
            host.ChatGui.AddLogMessage(1, "Jane Doe");
            Plugin.Config.NotifyFailedTell = false;
            host.ChatGui.AddLogMessage(50, null);
            host.Frame();
        }

        var notices = output.ToString().Split('\n').Where(l => l.StartsWith("notification:")).ToList();
        // Exactly one notice is expected, naming Jane Doe; TrimEnd drops a trailing carriage
        // return left by the split.
        Assert.Equal(["notification: Warning: Your tell to Jane Doe could not be delivered."], notices.Select(l => l.TrimEnd()));
    }
}
