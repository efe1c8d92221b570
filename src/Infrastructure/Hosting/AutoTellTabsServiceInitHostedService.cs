/*
 * Starts opening tell tabs when the host starts, ahead of the tell routing that looks them up,
 * and stops when it stops.
 */
using IxroTra.Services;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for the tell tabs.</summary>
internal sealed class AutoTellTabsServiceInitHostedService : IHostedService
{
    private readonly AutoTellTabsService _autoTellTabs;

    public AutoTellTabsServiceInitHostedService(AutoTellTabsService autoTellTabs)
    {
        _autoTellTabs = autoTellTabs;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _autoTellTabs.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _autoTellTabs.Dispose();
        return Task.CompletedTask;
    }
}
