// Stand-in for Dalamud (the plug-in host): the host itself. It makes the services, loads the plug-in
// as the host does, draws frames, feeds chat lines and takes the lines the game would send.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Game.Text;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.IoC;
using Dalamud.Plugin;
using FFXIVClientStructs.FFXIV.Client.UI;
using Lumina.Excel;
using Lumina.Excel.Sheets;

namespace IxroTra.Host;

/// <summary>The stand-in host with one plug-in.</summary>
public sealed class StandInHost : IDisposable
{
    /// <summary>The game commands that send a line to a channel, and that channel.</summary>
    private static readonly Dictionary<string, XivChatType> ChannelCommands = new(StringComparer.OrdinalIgnoreCase)
    {
        ["/s"] = XivChatType.Say, ["/say"] = XivChatType.Say,
        ["/sh"] = XivChatType.Shout, ["/shout"] = XivChatType.Shout,
        ["/y"] = XivChatType.Yell, ["/yell"] = XivChatType.Yell,
        ["/p"] = XivChatType.Party, ["/party"] = XivChatType.Party,
        ["/a"] = XivChatType.Alliance, ["/alliance"] = XivChatType.Alliance,
        ["/fc"] = XivChatType.FreeCompany, ["/freecompany"] = XivChatType.FreeCompany,
        ["/n"] = XivChatType.NoviceNetwork, ["/novice"] = XivChatType.NoviceNetwork,
        ["/b"] = XivChatType.NoviceNetwork, ["/beginner"] = XivChatType.NoviceNetwork,
        ["/e"] = XivChatType.Echo, ["/echo"] = XivChatType.Echo,
        ["/em"] = XivChatType.CustomEmote, ["/emote"] = XivChatType.CustomEmote,
        ["/t"] = XivChatType.TellOutgoing, ["/tell"] = XivChatType.TellOutgoing,
        ["/l1"] = XivChatType.Ls1, ["/linkshell1"] = XivChatType.Ls1,
        ["/l2"] = XivChatType.Ls2, ["/linkshell2"] = XivChatType.Ls2,
        ["/cwl1"] = XivChatType.CrossLinkShell1, ["/cwlinkshell1"] = XivChatType.CrossLinkShell1,
        ["/cwl2"] = XivChatType.CrossLinkShell2, ["/cwlinkshell2"] = XivChatType.CrossLinkShell2,
    };

    /// <summary>The held keys an ImGui input also reads.</summary>
    private static readonly Dictionary<VirtualKey, ImGuiKey> InputKeys = new()
    {
        [VirtualKey.TAB] = ImGuiKey.Tab, [VirtualKey.UP] = ImGuiKey.UpArrow, [VirtualKey.DOWN] = ImGuiKey.DownArrow,
    };

    private readonly object[] services;

    public StandInHost(string configDirectory, TextWriter output, TextWriter errors, PluginLoadReason reason = PluginLoadReason.Reload)
    {
        Output = output;
        Framework.BindToCurrentThread();
        Data = new DataManager(DataManager.DefaultDataFile);
        var homeWorld = Data.Excel.GetSheet<World>().First(w => w.IsPublic).RowId;
        Player = new PlayerState("Ash Rowan", new RowRef<World>(Data.Excel, homeWorld));
        PluginInterface = new PluginInterface(configDirectory, "IxroTra", reason);
        ChatGui = new ChatGui(Framework);
        SelfTests = new SelfTestRegistry(output);
        Honorific = new HonorificPlugin(PluginInterface);
        ExtraChat = new ExtraChatPlugin(PluginInterface);
        services =
        [
            PluginInterface, new PluginLog(Path.Combine(configDirectory, "host.log"), errors), ChatGui, ClientState, new CommandManager(),
            Condition, Data, Framework, new GameGui(), Keys, new ObjectTable(), new PartyList(), new TargetManager(),
            new TextureProvider(), new GameInteropProvider(), new GameConfig(), new NotificationManager(output), new AddonLifecycle(),
            Player, new SeStringEvaluator(), SelfTests,
        ];
        UIModule.StandInChatSent = OnChatSent;
    }

    public TextWriter Output { get; }

    public Framework Framework { get; } = new();

    public DataManager Data { get; }

    /// <summary>The logged-in local player.</summary>
    public PlayerState Player { get; }

    public PluginInterface PluginInterface { get; }

    public ChatGui ChatGui { get; }

    public ClientState ClientState { get; } = new();

    public Condition Condition { get; } = new();

    public KeyState Keys { get; } = new();

    public SelfTestRegistry SelfTests { get; }

    /// <summary>The Honorific plug-in's side of its IPC.</summary>
    public HonorificPlugin Honorific { get; }

    /// <summary>The ExtraChat plug-in's side of its IPC.</summary>
    public ExtraChatPlugin ExtraChat { get; }

    public IDalamudPlugin? Plugin { get; private set; }

    /// <summary>
    /// Loads the plug-in of the assembly as the host does: its [PluginService] properties are set by
    /// type first, then its constructor runs with the services its parameters name, off the framework
    /// thread while frames keep ticking.
    /// </summary>
    public void Load(Assembly assembly)
    {
        var type = assembly.GetTypes().Single(t => typeof(IDalamudPlugin).IsAssignableFrom(t) && !t.IsAbstract);
        var plugin = RuntimeHelpers.GetUninitializedObject(type);
        const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        foreach (var property in type.GetProperties(all).Where(p => p.IsDefined(typeof(PluginServiceAttribute))))
            property.SetValue(property.GetMethod!.IsStatic ? null : plugin, Service(property.PropertyType));
        var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
        var arguments = constructor.GetParameters().Select(p => Service(p.ParameterType)).ToArray();
        OffFrameworkThread(() => constructor.Invoke(plugin, arguments));
        Plugin = (IDalamudPlugin)plugin;
    }

    /// <summary>Draws frames: each ticks the framework, draws the UI and runs the self-test step due.</summary>
    public void Frame(int count = 1)
    {
        for (var i = 0; i < count; i++)
        {
            Framework.Tick();
            PluginInterface.UiBuilder.RaiseDraw();
            SelfTests.Tick();
        }
    }

    /// <summary>Adds a chat line from a sender, "Name" (home world) or "Name@World"; none for an empty one.</summary>
    public void Chat(XivChatType type, string sender, string text)
    {
        var senderString = new SeString();
        if (sender.Length > 0)
        {
            var at = sender.IndexOf('@');
            var name = at < 0 ? sender : sender[..at];
            var world = at < 0
                ? Player.HomeWorld.RowId
                : Data.Excel.GetSheet<World>().FirstOrDefault(w => w.Name.ExtractText().Equals(sender[(at + 1)..], StringComparison.OrdinalIgnoreCase)).RowId;
            senderString.Payloads.AddRange([new PlayerPayload(name, world), new TextPayload(name), RawPayload.LinkTerminator]);
        }
        ChatGui.AddLine(type, senderString, new SeString(new TextPayload(text))).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Runs the registered self-test steps, a frame at a time, until the last one ends. Frames are
    /// paced a little, as some steps wait for time to pass. A step that still waits after a few
    /// seconds waits for a person: the run pauses so that its button can be clicked, and the next
    /// call goes on from there.
    /// </summary>
    public void SelfTest()
    {
        if (!SelfTests.Running)
            SelfTests.Start();
        while (SelfTests.Running)
        {
            Frame();
            Thread.Sleep(1);
            if (SelfTests.Running && SelfTests.CurrentStepWaited > TimeSpan.FromSeconds(3))
            {
                Output.WriteLine($"selftest: waiting: {SelfTests.CurrentStepName} (click its button, then selftest again)");
                return;
            }
        }
    }

    public void Click(string label) => ImGuiStandIn.Click(label);

    /// <summary>Holds these keys down (none: lets all go), for the game and, for Ctrl, Shift, Tab, Up and Down, ImGui.</summary>
    public void Hold(params VirtualKey[] keys)
    {
        Keys.Down.Clear();
        Keys.Down.UnionWith(keys);
        ImGui.GetIO().KeyCtrl = Keys[VirtualKey.CONTROL];
        ImGui.GetIO().KeyShift = Keys[VirtualKey.SHIFT];
        ImGuiStandIn.Hold(keys.Where(InputKeys.ContainsKey).Select(k => InputKeys[k]));
    }

    public void Type(string label, string text) => ImGuiStandIn.Type(label, text);

    public void Write(string label, string text) => ImGuiStandIn.Write(label, text);

    public string Dump() => ImGuiStandIn.Dump();

    /// <summary>Unloads the plug-in, off the framework thread while frames keep ticking.</summary>
    public void Dispose()
    {
        if (Plugin is { } plugin)
            OffFrameworkThread(plugin.Dispose);
        Plugin = null;
        UIModule.StandInChatSent = null;
        ImGuiStandIn.DropFocus();
    }

    private object Service(Type type)
        => services.FirstOrDefault(type.IsInstanceOfType) ?? throw new InvalidOperationException($"The host has no service {type.Name}");

    private void OffFrameworkThread(Action action)
    {
        var task = Task.Run(action);
        while (!task.IsCompleted)
        {
            Framework.Tick();
            Thread.Sleep(1);
        }
        if (task.Exception?.InnerException is { } e)
            ExceptionDispatchInfo.Throw(e is TargetInvocationException { InnerException: { } inner } ? inner : e);
    }

    /// <summary>
    /// A line the game sends: printed, then run as the game would on the next tick: a channel command
    /// or plain text (Say) comes back as a chat line of the local player (a tell, as one to its
    /// target); another command, as an error line.
    /// </summary>
    private void OnChatSent(byte[] bytes)
    {
        var line = SeString.Parse(bytes).TextValue;
        Output.WriteLine($"sent: {line}");
        Framework.Run(() =>
        {
            var type = XivChatType.Say;
            var text = line;
            if (line.StartsWith('/'))
            {
                var space = line.IndexOf(' ');
                var command = space < 0 ? line : line[..space];
                if (!ChannelCommands.TryGetValue(command, out type))
                {
                    Chat(XivChatType.ErrorMessage, "", $"The command {command} does not exist.");
                    return;
                }
                text = space < 0 ? string.Empty : line[(space + 1)..];
            }
            var sender = Player.CharacterName;
            if (type == XivChatType.TellOutgoing)
            {
                // A player's name has a space in it: the target "First Last@World" ends at the first space after the '@'.
                var space = text.IndexOf(' ', Math.Max(0, text.IndexOf('@')));
                sender = space < 0 ? text : text[..space];
                text = space < 0 ? string.Empty : text[(space + 1)..];
            }
            Chat(type, type == XivChatType.Echo ? "" : sender, text);
        });
    }
}
