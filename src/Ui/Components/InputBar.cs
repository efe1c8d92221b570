using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Colors;
using Dalamud.Interface.Utility;
using Dalamud.Interface.Utility.Raii;
using FFXIVClientStructs.FFXIV.Client.UI.Agent;
using IxroTra.Code;
using IxroTra.GameFunctions;
using IxroTra.GameFunctions.Logic;
using IxroTra.GameFunctions.Types;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui;
using IxroTra._Helpers;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Lumina.Excel.Sheets;
using Lumina.Text.ReadOnly;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Components;

/// <summary>
/// Bottom-of-window composer: channel pill + input + quick-buttons row.
/// `_pendingMessage` is the runtime string buffer.
/// </summary>
internal sealed class InputBar
{
    // Conservative cap shared with the packet path.
    private const int BufferCapacity = 500;

    public bool Activate; // Triggers focus on next draw
    private readonly SymbolPicker _symbolPicker;
    private readonly FontManager _fonts;
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;
    private readonly ILogger<InputBar> _logger;
    private readonly Action _onOpenSettings;
    private readonly CommandHelpWindow _commandHelpWindow;
    private readonly ThemeQuickPicker? _themeQuickPicker;
    private readonly Action? _onHideWindow;
    private string _pendingMessage = string.Empty;
    private int _activatePos = -1;
    private int _historyCursor = -1;
    private bool _isFocused;
    private bool _wasInputTextHovered;
    private bool? _isFocusedOverride;
    public static float Height => Metrics.InputBarHeight;
    // Reserved width on the InputText's right side so the quick-buttons row
    // (symbol picker + context menu) doesn't overlap the typing area.
    private static float QuickButtonsReserve => Metrics.InputQuickButtonsReserve;

    internal Action? OnPopIn { get; set; }

    public InputBar(SymbolPicker symbolPicker, FontManager fonts, ThemeRegistry themes, TokenResolver resolver, ILogger<InputBar> logger, Action onOpenSettings, CommandHelpWindow commandHelpWindow, ThemeQuickPicker? themeQuickPicker = null, Action? onHideWindow = null)
    {
        _symbolPicker = symbolPicker;
        _fonts = fonts;
        _themes = themes;
        _resolver = resolver;
        _logger = logger;
        _onOpenSettings = onOpenSettings;
        _commandHelpWindow = commandHelpWindow;
        _themeQuickPicker = themeQuickPicker;
        _onHideWindow = onHideWindow;
    }

    public string PendingMessage => _pendingMessage;
    public int PendingLength => _pendingMessage.Length;
    public bool IsFocused => _isFocusedOverride ?? _isFocused;
    public bool WasInputTextHovered => _wasInputTextHovered;

    // Clears the pending buffer without touching the plugin-disclosure arm. Use after a
    // successful channel switch; the live TrySend path resets the arm elsewhere.
    public void ClearBuffer() => _pendingMessage = string.Empty;

    // Authoritative setter for _pendingMessage. Underlying buffer is 500 bytes on the wire.
    public void SetPendingMessage(string value)
    {
        ArgumentNullException.ThrowIfNull(value);
        if (value.Length > BufferCapacity)
        {
            _logger.LogWarning(
                "SetPendingMessage: value of length {Length} exceeds BufferCapacity ({Capacity}); truncating.",
                value.Length, BufferCapacity);
            _pendingMessage = value[..BufferCapacity];
        }
        else
        {
            _pendingMessage = value;
        }
    }

    // Safe append helper.
    // Silently caps at BufferCapacity when adding would exceed it.
    public void AppendPending(string suffix)
    {
        if (string.IsNullOrEmpty(suffix)) return;
        if (_pendingMessage.Length + suffix.Length > BufferCapacity)
        {
            _logger.LogWarning(
                "AppendPending: appending {SuffixLength} chars would exceed BufferCapacity ({Capacity}); dropping suffix.",
                suffix.Length, BufferCapacity);
            return;
        }
        _pendingMessage += suffix;
    }

    // "At a glance" pill shown to the immediate left of the input field. Pill bg = channel's chat-type
    // colour; text = readable contrast. For /tell rows, the recipient name takes precedence.
    public void Draw(Tab? activeTab)
    {
        if (!_fonts.FontsReady)
        {
            ImGui.Dummy(new Vector2(0, Height));
            return;
        }

        var theme = _themes.Active;
        bool isTell = activeTab?.IsTempTab == true && activeTab.TellTarget?.IsSet() == true;
        var pillBg = _resolver.Resolve(isTell ? Token.PillTell : Token.PillDefault, theme.Colors);
        var textRgba = theme.Colors.TextPrimary;

        // Ensure pill text meets WCAG AA 4.5 against its bg before composing. Operates on
        // the packed-ABGR form so we don't bounce back and forth between conversions per frame.
        uint pillAbgr = ColourUtil.RgbaToAbgr(pillBg);
        uint pillText = ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(textRgba), pillAbgr, 4.5f);

        DrawChannelPill(activeTab, isTell, pillAbgr, pillText);
        ImGui.SameLine();
        DrawInputField(activeTab);
        ImGui.SameLine();
        DrawQuickButtons();

        // Plugin-disclosure warning line: shown only when the user has been warned about a private-use
        // glyph in their pending text. Clears the moment the user edits the buffer so they can fix the
        // input and try again — the next Enter press re-scans and either suppresses or warns again.
        if (Plugin.Config.NotifyPluginDisclosure
            && _disclosureArmedBuffer != null
            && _pendingMessage == _disclosureArmedBuffer)
        {
            ImGui.TextColored(ImGuiColors.DalamudYellow, TelrotroStrings.ChatInput_PluginDisclosure_Warning);
        }

        // Render symbol picker AFTER our composition so the popup overlays cleanly.
        var pendingGlyph = _symbolPicker.DrawAndConsume();
        if (pendingGlyph != null && _pendingMessage.Length + pendingGlyph.Length <= BufferCapacity)
            _pendingMessage += pendingGlyph;

        _themeQuickPicker?.Draw();

        DrawAutoCompletePopup();
    }

    // Label resolution is authoritative: TellTarget overrides everything, otherwise fall back to
    // the channel. Without this, a /reply prefills the prompt but leaves the pill stuck on the
    // parent channel's label — the outgoing message routes through BuildOutgoing's tell-prefix
    // path while the pill shows e.g. "Party", which is confusing.
    private static string ResolvePillLabel(Tab? tab, bool isTell)
    {
        if (isTell)
        {
            var target = tab?.TellTarget;
            if (target?.IsSet() == true) return "→ " + target.Name;
        }

        // Non-tell path: explicit inline override wins over channel name. A user typing
        // `/t Name@World` should see the recipient in the pill, not "Tell" — the typed
        // prefix already routes the message; the pill is a preview of where it's going.
        var channel = tab?.CurrentChannel?.Channel ?? default;
        if (channel == InputChannel.Invalid)
        {
            var overrideTarget = tab?.TellTarget?.IsSet() == true
                ? tab.TellTarget
                : tab?.CurrentChannel?.TempTellTarget ?? tab?.CurrentChannel?.TellTarget;
            if (overrideTarget?.IsSet() == true)
            {
                string world = overrideTarget.ToWorldString();
                if (!string.IsNullOrEmpty(world))
                    return "→ " + overrideTarget.Name + "@" + world;
            }
        }

        if (channel != InputChannel.Invalid)
            return channel.ToChatType().Name();

        if (tab?.Channel is { } fallback)
            return fallback.ToChatType().Name();

        return "—";
    }

    // Chat-type pill button + popup. Click to pick one of the channels available on this tab.
    private void DrawChannelPill(Tab? tab, bool isTell, uint pillAbgr, uint textAbgr)
    {
        var display = ResolvePillLabel(tab, isTell);

        var size = Pill.CalcSize(display, false, null, 0f);

        var cursor = ImGui.GetCursorScreenPos();
        var dl = ImGui.GetWindowDrawList();

        float scale = Metrics.Scale;
        var min = cursor;
        var max = cursor + size;
        dl.DrawSlipPolygon(min, max, ColourUtil.RgbaToAbgr(pillAbgr), 6f * scale);
        // Subtle top-down sheen so the pill reads as a gradient-filled badge rather than a
        // flat colour block.
        dl.DrawVerticalGradient(min, max, 0x28FFFFFFu, 0f, 0.1f);

        // Centered text
        var textSize = ImGui.CalcTextSize(display);
        var pos = cursor + (size - textSize) * 0.5f;
        dl.AddText(pos, textAbgr, display);

        // Become the clickable surface via an InvisibleButton.
        ImGui.InvisibleButton("##telrotro-pill", size);
        if (ImGui.IsItemClicked() && tab != null)
            ImGui.OpenPopup("##telrotro-channel-picker");

        DrawChannelPickerPopup(tab);
    }

    // Popup listing this tab's available channels.
    // Rows use the shared PopupRow widget so hover paints identically to every other popup.
    private void DrawChannelPickerPopup(Tab? tab)
    {
        if (!ImGui.BeginPopup("##telrotro-channel-picker")) return;
        try
        {
            if (tab == null || tab.SelectedChannels.Count == 0)
            {
                ImGui.TextDisabled("No channels");
                return;
            }
            // Stretch the popup to the widest row so PopupRow's accent-on-hover gets the
            // full row width instead of just the longest name.
            float popupWidth = 0f;
            foreach (var chatType in tab.SelectedChannels.Keys)
            {
                if (chatType.ToInputChannel() is not { } candidate)
                    continue;
                popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(candidate.ToChatType().Name(), null, _fonts));
            }
            ImGui.Dummy(new Vector2(popupWidth, 0));

            int i = 0;
            foreach (var chatType in tab.SelectedChannels.Keys)
            {
                // Skip chat-types that don't correspond to an InputChannel.
                if (chatType.ToInputChannel() is not { } channel) continue;
                bool selected = tab.CurrentChannel.Channel == channel;
                if (PopupRow.Draw($"##ch-{i++}", channel.ToChatType().Name(), selected, _fonts))
                {
                    tab.CurrentChannel.SetChannel(channel);
                    ImGui.CloseCurrentPopup();
                }
            }
        }
        finally
        {
            ImGui.EndPopup();
        }
    }

    // The actual InputText.
    // Rounded frame (6) with a 2px accent stripe on the left edge while active.
    private void DrawInputField(Tab? activeTab)
    {
        if (Activate)
        {
            ImGui.SetKeyboardFocusHere();
            Activate = false;
        }

        float scale = Metrics.Scale;
        var cursor = ImGui.GetCursorScreenPos();
        var avail = new Vector2(ImGui.GetContentRegionAvail().X - QuickButtonsReserve, ImGui.GetFrameHeight());

        // Draw our own frame in the active theme's FrameBg colour and make ImGui's own frame
        // colours transparent so the default doesn't creep in.
        var frameBgRgba = _themes.Active.Colors.FrameBg;
        var dl = ImGui.GetWindowDrawList();
        dl.AddRectFilled(cursor, cursor + avail, ColourUtil.RgbaToAbgr(frameBgRgba), 6 * scale);

        using var noFrame = ImRaii.PushColor(ImGuiCol.FrameBg, Vector4.Zero);
        using var noHover = ImRaii.PushColor(ImGuiCol.FrameBgHovered, Vector4.Zero);
        using var noActive = ImRaii.PushColor(ImGuiCol.FrameBgActive, Vector4.Zero);
        using var inputPad = ImRaii.PushStyle(ImGuiStyleVar.FramePadding,
            new Vector2(10f * scale, ImGui.GetStyle().FramePadding.Y));

        ImGui.SetNextItemWidth(-QuickButtonsReserve);
        bool handled = ImGui.InputText("##telrotro-input", ref _pendingMessage, BufferCapacity,
            ImGuiInputTextFlags.EnterReturnsTrue | ImGuiInputTextFlags.CallbackCompletion | ImGuiInputTextFlags.CallbackHistory | ImGuiInputTextFlags.CallbackAlways | ImGuiInputTextFlags.CallbackEdit,
            SlashCommandCallback);

        if (handled)
        {
            _commandHelpWindow.IsOpen = false;
            TrySend(activeTab);
        }

        // Active accent stripe on the left edge of the input box (2px wide × full height).
        if (ImGui.IsItemActive())
        {
            dl.AddRectFilled(cursor, new Vector2(cursor.X + 2f * scale, cursor.Y + avail.Y), ColourUtil.RgbaToAbgr(_themes.Active.Colors.Accent));
        }

        DrawInputContextMenu();

        _isFocused = ImGui.IsItemFocused();
        _wasInputTextHovered = ImGui.IsItemHovered();
    }

    // Right-click quick-insert menu on the InputText. Only the two tokens with no standalone
    // button — `<flag>` for map marker and `<item>` for an equipment link — live here.
    private unsafe void DrawInputContextMenu()
    {
        using (var popup = ImRaii.ContextPopupItem("##telrotro-input-context"))
        {
            if (!popup.Success) return;
            var agentMap = AgentMap.Instance();
            var agentChatLog = AgentChatLog.Instance();
            bool hasFlag = agentMap != null && agentMap->FlagMarkerCount > 0;
            bool hasItem = agentChatLog != null && agentChatLog->LinkedItem.ItemId != 0;

            using (ImRaii.Disabled(!hasFlag))
            {
                if (ImGui.Selectable(TelrotroStrings.ChatLog_Insert_MapFlag)) InsertToken("<flag>");
            }

            using (ImRaii.Disabled(!hasItem))
            {
                if (ImGui.Selectable(TelrotroStrings.ChatLog_Insert_ItemLink)) InsertToken("<item>");
            }
        }
    }

    // Appends a token to the pending buffer, queues a refocus, and records where it landed so
    // the CallbackAlways branch can place the caret right after the inserted token on the next frame.
    private void InsertToken(string token)
    {
        SetPendingMessage(_pendingMessage + token);
        Activate = true;
        _activatePos = _pendingMessage.Length;
    }

    private int SlashCommandCallback(scoped ref ImGuiInputTextCallbackData data)
    {
        if (data.EventFlag == ImGuiInputTextFlags.CallbackAlways)
        {
            if (_activatePos != -1)
            {
                // _activatePos counts UTF-16 chars, the cursor UTF-8 bytes; the text may have become
                // shorter since (history), so the caret stops at its end.
                var text = Encoding.UTF8.GetString(data.BufTextSpan);
                data.CursorPos = Encoding.UTF8.GetByteCount(text.AsSpan(0, Math.Min(_activatePos, text.Length)));
                data.SelectionStart = data.SelectionEnd = data.CursorPos;
                _activatePos = -1;
            }
            return 0;
        }

        if (data.EventFlag == ImGuiInputTextFlags.CallbackHistory)
        {
            var direction = data.EventKey == ImGuiKey.UpArrow
                ? CompactInputHistoryNavigator.Direction.Up
                : CompactInputHistoryNavigator.Direction.Down;
            var (newCursor, replaceWith) = CompactInputHistoryNavigator.Navigate(
                direction,
                _historyCursor,
                _pendingMessage,
                () => InputHistoryService.Count,
                InputHistoryService.Push,
                InputHistoryService.GetByCursor);
            _historyCursor = newCursor;
            if (replaceWith == null) return 0;
            data.DeleteChars(0, data.BufTextLen);
            if (replaceWith.Length > 0) data.InsertChars(0, replaceWith);
            return 0;
        }

        if (data.EventFlag == ImGuiInputTextFlags.CallbackCompletion)
        {
            var before = Encoding.UTF8.GetString(data.BufTextSpan[..data.CursorPos]);
            int lastSpace = before.LastIndexOf(' ');
            int startPos = lastSpace < 0 ? 0 : lastSpace + 1;
            var toComplete = before[startPos..];
            _autoCompleteInfo = new AutoCompleteInfo(toComplete, startPos, before.Length);
            _autoCompleteOpen = true;
            _autoCompleteSelection = 0;
            return 0;
        }

        // Manual edits drop the browse cursor — next Up will re-snapshot.
        if (data.EventFlag == ImGuiInputTextFlags.CallbackEdit)
        {
            _historyCursor = -1;
        }
        _commandHelpWindow.IsOpen = false;
        var line = Encoding.UTF8.GetString(data.BufTextSpan);
        if (!line.StartsWith('/')) return 0;
        int spaceIndex = line.IndexOf(' ');
        string commandStr = spaceIndex > 0 ? line.Substring(0, spaceIndex) : line;
        if (AllCommands.TryGetValue(commandStr, out var chatCommand))
        {
            _commandHelpWindow.UpdateContent(chatCommand.Description);
        }
        else if (Plugin.CommandManager.Commands.TryGetValue(commandStr, out var dalamudCmd) && dalamudCmd.ShowInHelp)
        {
            _commandHelpWindow.UpdateContent((ReadOnlySeString)dalamudCmd.HelpMessage);
        }
        return 0;
    }

    private void TrySend(Tab? activeTab)
    {
        var trimmed = _pendingMessage.Trim();
        if (string.IsNullOrEmpty(trimmed)) return;

        // Plugin-disclosure guard: first submit with a private-use glyph present stages the
        // buffer as "armed" instead of sending, and draws a warning under the input. A second
        // Enter on the unchanged buffer falls through to send. Editing the buffer clears the
        // arm and re-enables a fresh scan on the next submit.
        if (Plugin.Config.NotifyPluginDisclosure
            && _disclosureArmedBuffer != _pendingMessage
            && PluginDisclosureScanner.ContainsPrivateUseGlyph(_pendingMessage))
        {
            _disclosureArmedBuffer = _pendingMessage;
            return;
        }

        _disclosureArmedBuffer = null;
        var (outText, ephemeralConsumed) = BuildOutgoing(activeTab, trimmed);
        try
        {
            // Resolve `<at:group,row>` tokens before the wire write. AT markers ride in the same
            // UTF-8 buffer as the surrounding text and expand to AutoTranslatePayload blobs,
            // so the cap check uses the expanded length.
            var bytes = Encoding.UTF8.GetBytes(outText);
            AutoTranslate.ReplaceWithPayload(ref bytes);
            // Belt-and-braces cap in case the command-prefix expansion gets long enough to
            // exceed the buffer on its own.
            if (bytes.Length > BufferCapacity)
            {
                _logger.LogWarning("TrySend dropped: message exceeds 500 bytes ({Length}) after AT-resolve.", bytes.Length);
                return;
            }
            ChatBox.SendMessageUnsafe(bytes);
            // Push to input history only on a successful SendMessageUnsafe — thrown/empty sends
            // must not pollute the persisted ring. Resetting _historyCursor after the push means
            // the next Up-arrow re-snapshots the buffer (the just-sent draft) as the live draft.
            InputHistoryService.Push(trimmed);
            _historyCursor = -1;
            _pendingMessage = string.Empty;
            if (ephemeralConsumed)
                activeTab?.CurrentChannel?.ResetTempChannel();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to send chat message ({Length} chars)", outText.Length);
        }
    }

    // Non-`/` text gets the pill's slash prefix prepended.
    private (string Text, bool EphemeralConsumed) BuildOutgoing(Tab? activeTab, string text)
    {
        if (text.StartsWith('/')) return (text, false);

        var channel = activeTab?.CurrentChannel?.Channel ?? default;
        TellTarget? target = null;
        if (activeTab != null && activeTab.TellTarget?.IsSet() == true)
            target = activeTab.TellTarget;
        else if (channel == InputChannel.Invalid)
            target = activeTab?.CurrentChannel?.TempTellTarget ?? activeTab?.CurrentChannel?.TellTarget;
        var world = target?.ToWorldString();
        if (target != null && target.IsSet() && !string.IsNullOrEmpty(world))
        {
            // The `ephemeralConsumed` flag instructs TrySend to reset the temporary tell
            // target after this single send succeeds.
            return ($"/tell {target.Name}@{world} {text}", true);
        }

        // Otherwise prepend the pill channel's command prefix so plain text routes to that channel.
        if (channel == InputChannel.Invalid)
            return (text, false);
        return (channel.Prefix() + " " + text, false);
    }

    private AutoCompleteInfo? _autoCompleteInfo;

    private bool _autoCompleteOpen;

    private const string AutoCompleteId = "##telrotro-at-complete";

    private List<AutoTranslateEntry>? _autoCompleteList;

    private bool _fixCursor;

    private int _autoCompleteSelection;

    private bool _autoCompleteShouldScroll;

    // --- Composer quick-buttons row ---
    // Symbols + the overflow menu live here so they sit right next to the input field
    // where the user is.
    private void DrawQuickButtons()
    {
        string? hover = null;

        if (DrawGhostButton("##qb-symbols", FontAwesomeIcon.SmileBeam))
        {
            _symbolPicker.OpenPopup();
        }
        if (ImGui.IsItemHovered()) hover = TelrotroStrings.InputBar_InsertSymbol_Tooltip;

        // A 4px (scaled) gap is enough to visually separate the two ghost buttons. ImGui's
        // default item spacing would be too wide for a cluster of icons.
        ImGui.SameLine(0f, 4f * Metrics.Scale);

        if (DrawGhostButton("##qb-more", FontAwesomeIcon.EllipsisH))
        {
            ImGui.OpenPopup("##telrotro-more-menu");
        }
        if (ImGui.IsItemHovered()) hover = TelrotroStrings.InputBar_More_Tooltip;

        DrawMoreMenu();

        if (hover != null)
            ImGui.SetTooltip(hover);
    }

    // Ghost button — 24x24 hit area, transparent until hovered. Icon stays muted; on hover the
    // icon, background, and border animate via a frame-scoped lerp.
    private bool DrawGhostButton(string id, FontAwesomeIcon icon, bool lit = false)
    {
        float scale = Metrics.Scale;
        float hit = MathF.Round(24f * scale);

        var cursor = ImGui.GetCursorScreenPos();
        var maxPoint = cursor + new Vector2(hit, hit);

        bool clicked = ImGui.InvisibleButton(id, new Vector2(hit, hit));
        bool hovered = ImGui.IsItemHovered();

        float t = HoverState.Query(ImGui.GetID(id), hovered);
        var colors = _themes.Active.Colors;
        var dl = ImGui.GetWindowDrawList();

        // Background: surface colour fading in over hover. Border: accent. Radius 3px at 1×.
        var accentAbgr = ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(colors.Accent), ColourUtil.RgbaToAbgr(colors.ChildBg), 3.0f);
        if (t > 0f)
        {
            dl.AddRectFilled(cursor, maxPoint,
                ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(colors.Surface), t * 0.8f),
                3 * scale);
            uint borderAbgr = ColourUtil.RgbaToAbgr(accentAbgr) & 0xFFFFFF00 | (byte)Math.Round(180 * t);
            dl.DrawGlowBorder(cursor, maxPoint, borderAbgr, 1f, 4);
        }

        // Icon color lerps muted → accent on hover. The FontAwesome ghost button sits
        // on the panel bg — verify the WCAG AA 4.5 floor before committing.
        var mutedAbgr = ColourUtil.EnsureContrast(ColourUtil.RgbaToAbgr(colors.TextMuted), ColourUtil.RgbaToAbgr(colors.ChildBg), 4.5f);
        var iconAbgr = lit ? accentAbgr : mutedAbgr;
        if (!lit && t > 0f)
            iconAbgr = ColourUtil.Lerp(iconAbgr, accentAbgr, t * 0.6f);

        using (_fonts.FontAwesome.Push())
        {
            var glyph = icon.ToIconString();
            var glyphMeasure = ImGui.CalcTextSize(glyph);
            dl.AddText(cursor + (maxPoint - cursor - glyphMeasure) * 0.5f, iconAbgr, glyph);
        }

        return clicked;
    }

    // Overflow menu: theme quick-picker, settings, screenshot mode, hide window and pop-in.
    private void DrawMoreMenu()
    {
        if (!ImGui.BeginPopup("##telrotro-more-menu")) return;

        bool openThemePopup = false;
        try
        {
            // Dummy holds popup width at the widest row so PopupRow's accent-on-hover gets
            // the full row width instead of just the longest text.
            float popupWidth = 0f;
            if (_themeQuickPicker != null)
                popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(TelrotroStrings.Settings_QuickPicker_Tooltip, FontAwesomeIcon.Palette, _fonts));
            popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(TelrotroStrings.InputBar_Settings_Tooltip, FontAwesomeIcon.Cog, _fonts));
            popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(Language.Context_ScreenshotMode, FontAwesomeIcon.Camera, _fonts));
            if (Plugin.Config.ShowHideButton && _onHideWindow != null)
                popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(TelrotroStrings.InputBar_HideChat_Tooltip, FontAwesomeIcon.EyeSlash, _fonts));
            if (OnPopIn != null)
                popupWidth = MathF.Max(popupWidth, PopupRow.CalcWidth(TelrotroStrings.InputBar_PopIn_Tooltip, FontAwesomeIcon.Times, _fonts));
            ImGui.Dummy(new Vector2(popupWidth, 0));

            if (_themeQuickPicker != null &&
                PopupRow.Draw("##mm-theme", TelrotroStrings.Settings_QuickPicker_Tooltip, false, _fonts, FontAwesomeIcon.Palette))
            {
                openThemePopup = true;
                ImGui.CloseCurrentPopup();
            }
            if (PopupRow.Draw("##mm-settings", TelrotroStrings.InputBar_Settings_Tooltip, false, _fonts, FontAwesomeIcon.Cog))
            {
                _onOpenSettings();
                ImGui.CloseCurrentPopup();
            }
            if (PopupRow.Draw("##mm-screenshot", Language.Context_ScreenshotMode, Plugin.Config.ScreenshotMode, _fonts, FontAwesomeIcon.Camera))
            {
                Plugin.Config.ScreenshotMode = !Plugin.Config.ScreenshotMode;
                Plugin.Instance.SaveConfig();
            }
            if (Plugin.Config.ShowHideButton && _onHideWindow != null)
            {
                if (PopupRow.Draw("##mm-hide", TelrotroStrings.InputBar_HideChat_Tooltip, false, _fonts, FontAwesomeIcon.EyeSlash))
                {
                    _onHideWindow();
                    ImGui.CloseCurrentPopup();
                }
            }
            if (OnPopIn != null && PopupRow.Draw("##mm-popin", TelrotroStrings.InputBar_PopIn_Tooltip, false, _fonts, FontAwesomeIcon.Times))
            {
                OnPopIn.Invoke();
                ImGui.CloseCurrentPopup();
            }
        }
        finally
        {
            ImGui.EndPopup();
        }

        // Open the sibling popup AFTER the EndPopup so ImGui doesn't treat the two popups
        // as nested. Handoff from parent "More" menu → child "Theme" popup.
        if (openThemePopup)
            _themeQuickPicker!.OpenPopup();
    }

    internal void TestSetPendingMessageForSelfTest(string value) => _pendingMessage = value;
    internal void TestSetFocusedForSelfTest(bool? value) => _isFocusedOverride = value;
    internal bool TestTryArmDisclosureForSelfTest(Tab? activeTab)
    {
        // Drive TrySend so the arm/scan path runs. The guard fires before the send and sets
        // _disclosureArmedBuffer, which the caller can then assert on.
        TrySend(activeTab);
        return _disclosureArmedBuffer != null;
    }

    internal void TestResetDisclosureForSelfTest() => _disclosureArmedBuffer = null;
    internal (string Text, bool EphemeralConsumed) TestBuildOutgoingForSelfTest(Tab? activeTab, string text)
        => BuildOutgoing(activeTab, text);
    internal static string TestResolvePillLabelForSelfTest(Tab? tab, bool isTell)
        => ResolvePillLabel(tab, isTell);


    /// <summary>Buffer text that triggered the plugin-disclosure warning; sending the same text again goes through.</summary>
    private string? _disclosureArmedBuffer;

    // Auto-translate completion popup opened by Tab in the input. Picking an entry replaces the
    // partial word with an `<at:group,row>` token.
    private void DrawAutoCompletePopup()
    {
        if (_autoCompleteInfo == null) return;
        _autoCompleteList ??= AutoTranslate.Matching(_autoCompleteInfo.ToComplete, Plugin.Config.SortAutoTranslate);
        if (_autoCompleteOpen)
        {
            ImGui.OpenPopup(AutoCompleteId);
            _autoCompleteOpen = false;
        }

        ImGui.SetNextWindowSize(new Vector2(400, 300) * ImGuiHelpers.GlobalScale);
        using var popup = ImRaii.Popup(AutoCompleteId);
        if (!popup.Success)
        {
            if (_activatePos == -1)
                _activatePos = _autoCompleteInfo.EndPos;
            _autoCompleteInfo = null;
            _autoCompleteList = null;
            Activate = true;
            return;
        }

        ImGui.SetNextItemWidth(-1);
        if (ImGui.InputTextWithHint("##telrotro-at-search", Language.AutoTranslate_Search_Hint, ref _autoCompleteInfo.ToComplete, 256, ImGuiInputTextFlags.CallbackAlways | ImGuiInputTextFlags.CallbackHistory, AutoCompleteCallback))
        {
            _autoCompleteList = AutoTranslate.Matching(_autoCompleteInfo.ToComplete, Plugin.Config.SortAutoTranslate);
            _autoCompleteSelection = 0;
            _autoCompleteShouldScroll = true;
        }

        int hoveredItem = -1;
        if (ImGui.IsItemActive())
        {
            // Ctrl+N should activate the menu item and close the popup.
            if (ImGui.GetIO().KeyCtrl)
            {
                for (var i = 0; i < 10 && i < _autoCompleteList.Count; i++)
                {
                    var vk = (i + 1) % 10;
                    if (ImGui.IsKeyDown(ImGuiKey._0 + vk) || ImGui.IsKeyDown(ImGuiKey.Keypad0 + vk))
                        hoveredItem = i;
                }
            }
        }

        if (ImGui.IsItemDeactivated())
        {
            if (ImGui.IsKeyDown(ImGuiKey.Escape))
            {
                ImGui.CloseCurrentPopup();
                return;
            }
            if (ImGui.IsKeyDown(ImGuiKey.Enter) || ImGui.IsKeyDown(ImGuiKey.KeypadEnter))
            {
                if (_autoCompleteList.Count > 0)
                    hoveredItem = _autoCompleteSelection;
            }
        }

        if (ImGui.IsWindowAppearing())
        {
            _fixCursor = true;
            ImGui.SetKeyboardFocusHere(-1);
        }

        using var list = ImRaii.Child("##telrotro-at-list", Vector2.Zero, false, ImGuiWindowFlags.HorizontalScrollbar);
        if (!list.Success) return;

        using var clipper = new ListClipper(_autoCompleteList.Count);
        foreach (var row in clipper.Rows)
        {
            var item = _autoCompleteList[row];
            bool selected = (_autoCompleteSelection == row);

            // Unique ID per row appends AT group/row so identical translated text under different
            // groups doesn't collide in ImGui's ID table.
            bool accept = ImGui.Selectable(item.Text + "##" + item.Group + "/" + item.Row, selected) || hoveredItem == row;
            if (row < 10)
            {
                var vk = (row + 1) % 10;
                var keyStr = string.Format(Language.AutoTranslate_Completion_Key, vk);
                var size = ImGui.CalcTextSize(keyStr);
                ImGui.SameLine(ImGui.GetContentRegionAvail().X - size.X);
                using (ImRaii.PushColor(ImGuiCol.Text, ImGui.GetStyle().Colors[(int)ImGuiCol.TextDisabled]))
                    ImGui.TextUnformatted(keyStr);
            }

            if (accept)
            {
                // Replace the partial token the user was typing with an <at:group,row> marker
                // that is converted into an AutoTranslatePayload before send. Caret lands just
                // after the inserted token via _activatePos on the next frame.
                var start = _autoCompleteInfo.StartPos;
                var end = _autoCompleteInfo.EndPos;
                var token = $"<at:{item.Group},{item.Row}>";
                _pendingMessage = _pendingMessage[..start] + token + _pendingMessage[end..];
                ImGui.CloseCurrentPopup();
                Activate = true;
                _activatePos = start + token.Length;
            }
        }

        if (!_autoCompleteShouldScroll) return;
        _autoCompleteShouldScroll = false;
        ImGui.SetScrollY(clipper.DisplayEnd > 0 ? _autoCompleteSelection * ImGui.GetTextLineHeightWithSpacing() : 0);
    }

    private int AutoCompleteCallback(scoped ref ImGuiInputTextCallbackData data)
    {
        // On the popup's first frame, move the caret to the end of the search text.
        if (data.EventFlag == ImGuiInputTextFlags.CallbackAlways)
        {
            if (_fixCursor && _autoCompleteInfo != null)
            {
                data.CursorPos = _autoCompleteInfo.ToComplete.Length;
                data.SelectionStart = data.SelectionEnd = data.CursorPos;
                _fixCursor = false;
            }
        }

        if (_autoCompleteList == null || _autoCompleteList.Count == 0) return 0;

        if (data.EventKey == ImGuiKey.UpArrow)
        {
            _autoCompleteSelection = _autoCompleteSelection == 0
                ? _autoCompleteList.Count - 1
                : _autoCompleteSelection - 1;
            _autoCompleteShouldScroll = true;
            return 1;
        }

        if (data.EventKey == ImGuiKey.DownArrow)
        {
            _autoCompleteSelection = _autoCompleteSelection == _autoCompleteList.Count - 1
                ? 0
                : _autoCompleteSelection + 1;
            _autoCompleteShouldScroll = true;
            return 1;
        }

        // Tab cycles forward through the completions.
        if (ImGui.IsKeyPressed(ImGuiKey.Tab))
        {
            _autoCompleteSelection = (_autoCompleteSelection + 1) % _autoCompleteList.Count;
            _autoCompleteShouldScroll = true;
            return 1;
        }

        return 0;
    }
}
