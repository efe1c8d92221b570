/*
 * The plug-in's way into the game's own state, one part per area. The chat part reads the colours
 * the player set for each channel in the game's settings.
 */
using Microsoft.Extensions.Logging;

namespace IxroTra.GameFunctions;

internal sealed class GameFunctions
{
    public GameFunctions(Plugin plugin, ILogger<GameFunctions> logger, ILoggerFactory loggerFactory)
    {
        Chat = new Chat();
    }

    internal Chat Chat { get; }
}
