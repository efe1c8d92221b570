// Stand-in for Dalamud (the plug-in host): a console program that loads the real plug-in and reads
// commands from standard input, one a line, as the README's table lists them.
// Usage: IxroTra.Host [config-directory]   (a new temporary folder when none is given)
using System.Reflection;
using Dalamud.Game.ClientState.Conditions;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Game.Text;
using IxroTra.Host;

// Drives the plug-in from a console, one command a line from standard input, unlike Dalamud, which
// runs plug-ins inside the game; each command calls one StandInHost method, an exception prints as
// an error line and the loop goes on, and "quit" or the end of input unloads the plug-in and
// prints "unloaded".
var configDirectory = args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("ixrotra-host-").FullName;
Console.WriteLine($"config: {configDirectory}");
using var host = new StandInHost(configDirectory, Console.Out, Console.Error);
host.Load(Assembly.Load("IxroTra"));
Console.WriteLine("loaded");

while (Console.ReadLine() is { } line)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#'))
        continue;
    var space = line.IndexOf(' ');
    var command = space < 0 ? line : line[..space];
    var rest = space < 0 ? string.Empty : line[(space + 1)..].Trim();
    try
    {
        switch (command)
        {
            case "frame":
                host.Frame(rest.Length > 0 ? int.Parse(rest) : 1);
                break;
            case "chat":
                var typeEnd = rest.IndexOf(' ');
                var type = Enum.Parse<XivChatType>(typeEnd < 0 ? rest : rest[..typeEnd], true);
                var message = typeEnd < 0 ? string.Empty : rest[(typeEnd + 1)..];
                var colon = message.IndexOf(": ", StringComparison.Ordinal);
                host.Chat(type, colon < 0 ? string.Empty : message[..colon].Trim(), colon < 0 ? message : message[(colon + 2)..]);
                break;
            case "click":
                host.Click(rest);
                break;
            case "type":
                var (label, text) = SplitLabel(rest);
                host.Type(label, text);
                break;
            case "write":
                var (input, written) = SplitLabel(rest);
                host.Write(input, written);
                break;
            case "key":
                host.Hold(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<VirtualKey>).ToArray());
                break;
            case "open" when rest == "main":
                host.PluginInterface.UiBuilder.RaiseOpenMainUi();
                break;
            case "open" when rest == "config":
                host.PluginInterface.UiBuilder.RaiseOpenConfigUi();
                break;
            case "condition":
                var (flag, state) = SplitLabel(rest);
                host.Condition.Set(Enum.Parse<ConditionFlag>(flag, true), On(state));
                break;
            case "login":
                host.ClientState.IsLoggedIn = On(rest);
                break;
            case "logmessage":
                var (id, name) = SplitLabel(rest);
                host.ChatGui.AddLogMessage(uint.Parse(id), name.Length > 0 ? name : null).GetAwaiter().GetResult();
                break;
            case "honorific" when rest == "off":
                host.Honorific.Unload();
                break;
            case "honorific":
                var (version, title) = SplitLabel(rest);
                var api = Version.Parse(version);
                host.Honorific.Load((uint)api.Major, (uint)api.Minor, title);
                break;
            case "extrachat":
                var linkshells = new List<string>();
                for (var left = rest; left.Length > 0;)
                {
                    (var linkshell, left) = SplitLabel(left);
                    linkshells.Add(linkshell);
                }
                host.ExtraChat.SetLinkshells(linkshells);
                break;
            case "dump":
                Console.Write(host.Dump());
                break;
            case "selftest":
                host.SelfTest();
                break;
            case "quit":
                host.Dispose();
                Console.WriteLine("unloaded");
                return 0;
            default:
                Console.WriteLine($"error: unknown command {command}");
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine($"error: {e}");
    }
}
host.Dispose();
Console.WriteLine("unloaded");
return 0;

// "on" or "off".
static bool On(string state) => state switch
{
    "on" => true,
    "off" => false,
    _ => throw new FormatException($"on or off, not {state}"),
};

// A label is one word, or a "quoted" run of words; the text is what follows it.
static (string Label, string Text) SplitLabel(string rest)
{
    if (rest.StartsWith('"') && rest.IndexOf('"', 1) is var close and > 0)
        return (rest[1..close], rest[(close + 1)..].TrimStart());
    var space = rest.IndexOf(' ');
    return space < 0 ? (rest, string.Empty) : (rest[..space], rest[(space + 1)..]);
}
