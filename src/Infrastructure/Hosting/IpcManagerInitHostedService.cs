/*
 * Opens the plug-in's IPC gates when the host starts and closes them when it stops.
 */
using IxroTra.Ipc;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for IpcManager.</summary>
internal sealed class IpcManagerInitHostedService : IHostedService
{
    private readonly IpcManager _ipcManager;

    public IpcManagerInitHostedService(IpcManager ipcManager)
    {
        _ipcManager = ipcManager;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _ipcManager.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _ipcManager.Dispose();
        return Task.CompletedTask;
    }
}
