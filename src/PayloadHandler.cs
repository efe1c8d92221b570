/*
 * What the chat does with its links. Hovering an item shows its tooltip (the game's own, moved
 * next to the link, or a plain one); hovering a web link shows the address. Clicking a map link
 * opens the map; any other click on a link opens a menu for it: a tell to the player, copying the
 * item's name, opening or copying the web link, then the entries other plug-ins add over IPC.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Game.Addon.Lifecycle;
using Dalamud.Game.Addon.Lifecycle.AddonArgTypes;
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Interface.ImGuiNotification;
using Dalamud.Interface.Utility.Raii;
using FFXIVClientStructs.FFXIV.Component.GUI;
using IxroTra.Ipc;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Ui.Components;
using IxroTra.Ui.Windows;
using IxroTra.Util;
using Microsoft.Extensions.Logging;

namespace IxroTra;

internal sealed class PayloadHandler
{
    private const string PopupId = "##telrotro-link-menu";

    private readonly IpcManager _ipc;
    private readonly InputBar _inputBar;
    private readonly MainWindow _mainWindow;
    private readonly ILogger<PayloadHandler> _logger;

    /// <summary>The link the menu is open for, the chunk it was clicked on and the list it is in.</summary>
    private (Chunk Chunk, Payload Link, MessageList? Surface)? _menu;
    /// <summary>Where the hovered item link ends on screen, while the game shows its tooltip.</summary>
    private Vector2? _itemTooltipAnchor;
    private int _itemHoveredFrame;

    public PayloadHandler(ThemeRegistry themes, IpcManager ipc, GameFunctions.GameFunctions functions, InputBar inputBar, MainWindow mainWindow, ChunkRenderer renderer, ILogger<PayloadHandler> logger)
    {
        _ipc = ipc;
        _inputBar = inputBar;
        _mainWindow = mainWindow;
        _logger = logger;
    }

    /// <summary>The message list drawing with this handler now.</summary>
    internal MessageList? ActiveSurface { get; set; }

    /// <summary>Handles hover and clicks on the item just drawn for <paramref name="chunk"/>.</summary>
    internal void HandleItem(Chunk chunk)
    {
        if (chunk.Link is not { } link)
            return;

        if (ImGui.IsItemHovered())
        {
            ImGui.SetMouseCursor(ImGuiMouseCursor.Hand);
            Hover(link);
        }

        if (ImGui.IsItemClicked(ImGuiMouseButton.Left) && link is MapLinkPayload map)
        {
            Plugin.GameGui.OpenMapWithMapLink(map);
        }
        else if (ImGui.IsItemClicked(ImGuiMouseButton.Left) || ImGui.IsItemClicked(ImGuiMouseButton.Right))
        {
            _menu = (chunk, link, ActiveSurface);
            ImGui.OpenPopup(PopupId);
        }
    }

    private void Hover(Payload link)
    {
        switch (link)
        {
            case ItemPayload item when Plugin.Config.NativeItemTooltips:
                Plugin.GameGui.HoveredItem = item.ItemId + (item.IsHQ ? 1_000_000u : 0u);
                _itemTooltipAnchor = ImGui.GetItemRectMax();
                _itemHoveredFrame = ImGui.GetFrameCount();
                break;
            case ItemPayload item:
                ImGui.SetTooltip(item.DisplayName ?? item.ItemId.ToString());
                break;
            case UriPayload uri:
                ImGui.SetTooltip(uri.Uri.ToString());
                break;
        }
    }

    /// <summary>Draws the link menu when one is open; each message list calls it after its chunks.</summary>
    internal void Draw()
    {
        // The game keeps showing an item's tooltip until it is told nothing is hovered; the lists
        // share this handler, so the hover counts until a whole frame passes without it.
        if (_itemTooltipAnchor is not null && _itemHoveredFrame < ImGui.GetFrameCount() - 1)
        {
            Plugin.GameGui.HoveredItem = 0;
            _itemTooltipAnchor = null;
        }

        // Only the list the menu was opened in draws it.
        if (_menu is not (var chunk, var link, var surface) || !ReferenceEquals(surface, ActiveSurface))
            return;

        using var popup = ImRaii.Popup(PopupId);
        if (!popup)
        {
            _menu = null;
            return;
        }

        PlayerPayload? player = link as PlayerPayload;
        switch (link)
        {
            case PlayerPayload:
                ImGui.TextUnformatted(player!.PlayerName);
                ImGui.Separator();
                if (ImGui.Selectable(Language.Context_SendTell))
                {
                    var world = player.World.ValueNullable?.Name.ExtractText();
                    _inputBar.SetPendingMessage($"/tell {player.PlayerName}{(string.IsNullOrEmpty(world) ? "" : "@" + world)} ");
                    _mainWindow.ActivateChat();
                }
                if (ImGui.Selectable(Language.Context_Copy))
                    ImGui.SetClipboardText(player.PlayerName);
                break;
            case ItemPayload item:
                if (ImGui.Selectable(Language.Context_CopyItemName))
                    ImGui.SetClipboardText(item.DisplayName ?? (chunk as TextChunk)?.Content ?? string.Empty);
                break;
            case UriPayload uri:
                ImGui.TextUnformatted(uri.Uri.ToString());
                ImGui.Separator();
                if (ImGui.Selectable(Language.Context_OpenInBrowser))
                    Dalamud.Utility.Util.OpenLink(uri.Uri.ToString());
                if (ImGui.Selectable(Language.Context_CopyLink))
                {
                    ImGui.SetClipboardText(uri.Uri.ToString());
                    WrapperUtil.AddNotification(Language.Context_CopyLinkNotification, NotificationType.Success, true);
                }
                break;
        }

        // Entries other plug-ins draw for the clicked player and link.
        foreach (var id in _ipc.Registered)
        {
            try
            {
                _ipc.Invoke(id, player, link);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "A plug-in's link menu entries failed");
            }
        }
    }

    /// <summary>
    /// Moves the game's item tooltip next to the hovered link, by the configured offset, while the
    /// link is hovered; the game would place it by its own chat log.
    /// </summary>
    internal unsafe void MoveTooltip(AddonEvent type, AddonArgs args)
    {
        if (_itemTooltipAnchor is not { } anchor)
            return;

        var addon = (AtkUnitBase*)args.Addon;
        if (addon == null)
            return;

        var offset = Plugin.Config.TooltipOffset;
        addon->SetPosition((short)(anchor.X + offset), (short)(anchor.Y + offset));
    }
}
