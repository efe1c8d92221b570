using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using FFXIVClientStructs.FFXIV.Component.GUI;
using IxroTra.Host;
using Xunit;

namespace IxroTra.Tests;

/// <summary>The whole program in the stand-in host: load, frame, chat, quit.</summary>
public class HostTests
{
    [Fact]
    public void TheMainWindowShowsAChatLineAndTheHostUnloadsThePlugin()
    {
        var host = new StandInHost(Directory.CreateTempSubdirectory("ixrotra-host-").FullName, TextWriter.Null, TextWriter.Null);
        host.Load(typeof(Plugin).Assembly);

        host.Frame();
        host.Chat(XivChatType.Say, "Someone", "hello");
        host.Frame(3);

        var main = ImGuiStandIn.LastFrame.Where(r => r.Window.EndsWith("###telrotro-main")).Select(r => r.Text).ToList();
        Assert.Contains("hello", main);

        host.Dispose();
        Assert.True(Plugin.Instance.IsDisposing);
    }

    [Fact]
    public unsafe void TheGamesOwnChatLogIsHiddenWhileTheSettingAsksAndShownAgainOnUnload()
    {
        var host = new StandInHost(Directory.CreateTempSubdirectory("ixrotra-host-").FullName, TextWriter.Null, TextWriter.Null);
        host.Load(typeof(Plugin).Assembly);
        var chatLog = (AtkUnitBase*)Plugin.GameGui.GetAddonByName("ChatLog");

        host.Frame();
        Assert.False(chatLog->IsVisible);
        Plugin.Config.HideChat = false;
        host.Frame();
        Assert.True(chatLog->IsVisible);
        chatLog->IsVisible = false;
        host.Frame();
        Assert.False(chatLog->IsVisible);

        Plugin.Config.HideChat = true;
        host.Frame();
        host.Dispose();
        Assert.True(chatLog->IsVisible);
    }
}
