/*
 * Hosts the settings UI: a tab sidebar on the left and, on the same line, a content area that is
 * handed the sidebar's active tab id plus RenderActiveTab to draw that tab's body. Each settings
 * tab component is injected and kept for the window's lifetime. Pending channel-tab edits are
 * committed both when the sidebar reports a tab selection and when the window closes. PreDraw
 * refreshes the localized title and forces an opaque background before each frame.
 */
using System;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Windowing;
using Dalamud.Utility;
using IxroTra.Resources;
using IxroTra.Ui.Components.Settings;
using IxroTra.Ui.Components.Settings.Tabs;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Windows;

internal sealed class SettingsWindow : Window {
    private readonly Plugin _plugin;
    private readonly TabSidebar _sidebar;
    private readonly ContentArea _content;
    private readonly ThemePicker _themePicker;
    private readonly ColorPicker _colorPicker;
    private readonly LivePreviewPanel _livePreview;

    private readonly AppearanceTab _appearance;
    private readonly GeneralTab _general;
    private readonly ChatTab _chat;
    private readonly WindowTab _window;
    private readonly ChannelsTab _channels;
    private readonly DataPrivacyTab _dataPrivacy;
    private readonly AboutTab _about;

    public SettingsWindow(
        Plugin plugin,
        TabSidebar sidebar,
        ContentArea content,
        ThemePicker themePicker,
        ColorPicker colorPicker,
        LivePreviewPanel livePreview,
        AppearanceTab appearance,
        GeneralTab general,
        ChatTab chat,
        WindowTab window,
        ChannelsTab channels,
        DataPrivacyTab dataPrivacy,
        AboutTab about,
        ILoggerFactory loggerFactory)
        : base(StringExtensions.Format(Language.Settings_Title, "IxroTra") + "###chat2-settings")
    {
        _plugin       = plugin;
        _sidebar      = sidebar;
        _content      = content;
        _themePicker  = themePicker;
        _colorPicker  = colorPicker;
        _livePreview  = livePreview;

        _appearance   = appearance;
        _general      = general;
        _chat         = chat;
        _window       = window;
        _channels     = channels;
        _dataPrivacy  = dataPrivacy;
        _about        = about;

        // With FirstUseEver the 720x540 size applies only when ImGui has no stored size for this
        // window, so later sessions keep the user's size, never below 600x400.
        Size = new Vector2(720, 540);
        SizeCondition = ImGuiCond.FirstUseEver;
        SizeConstraints = new WindowSizeConstraints {
            MinimumSize = new Vector2(600, 400),
            MaximumSize = new Vector2(float.MaxValue, float.MaxValue),
        };
        Flags                 = ImGuiWindowFlags.NoCollapse;
        RespectCloseHotkey    = false;
        DisableWindowSounds   = true;

        // The tab editor's edits are committed when its pane is left or the window closes.
        _sidebar.OnTabSelected += _ => _channels.CommitEdits();
    }

    public override void OnClose() => _channels.CommitEdits();

    public override void PreDraw() {
        // Rebuilt each frame so a language change reaches the title; ImGui identifies the window
        // by the text after ###, so the saved position and size survive a rename, and the ordinal
        // check skips the assignment when nothing changed.
        var desired = StringExtensions.Format(Language.Settings_Title, "IxroTra") + "###chat2-settings";
        if (!string.Equals(WindowName, desired, StringComparison.Ordinal))
            WindowName = desired;

        BgAlpha = 1f; // full opacity for settings window
    }

    public override void Draw() {
        _sidebar.Draw();
        ImGui.SameLine();
        _content.Draw(_sidebar.ActiveTab, RenderActiveTab);
    }

    /// <summary>
    /// Ids here must match the ones the sidebar reports; any other id draws a line of placeholder
    /// text showing that id rather than failing.
    /// </summary>
    private void RenderActiveTab(string tabId) {
        switch (tabId) {
            case "general":      _general.Draw(); break;
            case "chat":         _chat.Draw(); break;
            case "window":       _window.Draw(); break;
            case "channels":     _channels.Draw(); break;
            case "data-privacy": _dataPrivacy.Draw(); break;
            case "about":        _about.Draw(); break;
            case "appearance":   _appearance.Draw(); break;
            default:
                ImGui.TextUnformatted($"[{tabId}] tab content lands in later task");
                break;
        }
    }

    internal AboutTab GetAboutTabForSelfTest() => _about;
}
