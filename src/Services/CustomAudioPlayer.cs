/*
 * Plays a tab's notification sound: one of the game's sixteen chat sound effects, the ones a chat
 * line calls up with <se.1> to <se.16>.
 */
using FFXIVClientStructs.FFXIV.Client.UI;
using Microsoft.Extensions.Logging;

namespace IxroTra.Services;

internal sealed class CustomAudioPlayer(ILogger<CustomAudioPlayer> logger)
{
    internal void Play(uint soundId)
    {
        if (soundId is < 1 or > 16)
        {
            logger.LogWarning("There is no chat sound effect {Id}", soundId);
            return;
        }

        UIGlobals.PlayChatSoundEffect(soundId);
    }
}
