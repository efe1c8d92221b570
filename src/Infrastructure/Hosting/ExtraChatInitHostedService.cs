/*
 * Starts following the ExtraChat plug-in when the host starts and stops when it stops.
 */
using IxroTra.Ipc;
using Microsoft.Extensions.Hosting;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>Late start for the ExtraChat link.</summary>
internal sealed class ExtraChatInitHostedService : IHostedService
{
    private readonly ExtraChat _extraChat;

    public ExtraChatInitHostedService(ExtraChat extraChat)
    {
        _extraChat = extraChat;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        _extraChat.Initialize();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _extraChat.Dispose();
        return Task.CompletedTask;
    }
}
