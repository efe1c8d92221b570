/*
 * The owner of the plug-in's own slash commands. This version registers none: the game's commands
 * typed into the input bar go to the game, and the main and settings windows open through the
 * host's plug-in menu.
 */
using Microsoft.Extensions.Logging;

namespace IxroTra;

internal sealed class Commands
{
    public Commands(ILogger<Commands> logger)
    {
    }
}
