/*
 * Drives the host's lifetime: LoadAsync starts the host, then adds every window to the window
 * system on the framework thread. If any step throws, LoadAsync runs DisposeAsync itself and
 * rethrows the startup error. DisposeAsync runs only once: it stops the host if a start was
 * attempted, then disposes it on the framework thread. Each cleanup step runs even when an earlier
 * one failed, and the first exception seen is the one rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dalamud.Plugin;
using Dalamud.Plugin.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace IxroTra;

/// <summary>
/// Carries the Dalamud service interfaces as one immutable record with value equality.
/// </summary>
internal sealed record PluginHostDependencies(
    IDalamudPluginInterface PluginInterface,
    IPluginLog PluginLog,
    IChatGui ChatGui,
    IClientState ClientState,
    ICommandManager CommandManager,
    ICondition Condition,
    IDataManager DataManager,
    IFramework Framework,
    IGameGui GameGui,
    IKeyState KeyState,
    IObjectTable ObjectTable,
    IPartyList PartyList,
    ITargetManager TargetManager,
    ITextureProvider TextureProvider,
    IGameInteropProvider GameInteropProvider,
    IGameConfig GameConfig,
    INotificationManager Notification,
    IAddonLifecycle AddonLifecycle,
    IPlayerState PlayerState,
    ISeStringEvaluator Evaluator,
    ISelfTestRegistry SelfTestRegistry);

internal sealed class PluginLifecycle(IFramework framework, Plugin plugin) : IAsyncDisposable
{
    private readonly IFramework _framework = framework;
    private readonly Plugin _plugin = plugin;
    /// <summary>
    /// An int so Interlocked.Exchange can switch it from 0 to 1 in one step; once it is 1, every
    /// later DisposeAsync call returns at once.
    /// </summary>
    private int _disposeStarted;
    /// <summary>
    /// Set before StartAsync, so a start that throws partway through still gets StopAsync during
    /// cleanup.
    /// </summary>
    private bool _hostStartRequested;

    /// <summary>
    /// Must be assigned before LoadAsync, which dereferences it with the null-forgiving operator.
    /// </summary>
    public IHost? Host { get; set; }

    public async Task LoadAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        try
        {
            _hostStartRequested = true;
            await Host!.StartAsync(cancellationToken).ConfigureAwait(false);
            await _framework.RunOnFrameworkThread(() => RegisterWindows(_plugin)).ConfigureAwait(false);
        }
        catch
        {
            // Cleanup errors are swallowed here so that the bare throw below rethrows the startup
            // exception, not a disposal one.
            try
            {
                await DisposeAsync().ConfigureAwait(false);
            }
            catch
            {
                // Preserve the original startup failure.
            }

            throw;
        }
    }

    private static void RegisterWindows(Plugin plugin)
    {
        plugin.WindowSystem.AddWindow(plugin.MainWindow);
        plugin.WindowSystem.AddWindow(plugin.SettingsWindow);
        plugin.WindowSystem.AddWindow(plugin.DbViewer);
        plugin.WindowSystem.AddWindow(Plugin.InputPreview);
        plugin.WindowSystem.AddWindow(plugin.CommandHelpWindow);
        plugin.WindowSystem.AddWindow(plugin.SeStringDebugger);
        plugin.WindowSystem.AddWindow(plugin.InputBarLab);
        plugin.WindowSystem.AddWindow(plugin.DebuggerWindow);
        plugin.WindowSystem.AddWindow(plugin.FirstRunWizard);

        foreach (Ui.Windows.ChannelPopoutWindow window in plugin.ChannelPopoutPool.Instances)
        {
            plugin.WindowSystem.AddWindow(window);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (Interlocked.Exchange(ref _disposeStarted, 1) != 0)
        {
            return;
        }

        Exception? failure = null;

        // A failed stop does not skip disposal, because its exception is only recorded and the
        // method continues.
        if (_hostStartRequested && Host is not null)
        {
            failure = await CaptureFailureAsync(failure, () => Host.StopAsync(CancellationToken.None))
                .ConfigureAwait(false);
        }

        failure = await DisposeHostOnFrameworkThreadAsync(failure).ConfigureAwait(false);
        ThrowIfFailed(failure);
    }

    private async Task<Exception?> DisposeHostOnFrameworkThreadAsync(Exception? failure)
    {
        try
        {
            await _framework.RunOnFrameworkThread(() =>
            {
                // The lambda updates the captured failure, so a dispose error is kept only when
                // none was recorded yet. For example, if stop throws A and dispose throws B, A is
                // the one rethrown.
                failure = CaptureFailure(failure, () => Host?.Dispose());
            }).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Covers RunOnFrameworkThread itself failing, not just Dispose.
            failure ??= exception;
        }

        return failure;
    }

    private static Exception? CaptureFailure(Exception? failure, Action action)
    {
        try
        {
            action();
        }
        catch (Exception exception)
        {
            failure ??= exception;
        }

        return failure;
    }

    private static async ValueTask<Exception?> CaptureFailureAsync(
        Exception? failure,
        Func<Task> action)
    {
        try
        {
            await action().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            failure ??= exception;
        }

        return failure;
    }

    private static void ThrowIfFailed(Exception? failure)
    {
        if (failure is not null)
        {
            // Rethrows through ExceptionDispatchInfo so the original stack trace is kept.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }
}
