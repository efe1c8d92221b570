// Stand-in for Dalamud (the plug-in host): the self-test steps a plug-in registers with the host
// (Dalamud.Plugin.SelfTest); the registry itself is a service in Dalamud.Plugin.Services.
namespace Dalamud.Plugin.SelfTest;

/// <summary>The outcome of one run of a step.</summary>
public enum SelfTestStepResult
{
    /// <summary>The step needs more frames: the host runs it again on the next one.</summary>
    Waiting,
    Pass,
    Fail,
}

/// <summary>One step of a plug-in's self-test; the host runs it once a frame until it passes or fails.</summary>
public interface ISelfTestStep
{
    string Name { get; }

    SelfTestStepResult RunStep();

    void CleanUp();
}
