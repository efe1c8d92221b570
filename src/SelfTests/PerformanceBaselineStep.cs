using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

/// <summary>
/// Steady-state perf capture. A multi-frame step: once per new UI frame it samples the draw time from
/// <see cref="Plugin.LastDrawMs"/>, <c>ImGui.GetIO().MetricsRenderVertices</c> as a draw-call proxy and
/// <c>ImGui.GetIO().DeltaTime</c> for per-frame jitter, until <see cref="TargetFrames"/> frames are
/// gathered. It then writes <c>perf-baseline.json</c> and reports PASS. In-game only: nothing asserts
/// on the numbers.
/// </summary>
internal sealed class PerformanceBaselineStep : ISelfTestStep {
    private const int TargetFrames = 1000;

    /// <summary>One quad is 6 vertices (2 triangles). This is a draw-call-pressure proxy, not a literal
    /// GPU draw-call counter.</summary>
    private const int VerticesPerQuadProxy = 6;

    private readonly Plugin _plugin;
    private int _frames;
    private ulong _lastFrameCount;
    private double _drawMsSum;
    private double _drawMsMax;
    private long _vertexSum;
    private long _vertexMax;
    private double _deltaMsSum;
    private double _deltaMsMax;
    private string? _logPath;

    public PerformanceBaselineStep(Plugin plugin) {
        _plugin = plugin;
    }

    /// <summary>No loc key — developer-machine diagnostic, matching the other self-test steps.</summary>
    public string Name => "IxroTra - Performance baseline capture";

    public SelfTestStepResult RunStep() {
        var io = ImGui.GetIO();
        var frameCount = Plugin.Interface.UiBuilder.FrameCount;
        if (frameCount != _lastFrameCount) {
            _lastFrameCount = frameCount;
            _frames++;
            var drawMs = _plugin.LastDrawMs;
            _drawMsSum += drawMs;
            if (drawMs > _drawMsMax) _drawMsMax = drawMs;
            long vertices = io.MetricsRenderVertices;
            _vertexSum += vertices;
            if (vertices > _vertexMax) _vertexMax = vertices;
            var deltaMs = io.DeltaTime * 1000f;
            _deltaMsSum += deltaMs;
            if (deltaMs > _deltaMsMax) _deltaMsMax = deltaMs;
        }

        if (_frames < TargetFrames) {
            ImGui.Text($"Sampling steady-state… {_frames}/{TargetFrames} frames. " +
                       "Keep the chat window visible and idle.");
            return SelfTestStepResult.Waiting;
        }

        if (_logPath is null) _logPath = WriteBaselineLog();

        ImGui.Text($"Baseline captured ({TargetFrames} frames). Wrote: {_logPath}");
        return SelfTestStepResult.Pass;
    }

    public void CleanUp() {
        _frames = 0;
        _lastFrameCount = 0;
        _drawMsSum = 0.0;
        _drawMsMax = 0.0;
        _vertexSum = 0;
        _vertexMax = 0;
        _deltaMsSum = 0.0;
        _deltaMsMax = 0.0;
        _logPath = null;
    }

    private string WriteBaselineLog() {
        return PerformanceBaselineLog.Write(
            avgDrawMs: _drawMsSum / TargetFrames,
            maxDrawMs: _drawMsMax,
            avgDrawCallsProxy: _vertexSum / (double)TargetFrames / VerticesPerQuadProxy,
            maxDrawCallsProxy: _vertexMax / (double)VerticesPerQuadProxy,
            avgDeltaMs: _deltaMsSum / TargetFrames,
            maxDeltaMs: _deltaMsMax,
            frames: TargetFrames);
    }
}
