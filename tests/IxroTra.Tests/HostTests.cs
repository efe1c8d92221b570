using Dalamud.Bindings.ImGui;
using Dalamud.Game.Text;
using IxroTra.Host;
using Xunit;

namespace IxroTra.Tests;

/// <summary>The whole program in the stand-in host: load, frame, chat, send, quit.</summary>
public class HostTests
{
    [Fact]
    public void TheMainWindowShowsAChatLineAndTheInputBarSendsALineThatComesBack()
    {
        var output = new StringWriter();
        var host = new StandInHost(Directory.CreateTempSubdirectory("ixrotra-host-").FullName, output, output);
        host.Load(typeof(Plugin).Assembly);

        host.Frame();
        host.Chat(XivChatType.Say, "Someone", "hello");
        host.Type("##telrotro-input", "good morning");
        host.Frame(3);

        var main = ImGuiStandIn.LastFrame.Where(r => r.Window.EndsWith("###telrotro-main")).Select(r => r.Text).ToList();
        Assert.Contains("hello", main);
        Assert.Contains("sent: /s good morning", output.ToString());
        Assert.Contains("good morning", main);

        host.Dispose();
        Assert.True(Plugin.Instance.IsDisposing);
    }
}
