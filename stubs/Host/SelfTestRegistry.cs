// Stand-in for Dalamud (the plug-in host): the self-test registry. It runs the registered steps one
// after another, a step once a frame until it stops waiting, and prints each name and result.
using System.Diagnostics;
using Dalamud.Plugin.SelfTest;
using Dalamud.Plugin.Services;

namespace IxroTra.Host;

/// <summary>The registered self-test steps and the run in progress.</summary>
public sealed class SelfTestRegistry(TextWriter output) : ISelfTestRegistry
{
    /// <summary>How long a step may keep waiting before it counts as failed.</summary>
    public static readonly TimeSpan MaxWaitPerStep = TimeSpan.FromSeconds(60);

    private readonly List<ISelfTestStep> steps = [];
    private int current = -1;
    private long stepStarted;
    // The result of each step of the last run, in order.
    private readonly List<(string Name, SelfTestStepResult Result)> results = [];

    public IReadOnlyList<ISelfTestStep> Steps => steps;

    public bool Running => current >= 0 && current < steps.Count;

    /// <summary>How long the current step has been waiting.</summary>
    public TimeSpan CurrentStepWaited => Stopwatch.GetElapsedTime(stepStarted);

    public string CurrentStepName => steps[current].Name;

    public void RegisterTestSteps(IEnumerable<ISelfTestStep> steps) => this.steps.AddRange(steps);

    public void Start()
    {
        results.Clear();
        current = 0;
        stepStarted = Stopwatch.GetTimestamp();
    }

    /// <summary>Runs the current step once; called once a frame while a run is in progress.</summary>
    public void Tick()
    {
        if (!Running)
            return;
        var step = steps[current];
        SelfTestStepResult result;
        try
        {
            result = step.RunStep();
        }
        catch (Exception e)
        {
            output.WriteLine($"selftest: {step.Name}: threw {e.GetType().Name}: {e.Message}");
            result = SelfTestStepResult.Fail;
        }
        if (result == SelfTestStepResult.Waiting && CurrentStepWaited < MaxWaitPerStep)
            return;
        step.CleanUp();
        results.Add((step.Name, result == SelfTestStepResult.Waiting ? SelfTestStepResult.Fail : result));
        output.WriteLine($"selftest: {step.Name}: {results[^1].Result}{(result == SelfTestStepResult.Waiting ? " (timed out)" : "")}");
        current++;
        stepStarted = Stopwatch.GetTimestamp();
        if (!Running)
            output.WriteLine($"selftest: {results.Count(r => r.Result == SelfTestStepResult.Pass)} passed, {results.Count(r => r.Result != SelfTestStepResult.Pass)} failed");
    }
}
