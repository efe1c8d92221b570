/*
 * Builds, once, a case-sensitive map from every non-empty command name, short form and alias of
 * each sheet row to that row, and answers lookups from it.
 */
namespace IxroTra;

using Lumina.Excel.Sheets;

using System;
using System.Collections.Generic;

internal static class AllCommands
{
    private static readonly Dictionary<string, TextCommand> Commands = BuildCommands();

    private static Dictionary<string, TextCommand> BuildCommands()
    {
        var commands = new Dictionary<string, TextCommand>(StringComparer.Ordinal);

        foreach (var command in Sheets.TextCommandSheet)
        {
            // TryAdd keeps the first row in sheet order when two rows share a name, so a later
            // clash is dropped silently.
            if (!command.Command.IsEmpty)
                _ = commands.TryAdd(command.Command.ToString(), command);
            if (!command.ShortCommand.IsEmpty)
                _ = commands.TryAdd(command.ShortCommand.ToString(), command);
            if (!command.Alias.IsEmpty)
                _ = commands.TryAdd(command.Alias.ToString(), command);
            if (!command.ShortAlias.IsEmpty)
                _ = commands.TryAdd(command.ShortAlias.ToString(), command);
        }

        return commands;
    }

    /// <summary>
    /// Input must match exactly, including the slash and case; a miss returns false.
    /// </summary>
    public static bool TryGetValue(
        string command,
        out TextCommand textCommand) => Commands.TryGetValue(command, out textCommand);
}
