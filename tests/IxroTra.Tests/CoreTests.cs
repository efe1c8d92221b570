/*
 * Checks core tab and channel rules without a running host. Activating a tell tab decides whether
 * its tell channel survives. Each chat type maps to an input channel, back to a chat type and to a
 * command prefix. A type with no input channel maps to null.
 */
using IxroTra.Code;
using IxroTra.GameFunctions.Types;
using IxroTra.Util;
using Xunit;

namespace IxroTra.Tests;

public class CoreTests
{
    /// <summary>
    /// An empty TellTarget name means the tab is not bound to a partner. Rows: unbound and switched
    /// to from another tab loses the tell; bound keeps it; reactivating the same tab keeps it.
    /// </summary>
    [Theory]
    [InlineData("", false, false)]
    [InlineData("Bound", false, true)]
    [InlineData("", true, true)]
    public void ActivatingATellTabKeepsItsTellOnlyWhenBoundToOneOrReclicked(string bound, bool reclick, bool kept)
    {
        // The preset's Say type is the channel the tab falls back to when its tell is dropped.
        var tab = TabsUtil.Preset("", ChatType.Say);
        tab.TellTarget = new TellTarget(bound, 21, 0, TellReason.Direct);
        tab.CurrentChannel.SetChannel(InputChannel.Tell);
        tab.CurrentChannel.TellTarget = new TellTarget("Partner", 21, 0, TellReason.Direct);

        // Passing the tab itself as the previous tab is how a reclick is expressed; a fresh Tab
        // stands for switching in from elsewhere.
        TabLifecycleHelpers.OnTabActivated(tab, reclick ? tab : new Tab());

        Assert.Equal(kept ? InputChannel.Tell : InputChannel.Say, tab.CurrentChannel.Channel);
        Assert.Equal(kept, tab.CurrentChannel.TellTarget is not null);
    }

    /// <summary>
    /// The round trip need not return the starting type: TellIncoming comes back as TellOutgoing
    /// and CrossParty as Party, because the way back names the type a line is sent as.
    /// </summary>
    [Theory]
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
}
