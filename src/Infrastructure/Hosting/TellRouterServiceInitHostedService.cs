/*
 * Starts routing incoming tells to their tabs when the host starts and stops when it stops.
 */
using IxroTra.Services;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for the tell routing.</summary>
internal sealed class TellRouterServiceInitHostedService : IHostedService
{
    private readonly TellRouterService _tellRouter;

    public TellRouterServiceInitHostedService(TellRouterService tellRouter)
    {
        _tellRouter = tellRouter;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _tellRouter.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _tellRouter.Dispose();
        return Task.CompletedTask;
    }
}
