/*
 * Turns sampled detection flags plus the previous hide reason into the next reason, and separately
 * says whether a reason hides chat. Callers must store the returned reason and pass it back as
 * current on the next call. Battle and cutscene hides persist only through that value, and an
 * override is reachable only from a stored Cutscene.
 */
namespace IxroTra.Util;

/// <summary>
/// Pure decision core for the battle / cutscene chat-hide behaviour.
/// Kept free of any FFXIV / ImGui call so the full matrix of
/// reasons × conditions is unit-testable in isolation.
///
/// A single [C]-toggle key covers a monitor dedicated to the *playing*
/// client: chat hides while you're in battle and/or during a cutscene, each
/// governed by its own option. A [C]=activate request during a cutscene
/// grants a one-off <see cref="ChatHideReason.CutsceneOverride"/> that
/// survives the intro instead of collapsing straight back to Cutscene.
/// </summary>
internal static class ChatHideState
{
    /// <summary>The detection inputs.</summary>
    internal readonly record struct Inputs(
        bool HideInBattle,
        bool InBattle,
        bool HideDuringCutscenes,
        bool CutsceneActive,
        bool ActivateRequested);

    /// <summary>
    /// Compute the next hide reason from <paramref name="current"/> and the
    /// sampled inputs. No dwell, no transition latch — a held cutscene simply
    /// keeps returning <see cref="ChatHideReason.Cutscene"/> because
    /// <c>CutsceneActive</c> stays set.
    ///
    /// Shape, in order:
    ///   1. Leave fired (<c>InBattle == false</c>) while hiding for <c>Battle</c> ⇒ fallthrough.
    ///   2. Leave fired (<c>CutsceneActive == false</c>) while hiding for <c>Cutscene</c>
    ///      or <c>CutsceneOverride</c> ⇒ fallthrough.
    ///   3. Activate hotkey during <c>Cutscene</c> ⇒ <c>CutsceneOverride</c>.
    ///   4. Otherwise re-evaluate the stand-by idle set + option flags.
    /// </summary>
    internal static ChatHideReason Next(ChatHideReason current, in Inputs inputs)
    {
        if (current == ChatHideReason.Battle && !inputs.InBattle)
            current = ChatHideReason.None;

        // The is-pattern binds before &&, so both Cutscene and CutsceneOverride are cleared once
        // no cutscene is active.
        if (current is ChatHideReason.Cutscene or ChatHideReason.CutsceneOverride && !inputs.CutsceneActive)
            current = ChatHideReason.None;

        // Stand-by + cutscene + hotkey ⇒ granted; it collapses back to None
        // once the cutscene ends (rule 2).
        if (current == ChatHideReason.Cutscene && inputs.ActivateRequested)
            return ChatHideReason.CutsceneOverride;

        // A reason that survived the leave checks is kept even if its option was switched off
        // mid-hide. For example, Battle stays while InBattle is true even though HideInBattle is
        // now false.
        if (current != ChatHideReason.None) return current;

        // Cutscene is tested before battle, so with both active and both options on, the result is
        // Cutscene. ActivateRequested is ignored on this path, so a request in the same call that
        // enters Cutscene grants no override until the next call.
        if (inputs.HideDuringCutscenes && inputs.CutsceneActive) return ChatHideReason.Cutscene;
        if (inputs.HideInBattle && inputs.InBattle)              return ChatHideReason.Battle;
        return ChatHideReason.None;
    }

    /// <summary>
    /// True when the reason hides the chat: battle or a cutscene without
    /// the activate override.
    /// </summary>
    internal static bool Hides(ChatHideReason reason)
        => reason is ChatHideReason.Battle or ChatHideReason.Cutscene;
}
