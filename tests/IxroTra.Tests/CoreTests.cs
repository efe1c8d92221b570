using Dalamud.Game.Text;
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Util;
using Xunit;

namespace IxroTra.Tests;

public class CoreTests
{
    private const ChatSource All = (ChatSource)4094;

    private static Tab SayTab() => new()
    {
        SelectedChannels = new() { [ChatType.Say] = (All, All) },
    };

    private static Tab TellTab(TellTarget bound)
    {
        var tab = SayTab();
        tab.TellTarget = bound;
        tab.CurrentChannel.SetChannel(InputChannel.Tell);
        tab.CurrentChannel.TellTarget = new TellTarget("Partner", 21, 0, TellReason.Direct);
        return tab;
    }

    [Fact]
    public void ActivatingAStaleTellTabClearsItsTellAndFallsBackToItsChannels()
    {
        var tab = TellTab(TellTarget.Empty());

        TabLifecycleHelpers.OnTabActivated(tab, SayTab());

        Assert.Null(tab.CurrentChannel.TellTarget);
        Assert.Equal(InputChannel.Say, tab.CurrentChannel.Channel);
    }

    [Fact]
    public void ActivatingABoundTellTabOrReclickingOneKeepsItsTell()
    {
        var bound = TellTab(new TellTarget("Bound", 21, 0, TellReason.Direct));
        var reclicked = TellTab(TellTarget.Empty());

        TabLifecycleHelpers.OnTabActivated(bound, SayTab());
        TabLifecycleHelpers.OnTabActivated(reclicked, reclicked);

        Assert.Equal(InputChannel.Tell, bound.CurrentChannel.Channel);
        Assert.NotNull(bound.CurrentChannel.TellTarget);
        Assert.Equal(InputChannel.Tell, reclicked.CurrentChannel.Channel);
        Assert.NotNull(reclicked.CurrentChannel.TellTarget);
    }

    [Theory]
    [InlineData("", false)]
    [InlineData("Partner", true)]
    public void ATellTargetIsSetOnlyWithAName(string name, bool set)
    {
        Assert.Equal(set, new TellTarget(name, 21, 0, TellReason.Direct).IsSet());
    }

    [Theory]
    [InlineData(ChatType.Say, InputChannel.Say, ChatType.Say, "/s")]
    [InlineData(ChatType.TellIncoming, InputChannel.Tell, ChatType.TellOutgoing, "/r")]
    [InlineData(ChatType.CrossParty, InputChannel.Party, ChatType.Party, "/p")]
    [InlineData(ChatType.Linkshell3, InputChannel.Linkshell3, ChatType.Linkshell3, "/l3")]
    [InlineData(ChatType.CrossLinkshell1, InputChannel.CrossLinkshell1, ChatType.CrossLinkshell1, "/cwl1")]
    [InlineData(ChatType.CrossLinkshell6, InputChannel.CrossLinkshell6, ChatType.CrossLinkshell6, "/cwl6")]
    [InlineData(ChatType.ExtraChatLinkshell8, InputChannel.ExtraChatLinkshell8, ChatType.ExtraChatLinkshell8, "/ecl8")]
    public void ChatTypesMapToTheirInputChannelAndBack(ChatType type, InputChannel channel, ChatType back, string prefix)
    {
        Assert.Equal(channel, type.ToInputChannel());
        Assert.Equal(back, channel.ToChatType());
        Assert.Equal(prefix, channel.Prefix());
    }

    [Fact]
    public void ChatTypesNoOneSendsToHaveNoInputChannel()
    {
        Assert.Null(ChatType.Echo.ToInputChannel());
    }

    [Theory]
    [InlineData(XivChatRelationKind.None, ChatSource.None)]
    [InlineData(XivChatRelationKind.LocalPlayer, ChatSource.LocalPlayer)]
    [InlineData(XivChatRelationKind.EngagedEnemy, ChatSource.EngagedEnemy)]
    public void RelationKindsBecomeTheirSourceBit(XivChatRelationKind kind, ChatSource source)
    {
        var code = new ChatCode(XivChatType.Say, kind, kind);

        Assert.Equal(ChatType.Say, code.Type);
        Assert.Equal(source, code.Source);
        Assert.Equal(source, code.Target);
    }

    [Theory]
    [InlineData(ChatType.Say, ChatSource.OtherPlayer, true)]
    [InlineData(ChatType.Say, ChatSource.None, true)]
    [InlineData(ChatType.Say, ChatSource.LocalPlayer, false)]
    [InlineData(ChatType.Party, ChatSource.OtherPlayer, false)]
    public void ATabMatchesItsChannelsFromTheSourcesItShows(ChatType type, ChatSource source, bool matches)
    {
        var tab = new Tab { SelectedChannels = new() { [ChatType.Say] = (ChatSource.OtherPlayer, All) } };
        var message = Message.FakeMessage([], new ChatCode(type, source, ChatSource.None));

        Assert.Equal(matches, tab.Matches(message));
    }
}
