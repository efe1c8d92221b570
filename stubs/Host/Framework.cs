// Stand-in for Dalamud (the plug-in host): the framework service. The thread that draws the frames
// is the framework thread; work from other threads waits in a queue that each tick drains.
using System.Collections.Concurrent;
using Dalamud.Plugin.Services;
using Dalamud.Utility;

namespace IxroTra.Host;

/// <summary>The game's main loop: <see cref="Tick"/> runs once a frame on the framework thread.</summary>
public sealed class Framework : IFramework
{
    private readonly ConcurrentQueue<Action> queue = new();
    private readonly List<(long Tick, DateTime Time, Action Action)> delayed = [];
    private Thread? thread;
    private long tick;

    public event IFramework.OnUpdateDelegate? Update;

    /// <summary>Makes the calling thread the framework thread.</summary>
    public void BindToCurrentThread()
    {
        thread = Thread.CurrentThread;
        ThreadSafety.MarkMainThread();
    }

    /// <summary>One tick: the queued work, the delayed work that is due, then the Update event.</summary>
    public void Tick()
    {
        tick++;
        var now = DateTime.Now;
        while (queue.TryDequeue(out var action))
            action();
        List<Action> due;
        lock (delayed)
        {
            due = delayed.Where(d => d.Tick <= tick && d.Time <= now).Select(d => d.Action).ToList();
            delayed.RemoveAll(d => d.Tick <= tick && d.Time <= now);
        }
        foreach (var action in due)
            action();
        Update?.Invoke(this);
    }

    public Task RunOnFrameworkThread(Action action) => RunOnFrameworkThread(() => { action(); return true; });

    public Task<T> RunOnFrameworkThread<T>(Func<T> func)
    {
        if (Thread.CurrentThread != thread)
            return Enqueue(func, default);
        try
        {
            return Task.FromResult(func());
        }
        catch (Exception e)
        {
            return Task.FromException<T>(e);
        }
    }

    public Task Run(Action action, CancellationToken cancellationToken = default)
        => Enqueue(() => { action(); return true; }, cancellationToken);

    public Task RunOnTick(Action action, TimeSpan delay = default, int delayTicks = default, CancellationToken cancellationToken = default)
    {
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (delayed)
            delayed.Add((tick + Math.Max(1, delayTicks), DateTime.Now + delay, () => Complete(tcs, () => { action(); return true; }, cancellationToken)));
        return tcs.Task;
    }

    private Task<T> Enqueue<T>(Func<T> func, CancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        queue.Enqueue(() => Complete(tcs, func, cancellationToken));
        return tcs.Task;
    }

    private static void Complete<T>(TaskCompletionSource<T> tcs, Func<T> func, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            tcs.SetCanceled(cancellationToken);
            return;
        }
        try
        {
            tcs.SetResult(func());
        }
        catch (Exception e)
        {
            tcs.SetException(e);
        }
    }
}
