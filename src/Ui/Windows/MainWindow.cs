using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.ClientState.Conditions;
using Dalamud.Interface;
using Dalamud.Interface.Utility;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using IxroTra.Resources;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;

namespace IxroTra.Ui.Windows;

internal sealed class MainWindow : Window, IFocusableChatWindow {
    private const float DefaultWidth = 620f;
    private const float DefaultHeight = 340f;
    private const float MinWidth = 480f;
    private const float MinHeight = 260f;

    private readonly Components.HonorificHeader _honorific;
    private readonly Components.Sidebar _sidebar;
    private readonly Components.TopTabBar _topTabs;
    private readonly Components.MessageList _messages;
    private readonly Components.InputBar _input;
    private readonly Components.StatusBar _status;
    private readonly Lender<PayloadHandler> _handlerLender;
    private readonly ChannelPopoutPool _pool;
    private readonly StyleEngine.SurfaceBackdrop _backdrop;
    private Tab? _activeTab;
    private bool _userHidden;
    private ChatHideReason _hideReason;

    /// <summary>Last-drawn viewport handle. Set in Draw(); used by PreDraw to decide
    /// whether BgAlpha may be applied. Null until Draw() has run at least once.</summary>
    internal unsafe ImGuiViewport* LastViewport;

    /// <summary>Whether the window was docked during the last Draw(). While docked, PreDraw
    /// clears the BgAlpha override.</summary>
    private bool _wasDocked;

    /// <summary>Top-left screen position of the main window, captured at the start of Draw().</summary>
    public Vector2 LastWindowPos { get; private set; } = Vector2.Zero;

    /// <summary>Size of the main window, captured alongside LastWindowPos.</summary>
    public Vector2 LastWindowSize { get; private set; } = Vector2.Zero;

    public MainWindow(Components.HonorificHeader honorific, Components.Sidebar sidebar, Components.TopTabBar topTabs, Components.MessageList messages, Components.InputBar input, Components.StatusBar status, Lender<PayloadHandler> handlerLender, ChannelPopoutPool pool, StyleEngine.SurfaceBackdrop backdrop)
        : base("IxroTra###telrotro-main") {
        _honorific = honorific;
        _sidebar = sidebar;
        _topTabs = topTabs;
        _messages = messages;
        _input = input;
        _status = status;
        _handlerLender = handlerLender;
        _pool = pool;
        _backdrop = backdrop;
        Size = new Vector2(DefaultWidth, DefaultHeight);
        SizeCondition = ImGuiCond.FirstUseEver; // honour user's last size/position
        SizeConstraints = new WindowSizeConstraints {
            MinimumSize = new Vector2(MinWidth, MinHeight),
            MaximumSize = new Vector2(float.MaxValue, float.MaxValue),
        };
        IsOpen = Plugin.Config.MainWindowOpen;
        RespectCloseHotkey = false;
    }

    /// <summary>Background alpha for the current focus state. Focused ⇒ active opacity;
    /// unfocused ⇒ inactive opacity.</summary>
    internal float ResolveBgAlpha(bool isFocused)
        => isFocused ? Plugin.Config.WindowOpacity : Plugin.Config.WindowOpacityInactive;

    /// <summary>Combine the three independent window-behaviour toggles into the ImGui window
    /// flags for a frame, with scrolling always disabled. Pure: takes plain values (not
    /// Plugin.Config).</summary>
    internal static ImGuiWindowFlags ResolveFlags(bool canMove, bool canResize, bool showTitleBar) {
        var flags = ImGuiWindowFlags.NoScrollbar | ImGuiWindowFlags.NoScrollWithMouse;
        if (!canMove) flags |= ImGuiWindowFlags.NoMove;
        if (!canResize) flags |= ImGuiWindowFlags.NoResize;
        if (!showTitleBar) flags |= ImGuiWindowFlags.NoTitleBar;
        return flags;
    }

    /// <summary>Re-style the main window each frame, before ImGui.Begin opens it.</summary>
    public override unsafe void PreDraw() {
        // Background alpha is only applied while the window sits on the main viewport and
        // was not docked on the last frame; otherwise the override is cleared.
        if (LastViewport == ImGuiHelpers.MainViewport.Handle && !_wasDocked) {
            BgAlpha = ResolveBgAlpha(IsFocused);
        } else {
            BgAlpha = null;
        }
        Flags = ResolveFlags(Plugin.Config.CanMove, Plugin.Config.CanResize, Plugin.Config.ShowTitleBar);
    }

    /// <summary>Currently-active tab. Null until the first Draw picks one.</summary>
    public Tab? ActiveTab => _activeTab;

    /// <summary>Reset <c>_activeTab</c> after the tab list changes, when the removed tab was
    /// the active one. The removal must already have been applied to Config by the caller.</summary>
    internal void ResetActiveTabIfRemoved(Tab? removed) {
        if (!ReferenceEquals(_activeTab, removed)) return;
        Tab? pick;
        lock (Plugin.Instance.TabsListLock) {
            pick = TabLifecycleHelpers.PickMainActiveTab(null, Plugin.Config.Tabs, t => _pool.IsOpen(t.Identifier));
        }
        _activeTab = pick;
        if (pick is not null) TabLifecycleHelpers.OnTabActivated(pick, removed);
    }

    /// <summary>Programmatically set the main window's active tab. A no-op when the tab is
    /// currently popped out or already active.</summary>
    internal void ActivateTab(Tab tab) {
        if (_pool.IsOpen(tab.Identifier)) return; // refuse: tab is popped out
        if (ReferenceEquals(_activeTab, tab)) return;
        var previous = _activeTab;
        _activeTab = tab;
        TabLifecycleHelpers.OnTabActivated(tab, previous);
    }

    /// <summary>Step the main window's active tab by <paramref name="delta"/> through
    /// Config.Tabs, skipping popped-out ones.</summary>
    internal void ChangeTabDelta(int delta) {
        List<Tab> tabs;
        lock (Plugin.Instance.TabsListLock) {
            tabs = Plugin.Config.Tabs.ToList();
        }
        if (tabs.Count == 0) return;

        var current = _activeTab is null ? 0 : tabs.IndexOf(_activeTab);
        if (current < 0) current = 0;

        var next = TabLifecycleHelpers.NextMainTabIndex(current, delta, tabs, t => _pool.IsOpen(t.Identifier));
        ActivateTab(tabs[next]);
    }

    /// <summary>Self-test support: exposes the cached components.</summary>
    internal Components.Sidebar GetSidebarForSelfTest() => _sidebar;
    internal Components.HonorificHeader GetHonorificHeaderForSelfTest() => _honorific;
    internal Components.MessageList GetMessageListForSelfTest() => _messages;
    internal Components.TopTabBar GetTopTabsForSelfTest() => _topTabs;

    /// <summary>When the user has hidden the window, it is not drawn. Cleared again by
    /// ActivateChat or Toggle. Nor is it drawn while the hide settings hide the chat.</summary>
    public override bool DrawConditions() => !_userHidden && HideSettingsShowChat();

    /// <summary>The hide settings' decision for the chat windows, the pop-outs' too: hidden while no
    /// character is logged in, on a loading screen or in the game's New Game+ window, where the
    /// settings ask for that, or while ChatHideState hides the chat for battle or a cutscene; a
    /// pending chat activation is spent on that decision.</summary>
    internal bool HideSettingsShowChat() {
        if (Plugin.Config.HideWhenNotLoggedIn && !Plugin.ClientState.IsLoggedIn) return false;
        if (Plugin.Config.HideInLoadingScreens && Plugin.Condition.Any(ConditionFlag.BetweenAreas, ConditionFlag.BetweenAreas51)) return false;
        if (Plugin.Config.HideInNewGamePlusMenu && Plugin.Instance.Functions.Chat.IsNewGamePlusMenuVisible()) return false;
        _hideReason = ChatHideState.Next(_hideReason, new ChatHideState.Inputs(
            Plugin.Config.HideInBattle,
            Plugin.Condition[ConditionFlag.InCombat],
            Plugin.Config.HideDuringCutscenes,
            Plugin.Condition.Any(ConditionFlag.OccupiedInCutSceneEvent, ConditionFlag.WatchingCutscene, ConditionFlag.WatchingCutscene78),
            Plugin.Instance.ChatActivationRequested));
        Plugin.Instance.ChatActivationRequested = false;
        return !ChatHideState.Hides(_hideReason);
    }

    /// <summary>Temporarily hide the main window. Not routed through Config.MainWindowOpen,
    /// so it does not persist.</summary>
    internal void UserHide() { _userHidden = true; }

    /// <summary>Bring the main window back: clears the hide suppression, reopens a closed
    /// main window, requests chat activation, brings the window to the front and asks the
    /// input bar to take focus.</summary>
    internal void ActivateChat() {
        _userHidden = false;
        Plugin.Instance.ChatActivationRequested = true;
        if (!IsOpen) {
            IsOpen = true;
            Plugin.Config.MainWindowOpen = true;
            Plugin.Instance.SaveConfig();
        }
        BringToFront();
        _input.Activate = true;
    }

    public bool HasFocusedInput => _input.IsFocused;
    public bool IsInputBusy => _input.IsFocused || _input.PendingLength > 0;
    public void RequestInputFocus() { BringToFront(); _input.Activate = true; }

    /// <summary>Toggle the main window, treating a user-hidden window as not visible.
    /// Opening clears the hide suppression; the open state is saved in the config.</summary>
    public void Toggle() {
        var effectivelyVisible = IsOpen && !_userHidden;
        IsOpen = !effectivelyVisible;
        if (IsOpen) _userHidden = false;
        Plugin.Config.MainWindowOpen = IsOpen;
        Plugin.Instance.SaveConfig();
    }

    public override void OnClose() {
        Plugin.Config.MainWindowOpen = false;
        Plugin.Instance.SaveConfig();
    }

    public override unsafe void Draw() {
        // Capture the host window's rect, viewport handle and dock state before drawing.
        LastWindowPos = ImGui.GetWindowPos();
        LastWindowSize = ImGui.GetWindowSize();
        LastViewport = ImGui.GetWindowViewport().Handle;
        _wasDocked = ImGui.IsWindowDocked();
        _handlerLender.ResetCounter();

        List<Tab> tabs;
        lock (Plugin.Instance.TabsListLock) {
            tabs = Plugin.Config.Tabs.ToList();
        }

        // First-draw fallback: if nothing is active yet and we have tabs, pick one.
        if (_activeTab is null && tabs.Count > 0) {
            var pick = TabLifecycleHelpers.PickMainActiveTab(null, tabs, t => _pool.IsOpen(t.Identifier));
            if (pick is not null) {
                _activeTab = pick;
                TabLifecycleHelpers.OnTabActivated(pick, null);
            }
        } else if (_activeTab is not null && !tabs.Contains(_activeTab)) {
            // Tab list changed under us: the active tab is gone.
            var previous = _activeTab;
            var pick = TabLifecycleHelpers.PickMainActiveTab(null, tabs, t => _pool.IsOpen(t.Identifier));
            _activeTab = pick;
            if (pick is not null) TabLifecycleHelpers.OnTabActivated(pick, previous);
        }

        // Don't leave the main window pointed at a tab that's currently popped out.
        var asserted = TabLifecycleHelpers.PickMainActiveTab(_activeTab, tabs, t => _pool.IsOpen(t.Identifier));
        if (!ReferenceEquals(asserted, _activeTab)) {
            var previous = _activeTab;
            _activeTab = asserted;
            if (asserted is not null) TabLifecycleHelpers.OnTabActivated(asserted, previous);
        }

        if (_activeTab is not null) _activeTab.Unread = 0;

        // Body and StatusBar as sibling children (not nested); the body leaves room for the status bar.
        float statusBarHeight = Plugin.Config.ShowStatusBar ? Components.StatusBar.Height : 0f;

        using (var body = ImRaii.Child("##telrotro-body", new Vector2(-1, -statusBarHeight))) {
            if (body.Success) DrawBody(tabs);
        }

        if (Plugin.Config.ShowStatusBar) _status.Draw(_activeTab, tabs);
    }

    private void DrawBody(IReadOnlyList<Tab> tabs) {
        float contentWidth = ImGui.GetContentRegionAvail().X;

        // Honorific eyebrow band — spans the whole body, above sidebar+main row.
        _honorific.Draw(contentWidth);

        if (Plugin.Config.MainWindowLayoutMode == MainWindowLayoutMode.TopTabs)
        {
            // Top-row tab bar spans full width; main area below it spans full width too.
            _topTabs.Draw(tabs, ref _activeTab);
            using (var mainArea = ImRaii.Group()) DrawMainArea();
            return;
        }

        // Sidebar + main area side by side in a horizontal group.
        using (var outer = ImRaii.Group()) {
            _sidebar.Draw(contentWidth, tabs, ref _activeTab);
        }

        // Spill: a faint tint of the theme Surface next to the sidebar's right edge,
        // one item-spacing wide, fading out to the right.
        var sidebarMin = ImGui.GetItemRectMin();
        var sidebarMax = ImGui.GetItemRectMax();
        var spillStart = new Vector2(sidebarMax.X, sidebarMin.Y);
        var spillEnd = new Vector2(spillStart.X + ImGui.GetStyle().ItemSpacing.X, sidebarMax.Y);
        var spillColor = Plugin.Instance.ThemeRegistry.Active.Colors.Surface;
        var stripOver = ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(spillColor), 0.35f);
        ImGui.GetWindowDrawList().AddRectFilledMultiColor(spillStart, spillEnd, stripOver, 0, 0, stripOver);
        ImGui.SameLine();

        using (var mainArea = ImRaii.Group()) {
            DrawMainArea();
        }
    }

    private void DrawMainArea() {
        float inputHeight = Components.InputBar.Height;
        var previewHeight = Plugin.Config.PreviewPosition == PreviewPosition.Inside &&
                            Plugin.InputPreview.IsDrawable
            ? Plugin.InputPreview.PreviewHeight
            : 0;

        if (_activeTab is { } headerTab) {
            var layoutMode = Plugin.Config.MainWindowLayoutMode == MainWindowLayoutMode.TopTabs
                ? ChannelHeaderMode.DetailOnly
                : ChannelHeaderMode.Full;
            ChannelHeader.Draw(
                headerTab,
                layoutMode,
                Plugin.Instance.FontManager,
                ChannelHeader.CurrentDetail(),
                inputHeight + previewHeight);
        }

        using (var main = ImRaii.Child("##telrotro-main-area",
                   new Vector2(-1, -(inputHeight + previewHeight)))) {
            if (main.Success) {
                _backdrop.Draw(0f, 0f);
                if (_activeTab is not null) _messages.Draw(_activeTab);
            }
        }

        if (Plugin.Config.PreviewPosition == PreviewPosition.Inside &&
            Plugin.InputPreview.IsDrawable) {
            Plugin.InputPreview.CalculatePreviewHeight();
            Plugin.InputPreview.DrawPreview();
        }
        _input.Draw(_activeTab);
        if (Plugin.Config.PreviewPosition == PreviewPosition.Tooltip &&
            Plugin.InputPreview.IsDrawable &&
            _input.WasInputTextHovered) {
            ImGui.SetNextWindowSize(new Vector2(500 * ImGuiHelpers.GlobalScale, -1));
            using var tooltip = ImRaii.Tooltip();
            Plugin.InputPreview.DrawPreview();
        }
    }
}
