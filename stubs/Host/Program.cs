// Stand-in for Dalamud (the plug-in host): a console program that loads the real plug-in and reads
// commands from standard input, one a line:
//   frame [n]                            draw n frames (default 1)
//   chat <ChatType> <sender>: <text>     a chat line; the sender may be Name or Name@World
//   click <label>                        the labelled item reports a click on the next frame
//   type <label> <text>                  the labelled input gets the text and Enter on the next frame (Tab
//                                        instead when the text ends with a tab)
//   key [VirtualKey ...]                 hold these keys down until the next key command (none: let go)
//   dump                                 the labels and texts the last frame drew, per window
//   selftest                             run the registered self-test steps (again: go on after a pause)
//   quit                                 unload the plug-in and exit
// Usage: IxroTra.Host [config-directory]   (a new temporary folder when none is given)
using System.Reflection;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Game.Text;
using IxroTra.Host;

var configDirectory = args.Length > 0 ? args[0] : Directory.CreateTempSubdirectory("ixrotra-host-").FullName;
Console.WriteLine($"config: {configDirectory}");
using var host = new StandInHost(configDirectory, Console.Out, Console.Error);
host.Load(Assembly.Load("IxroTra"));
Console.WriteLine("loaded");

while (Console.ReadLine() is { } line)
{
    line = line.Trim(' ', '\r');
    if (line.Length == 0 || line.StartsWith('#'))
        continue;
    var space = line.IndexOf(' ');
    var command = space < 0 ? line : line[..space];
    var rest = space < 0 ? string.Empty : line[(space + 1)..].Trim(' ');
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
            case "key":
                host.Hold(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<VirtualKey>).ToArray());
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

// A label is one word, or a "quoted" run of words; the text is what follows it.
static (string Label, string Text) SplitLabel(string rest)
{
    if (rest.StartsWith('"') && rest.IndexOf('"', 1) is var close and > 0)
        return (rest[1..close], rest[(close + 1)..].TrimStart());
    var space = rest.IndexOf(' ');
    return space < 0 ? (rest, string.Empty) : (rest[..space], rest[(space + 1)..]);
}
