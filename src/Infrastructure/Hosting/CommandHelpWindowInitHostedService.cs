/*
 * Completes the link from CommandHelpWindow to MainWindow once both exist in the container, so
 * neither constructor needs the other.
 */
using Microsoft.Extensions.Hosting;
using IxroTra.Ui;
using IxroTra.Ui.Windows;

namespace IxroTra.Infrastructure.Hosting;

/// <summary>
/// Wires up the cross-DI reference between CommandHelpWindow and MainWindow.
/// </summary>
internal sealed class CommandHelpWindowInitHostedService : IHostedService
{
    private readonly CommandHelpWindow _commandHelpWindow;
    private readonly MainWindow _mainWindow;

    public CommandHelpWindowInitHostedService(CommandHelpWindow commandHelpWindow, MainWindow mainWindow)
    {
        _commandHelpWindow = commandHelpWindow;
        _mainWindow = mainWindow;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // Runs at host start; stopping does nothing, so the reference stays.
        _commandHelpWindow.AttachMainWindow(_mainWindow);
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
