using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin;
using IxroTra.Code;
using IxroTra.Export;
using IxroTra.Host;
using IxroTra.Util;
using Xunit;

namespace IxroTra.Tests;

/// <summary>Chat lines from the host to the tabs and the store, through the stand-in host and a real SQLite file.</summary>
public class PipelineTests
{
    private const ChatSource All = (ChatSource)4094;

    private static string NewDir() => Directory.CreateTempSubdirectory("ixrotra-pipeline-").FullName;

    private static StandInHost Start(string dir, PluginLoadReason reason = PluginLoadReason.Boot)
    {
        // Boot by default: no refill from the store runs behind the test's back.
        var host = new StandInHost(dir, TextWriter.Null, TextWriter.Null, reason: reason);
        host.Load(typeof(Plugin).Assembly);
        return host;
    }

    private static MessageStore Store => Plugin.Instance.MessageManager.Store;

    private static Tab AddTab(string name, params ChatType[] types)
    {
        var tab = new Tab { Name = name };
        foreach (var type in types)
            tab.SelectedChannels[type] = (All, All);
        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.Add(tab);
        return tab;
    }

    private static List<string> Texts(Tab tab)
    {
        using var messages = tab.Messages.GetReadOnly();
        return messages.Select(m => m.ContentSource.TextValue).ToList();
    }

    private static Dictionary<int, long> Counts()
    {
        using var connection = Store.OpenSecondaryConnection();
        return Store.GetMessageCountsByChatType(connection);
    }

    private static void Insert(ChatType type, DateTimeOffset date) => Store.Insert(new Message
    {
        Code = new ChatCode(type, ChatSource.None, ChatSource.None),
        Date = date,
        ContentSource = new SeString(new TextPayload("stored")),
    });

    [Fact]
    public void AChatLineReachesTheTabsThatShowItsChannelOnly()
    {
        using var host = Start(NewDir());
        var say = AddTab("say", ChatType.Say);
        var party = AddTab("party", ChatType.Party);

        host.Chat(XivChatType.Say, "Someone", "hello");

        Assert.Equal(["hello"], Texts(say));
        Assert.Empty(Texts(party));
    }

    [Fact]
    public void ChunksKeepTheirStyleUntilItIsSwitchedOffAndWebAddressesBecomeLinks()
    {
        var text = new SeString(new EmphasisItalicPayload(true), new TextPayload("see www.example.com now"),
            new EmphasisItalicPayload(false), new TextPayload(" plain"));

        var chunks = ChunkUtil.ToChunks(text, ChunkSource.Content, ChatType.Say).Cast<TextChunk>().ToList();

        Assert.Equal(["see ", "www.example.com", " now", " plain"], chunks.Select(c => c.Content));
        Assert.Equal([true, true, true, false], chunks.Select(c => c.Italic));
        Assert.Equal("https://www.example.com/", Assert.IsType<UriPayload>(chunks[1].Link).Uri.ToString());
        Assert.All(chunks, c => Assert.Equal(ChatType.Say, c.FallbackColour));
    }

    [Theory]
    [InlineData(XivChatRelationKind.Other, true)]
    [InlineData(XivChatRelationKind.LocalPlayer, false)]
    public void TheSendersRelationInTheGamesCodeMeetsTheTabsSourceMask(XivChatRelationKind sender, bool shown)
    {
        using var host = Start(NewDir());
        var others = AddTab("others");
        others.SelectedChannels[ChatType.Say] = (ChatSource.OtherPlayer, All);

        host.Chat((XivChatType)((ushort)XivChatType.Say | (int)sender << 11), "Someone", "hello");

        Assert.Equal(shown, Texts(others).Count == 1);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AfterAReloadTheTabsRefillFromTheStoreWithPreviousSessionsOnlyWhenAsked(bool previousSessions)
    {
        var dir = NewDir();
        using (var first = Start(dir))
        {
            AddTab("say", ChatType.Say);
            Plugin.Config.FilterIncludePreviousSessions = previousSessions;
            Plugin.Instance.SaveConfig();
            first.Chat(XivChatType.Say, "Someone", "hello");
            // Dated after the next start: that session's refill shows it when done.
            Insert(ChatType.Say, DateTimeOffset.Now.AddHours(1));
        }

        using var again = Start(dir, PluginLoadReason.Reload);
        var say = Plugin.Config.Tabs.Single(t => t.Name == "say");

        Assert.True(SpinWait.SpinUntil(() => Texts(say).Contains("stored"), 5000));
        Assert.Equal(previousSessions ? ["hello", "stored"] : ["stored"], Texts(say));
    }

    [Fact]
    public void TheRetentionSweepDeletesOnlyWhatIsOlderThanItsChannelKeepsAndRefillsTheTabs()
    {
        using var host = Start(NewDir());
        var say = AddTab("say", ChatType.Say);
        var now = DateTimeOffset.Now;
        Insert(ChatType.Say, now.AddDays(-10));
        Insert(ChatType.Say, now.AddDays(-1));
        Insert(ChatType.TellIncoming, now.AddDays(-10));
        Insert(ChatType.Shout, now.AddDays(-400));
        Plugin.Config.RetentionPerChannelDays[ChatType.Say] = 5;
        // 0 days keeps a channel for good.
        Plugin.Config.RetentionPerChannelDays[ChatType.Shout] = 0;
        Plugin.Instance.MessageManager.FilterAllTabs();

        Assert.True(Plugin.Instance.MessageManager.StartRetentionSweep(true));
        Assert.True(SpinWait.SpinUntil(() => !Plugin.Instance.RetentionSweepRunning, 5000));

        var counts = Counts();
        Assert.Equal(1, counts[(int)ChatType.Say]);
        Assert.Equal(1, counts[(int)ChatType.TellIncoming]);
        Assert.Equal(1, counts[(int)ChatType.Shout]);
        Assert.NotEqual(DateTimeOffset.MinValue, Plugin.Config.RetentionLastRunAt);
        Assert.Single(Texts(say));
    }

    [Fact]
    public void TheSweepDoesNotStartWhileTheDatabaseIsBusyOrWhenItIsNotDue()
    {
        using var host = Start(NewDir());
        Plugin.Config.RetentionEnabled = true;
        Plugin.Config.RetentionLastRunAt = DateTimeOffset.Now.AddHours(-1);

        Assert.False(Plugin.Instance.MessageManager.StartRetentionSweep(false));
        Assert.True(Plugin.Instance.DbOperations.TryBegin(DbOperation.Export));
        Assert.False(Plugin.Instance.MessageManager.StartRetentionSweep(true));
    }

    [Fact]
    public void CleanupDeletesTheGivenTypesOnly()
    {
        using var host = Start(NewDir());
        foreach (var type in new[] { ChatType.Say, ChatType.Party, ChatType.TellIncoming })
            Insert(type, DateTimeOffset.Now);

        Assert.Equal(1, Store.CleanupDeleteTypes([(int)ChatType.Party]));
        Assert.Equal([(int)ChatType.Say, (int)ChatType.TellIncoming], Counts().Keys.Order());
    }

    [Fact]
    public void ThePrivacyFilterKeepsAnUnlistedChannelOutOfTheStoreButNotOutOfItsTab()
    {
        using var host = Start(NewDir());
        Plugin.Config.PrivacyFilterEnabled = true;
        Plugin.Config.PrivacyPersistChannels = [ChatType.TellIncoming];
        Plugin.Config.PrivacyPersistUnknownChannels = false;
        var say = AddTab("say", ChatType.Say);

        host.Chat(XivChatType.Say, "Someone", "public");
        host.Chat(XivChatType.TellIncoming, "Someone", "private");

        Assert.Equal(["public"], Texts(say));
        Assert.Equal([(int)ChatType.TellIncoming], Counts().Keys);
    }

    [Theory]
    [InlineData(false, false)]
    [InlineData(true, true)]
    public void BattleLinesAreStoredOnlyWhenAskedFor(bool storeBattle, bool stored)
    {
        using var host = Start(NewDir());
        Plugin.Config.DatabaseBattleMessages = storeBattle;

        host.Chat((XivChatType)ChatType.Damage, "", "You hit the dummy.");

        Assert.Equal(stored, Counts().ContainsKey((int)ChatType.Damage));
    }

    [Fact]
    public void ATellOpensItsPartnersTabWhichTakesTheirTellsBothWaysAndNoOneElses()
    {
        using var host = Start(NewDir());

        host.Chat(XivChatType.TellIncoming, "Mira Vale@Bismarck", "hi");
        host.Chat(XivChatType.TellOutgoing, "Mira Vale@Bismarck", "hello back");
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");

        var mira = Plugin.Instance.AutoTellTabsService!.FindTempTabSafe("Mira Vale", 22);
        Assert.NotNull(mira);
        Assert.True(mira.IsTempTab);
        Assert.Equal("Mira Vale", mira.TellTarget?.Name);
        Assert.Equal(["hi", "hello back"], Texts(mira));
        Assert.Equal(["psst"], Texts(Plugin.Instance.AutoTellTabsService.FindTempTabSafe("Bo Lenn", 21)!));
    }

    [Fact]
    public void AReopenedTellTabStartsWithTheStoredConversationAndNoTabOpensPastTheLimitOfInlineTellTabs()
    {
        using var host = Start(NewDir());
        var tells = Plugin.Instance.AutoTellTabsService!;
        host.Chat(XivChatType.TellIncoming, "Mira Vale@Bismarck", "hi");
        lock (Plugin.Instance.TabsListLock)
            Plugin.Config.Tabs.Remove(tells.FindTempTabSafe("Mira Vale", 22)!);
        Plugin.Config.AutoTellTabsLimit = 1;

        host.Chat(XivChatType.TellIncoming, "Mira Vale@Bismarck", "again");
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");

        var mira = tells.FindTempTabSafe("Mira Vale", 22)!;
        Assert.Equal(["hi", "again"], Texts(mira));
        Assert.Null(tells.FindTempTabSafe("Bo Lenn", 21));

        // A pinned tab counts toward the limit; a popped-out one does not.
        mira.IsPinned = true;
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");
        Assert.Null(tells.FindTempTabSafe("Bo Lenn", 21));
        Plugin.Instance.ChannelPopoutPool.TryOpen(mira);
        host.Chat(XivChatType.TellIncoming, "Bo Lenn@Ravana", "psst");
        Assert.NotNull(tells.FindTempTabSafe("Bo Lenn", 21));
    }

    [Theory]
    [InlineData("Markdown", "| Say | Mira | hello, \"you\" |")]
    [InlineData("Json", "\"message\": \"hello, \\\"you\\\"\"")]
    [InlineData("Csv", ",Say,\"Mira\",\"hello, \"\"you\"\"\"")]
    public void ExportWritesEachFormatWithTheChosenSendersLinesOnly(string formatName, string line)
    {
        var dir = NewDir();
        using var host = Start(dir);
        host.Chat(XivChatType.Say, "Mira", "hello, \"you\"");
        host.Chat(XivChatType.Say, "Bo", "not this one");
        var format = Enum.Parse<ExportFormat>(formatName);
        var path = Path.Combine(dir, "export" + format.Extension());

        int count;
        using (var connection = Store.OpenSecondaryConnection())
        using (var messages = Store.StreamForExport(connection, [(int)ChatType.Say], null, null))
            count = MessageExporter.ExportToFile(path, format, messages, new MessageExporter.FilterDescription(null, null, null, "mir"));

        var text = File.ReadAllText(path);
        Assert.Equal(1, count);
        Assert.Contains(line, text);
        Assert.DoesNotContain("not this one", text);
    }

    [Fact]
    public void AnUndeliveredTellIsNotifiedOnlyWhileTheSettingAsksForIt()
    {
        var dir = NewDir();
        var output = new StringWriter();
        using (var host = new StandInHost(dir, output, output))
        {
            host.Load(typeof(Plugin).Assembly);
            host.ChatGui.AddLogMessage(3832, "Jane Doe");
            host.ChatGui.AddLogMessage(1, "Jane Doe");
            Plugin.Config.NotifyFailedTell = false;
            host.ChatGui.AddLogMessage(50, null);
            host.Frame();
        }

        var notices = output.ToString().Split('\n').Where(l => l.StartsWith("notification:")).ToList();
        Assert.Equal(["notification: Warning: Your tell to Jane Doe could not be delivered."], notices.Select(l => l.TrimEnd()));
        Directory.Delete(dir, true);
    }
}
