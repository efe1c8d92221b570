/*
 * On host start, refilters every tab through MessageManager when the plugin loaded for any reason
 * other than game boot, such as a reload or a manual enable.
 */
using Dalamud.Plugin;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>
/// Late work for MessageManager: refilters all tabs unless the plugin was loaded at game boot.
/// </summary>
internal sealed class MessageManagerInitHostedService : IHostedService
{
    private readonly IDalamudPluginInterface _pi;
    private readonly MessageManager _messageManager;

    public MessageManagerInitHostedService(IDalamudPluginInterface pluginInterface, MessageManager manager)
    {
        _pi = pluginInterface;
        _messageManager = manager;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        if (_pi.Reason != PluginLoadReason.Boot)
        {
            // Not awaited, so StartAsync finishes without waiting on the refilter.
            _messageManager.FilterAllTabsAsync();
        }
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
