/*
 * Hands the shared PayloadHandler to every pooled channel pop-out window at host start.
 */
using Microsoft.Extensions.Hosting;
using IxroTra.Ui.Windows;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>
/// Wires up each pooled ChannelPopoutWindow's PayloadHandler reference.
/// </summary>
internal sealed class ChannelPopoutInitHostedService : IHostedService
{
    private readonly ChannelPopoutPool _pool;
    private readonly PayloadHandler _payloadHandler;

    public ChannelPopoutInitHostedService(ChannelPopoutPool pool, PayloadHandler payloadHandler)
    {
        _pool = pool;
        _payloadHandler = payloadHandler;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // Covers only windows already in Instances at start; a window added later is not visited
        // here.
        foreach (var popout in _pool.Instances)
            popout.AttachPayloadHandler(_payloadHandler);
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
