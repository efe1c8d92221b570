/*
 * Starts announcing the typing state over IPC when the host starts and stops when it stops.
 */
using IxroTra.Ipc;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for TypingIpc, once the input bar it reads exists.</summary>
internal sealed class TypingIpcInitHostedService : IHostedService
{
    private readonly TypingIpc _typingIpc;

    public TypingIpcInitHostedService(TypingIpc typingIpc)
    {
        _typingIpc = typingIpc;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _typingIpc.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _typingIpc.Dispose();
        return Task.CompletedTask;
    }
}
