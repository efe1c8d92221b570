/*
 * Gives MessageList its PayloadHandler, then hooks tooltip repositioning into the game's item and
 * action detail addons on the framework thread. Stopping removes those hooks on the same thread.
 */
using Dalamud.Game.Addon.Lifecycle;
using IxroTra.Ui.Components;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>
/// Attaches PayloadHandler to MessageList and registers the addon hooks.
/// </summary>
internal sealed class PayloadHandlerInitHostedService : IHostedService
{
    private readonly PayloadHandler _payloadHandler;
    private readonly MessageList _messageList;

    public PayloadHandlerInitHostedService(PayloadHandler payloadHandler, MessageList messageList)
    {
        _payloadHandler = payloadHandler;
        _messageList = messageList;
    }

    public async Task StartAsync(CancellationToken cancellationToken)
    {
        // Attached before the listeners are registered, so MessageList holds the handler by the
        // time MoveTooltip first runs.
        _messageList.AttachPayloadHandler(_payloadHandler);
        await Plugin.Framework.RunOnFrameworkThread(() =>
        {
            // MoveTooltip runs after every update of the named addon.
            Plugin.AddonLifecycle.RegisterListener(AddonEvent.PostUpdate, "ItemDetail", _payloadHandler.MoveTooltip);
            Plugin.AddonLifecycle.RegisterListener(AddonEvent.PostUpdate, "ActionDetail", _payloadHandler.MoveTooltip);
        });
    }

    /// <summary>
    /// Unregistering by handler alone removes it for both addon names.
    /// </summary>
    public async Task StopAsync(CancellationToken cancellationToken) =>
        await Plugin.Framework.RunOnFrameworkThread(() =>
            Plugin.AddonLifecycle.UnregisterListener(_payloadHandler.MoveTooltip));
}
