/*
 * Starts watching for undelivered tells when the host starts and stops when it stops.
 */
using IxroTra.Services;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for the failed-tell notice.</summary>
internal sealed class FailedTellNotifierInitHostedService : IHostedService
{
    private readonly FailedTellNotifier _notifier;

    public FailedTellNotifierInitHostedService(FailedTellNotifier notifier)
    {
        _notifier = notifier;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _notifier.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _notifier.Dispose();
        return Task.CompletedTask;
    }
}
