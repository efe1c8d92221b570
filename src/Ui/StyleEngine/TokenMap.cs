/*
 * Turns a style token into the ImGui colour slot it overrides, using one static table in which a
 * null entry marks a token with no slot. A lookup ends in one of three ways: a slot is returned,
 * the token is missing from the table, or the token is listed with null. The two failures throw
 * different messages, so a token left out of the table reads differently from a token used on the
 * wrong path.
 */
using System.Collections.Generic;

using Dalamud.Bindings.ImGui;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Maps <see cref="Token"/> onto a raw <see cref="ImGuiCol"/> slot for code paths that
/// still drive ImGui's <c>PushStyleColor</c>. Most tokens are custom-drawn and
/// need <see cref="TokenResolver.Resolve"/> instead — for those the slot is <c>null</c>
/// and calling <see cref="ToImGuiCol"/> throws so the misuse surfaces in development.
/// </summary>
internal static class TokenMap
{
    /// <summary>
    /// For example, Token.Text returns ImGuiCol.Text, Token.AccentPrimary throws the custom-drawing
    /// error, and a Token value with no table entry throws the missing-entry error.
    /// </summary>
    internal static ImGuiCol ToImGuiCol(Token token)
    {
        // TryGetValue keeps "no entry" apart from "entry is null"; a plain default lookup would
        // return null for both and hide a token that was never classified.
        if (!ImGuiSlot.TryGetValue(token, out var slot))
        {
            // Every Token value is expected to appear in the table, either with an ImGuiCol or
            // with null.
            throw new InvalidOperationException($"Token {token} is missing from TokenMap. Add it as ImGuiCol or null.");
        }

        // A listed null means widgets draw this token themselves, so there is no ImGui slot to
        // push.
        if (slot is null)
        {
            // The message names the other path: resolve the token against a theme and pass the
            // resulting uint to the draw list.
            throw new InvalidOperationException(
                $"Token {token} is a custom-drawing token without an ImGuiCol mapping. " +
                "Use TokenResolver.Resolve(token, theme) and feed the uint to DrawList.");
        }

        // Value cannot fail here, because the null case has already thrown above.
        return slot.Value;
    }

    // null = drawn by Widgets and must resolve through TokenResolver instead.
    private static readonly Dictionary<Token, ImGuiCol?> ImGuiSlot =
        new()
        {
            [Token.WindowBg]            = ImGuiCol.WindowBg,
            [Token.ChildBg]             = ImGuiCol.ChildBg,
            [Token.PopupBg]             = ImGuiCol.PopupBg,
            [Token.FrameBg]             = ImGuiCol.FrameBg,
            [Token.FrameBgHovered]      = ImGuiCol.FrameBgHovered,
            [Token.FrameBgActive]       = ImGuiCol.FrameBgActive,
            [Token.Border]              = ImGuiCol.Border,
            [Token.BorderShadow]        = ImGuiCol.BorderShadow,
            [Token.Button]              = ImGuiCol.Button,
            [Token.ButtonHovered]       = ImGuiCol.ButtonHovered,
            [Token.ButtonActive]        = ImGuiCol.ButtonActive,
            [Token.Header]              = ImGuiCol.Header,
            [Token.HeaderHovered]       = ImGuiCol.HeaderHovered,
            [Token.HeaderActive]        = ImGuiCol.HeaderActive,
            [Token.Tab]                 = ImGuiCol.Tab,
            [Token.TabHovered]          = ImGuiCol.TabHovered,
            [Token.TabActive]           = ImGuiCol.TabActive,
            [Token.Text]                = ImGuiCol.Text,
            [Token.TextDisabled]        = ImGuiCol.TextDisabled,
            [Token.CheckMark]           = ImGuiCol.CheckMark,
            [Token.ScrollbarBg]         = ImGuiCol.ScrollbarBg,
            [Token.ScrollbarGrab]       = ImGuiCol.ScrollbarGrab,
            [Token.ScrollbarGrabHovered]= ImGuiCol.ScrollbarGrabHovered,
            [Token.ResizeGrip]          = ImGuiCol.ResizeGrip,

            [Token.AccentPrimary]       = null,
            [Token.AccentEmber]         = null,
            [Token.SheenWhite]          = null,
            [Token.GlowOuter]           = null,
            [Token.HonorificCrown]      = null,
            [Token.SlipFill]            = null,
            [Token.SlipBorder]          = null,
            [Token.PillTell]            = null,
            [Token.PillDefault]         = null,
            [Token.StatusSuccess]       = null,
            [Token.StatusDanger]        = null,
            [Token.StatusWarning]       = null,
            [Token.StatusInfo]          = null,
            [Token.SurfaceBase]         = null,
            [Token.SurfaceRaised]       = null,
            [Token.SurfaceHover]        = null,
            [Token.SurfaceActive]       = null,
            [Token.TextMuted]           = null,
            [Token.TextFaint]           = null,
        };
}
