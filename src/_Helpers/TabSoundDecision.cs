/*
 * Decides whether an incoming message plays its tab's sound from three flags alone, with no stored
 * state.
 */
namespace IxroTra._Helpers;

public static class TabSoundDecision
{
    /// Per-tab sound gating. The active tab never plays here;
    /// inactive tabs fire only when the per-tab toggle is on AND the global
    /// PlaySounds master switch is on.
    public static bool ShouldPlay(bool isActiveTab, bool tabSoundEnabled, bool globalSoundsEnabled)
        => !isActiveTab && tabSoundEnabled && globalSoundsEnabled;
}
