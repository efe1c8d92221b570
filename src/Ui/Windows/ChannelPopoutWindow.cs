using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using IxroTra.Themes;
using IxroTra.Ui.Components;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;
using Microsoft.Extensions.Logging;
using System.Numerics;

namespace IxroTra.Ui.Windows;

/// <summary>Pop-out chat child window rendered by a pre-allocated pool slot; the pool binds a
/// tab to a free slot instead of opening a new window per tab.</summary>
internal sealed class ChannelPopoutWindow : Window, IFocusableChatWindow
{
    private readonly int _slotIndex;
    private readonly MessageList _messages;
    private readonly InputBar _input;
    private readonly ILogger<ChannelPopoutWindow> _logger;
    private readonly FontManager _fonts;
    private readonly SurfaceBackdrop _backdrop;
    private readonly ThemeRegistry _themes;
    private readonly TokenResolver _resolver;

    public ChannelPopoutWindow(
        int slotIndex,
        MessageList messages,
        InputBar input,
        ILogger<ChannelPopoutWindow> logger,
        FontManager fonts,
        SurfaceBackdrop backdrop,
        ThemeRegistry themes,
        TokenResolver resolver)
        : base($"IxroTra###telrotro_popout_{slotIndex}")
    {
        _slotIndex = slotIndex;
        _messages = messages;
        _input = input;
        _logger = logger;
        _fonts = fonts;
        _backdrop = backdrop;
        _themes = themes;
        _resolver = resolver;

        // Pop-in on a child window just requests the close.
        _input.OnPopIn = () =>
        {
            Tab? tab = Bound;
            if (tab is not null)
            {
                CloseRequested?.Invoke(tab.Identifier);
            }
        };

        IsOpen = false;
        RespectCloseHotkey = false;
        ShowCloseButton = false;
    }

    /// <summary>Pool slot this instance occupies, for stable window ids.</summary>
    public int SlotIndex => _slotIndex;

    /// <summary>Tab currently bound to this slot, or <see langword="null"/> when free.</summary>
    public Tab? Bound { get; private set; }

    /// <summary>Invoked when pop-in is clicked so the pool can release the slot.</summary>
    public Action<Guid>? CloseRequested { get; set; }

    public void AttachPayloadHandler(PayloadHandler handler)
    {
        _messages.AttachPayloadHandler(handler);
    }

    /// <summary>Binds <paramref name="tab"/> to this slot, retitles, and shows the window.</summary>
    public void Bind(Tab tab)
    {
        Bound = tab;
        bool tempTell = tab is { IsTempTab: true, TellTarget: { } tell } && tell.IsSet();
        Size = tempTell ? new Vector2(380, 320) : new Vector2(420, 320);
        SizeCondition = ImGuiCond.FirstUseEver;
        string resolvedName = TabDisplayName.Resolve(
            tab.Name, tab.NameCameFromPartner, Plugin.Config.ScreenshotMode);
        WindowName = $"{resolvedName}###telrotro_popout_{_slotIndex}";
        IsOpen = true;
    }

    /// <summary>Hides the window and clears the current binding.</summary>
    public void Unbind()
    {
        Bound = null;
        IsOpen = false;
    }

    public bool HasFocusedInput => _input.IsFocused;

    public bool IsInputBusy => _input.IsFocused || _input.PendingLength > 0;

    public void RequestInputFocus()
    {
        BringToFront();
        _input.Activate = true;
    }

    /// <summary>Hidden whenever the hide settings hide the main window.</summary>
    public override bool DrawConditions() => Plugin.Instance.MainWindow.HideSettingsShowChat();

    public override void PreDraw()
    {
        Flags = Plugin.Config.ShowPopOutTitleBar ? ImGuiWindowFlags.None : ImGuiWindowFlags.NoTitleBar;
    }

    public override void Draw()
    {
        if (Bound is null)
        {
            return;
        }

        ChannelHeader.Draw(
            Bound,
            Plugin.Config.ShowPopOutTitleBar
                ? ChannelHeaderMode.DetailOnly
                : ChannelHeaderMode.Full,
            Plugin.Instance.FontManager,
            ChannelHeader.CurrentDetail(),
            InputBar.Height);
        if (Bound is null)
        {
            return;
        }

        Bound.Unread = 0;
        float footerHeight = InputBar.Height;
        using (ImRaii.ChildDisposable child = ImRaii.Child(
            $"##telrotro-popout-body-{_slotIndex}",
            new Vector2(-1, -footerHeight)))
        {
            if (child.Success)
            {
                _backdrop.Draw(0f, 0f, 0.1f, 0.45f);
                _messages.Draw(Bound);
            }
        }

        _input.Draw(Bound);
    }
}
