using System;
using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// A mote sprinkle for an area's background. Driven by ImGui's frame delta time and
/// frame count so several consumers in one frame advance the particles only once.
/// </summary>
internal sealed class AmbientParticles {
    private readonly Mote[] _motes;
    private readonly float[] _y;
    private int _lastFrame = -1;

    internal AmbientParticles(int count = 70, int seed = 0x4845_4C4C) {
        var rng = new Random(seed);
        _motes = new Mote[count];
        _y = new float[count];
        for (var i = 0; i < count; i++) {
            _motes[i] = new Mote {
                X = (float)rng.NextDouble(),
                Speed = 0.014f + (float)rng.NextDouble() * 0.030f,
                Radius = 1.1f + (float)rng.NextDouble() * 2.6f,
                Phase = (float)rng.NextDouble() * MathF.PI * 2f,
                Sway = 0.004f + (float)rng.NextDouble() * 0.010f,
            };
            _y[i] = (float)rng.NextDouble();
        }
    }

    /// <summary>Draw the motes inside [min,max). Capped frame dt so a hitch can't jump them.</summary>
    internal void Draw(ImDrawListPtr dl, Vector2 min, Vector2 max,
        uint accentAbgr, float intensity = 1f) {
        if (Plugin.Config.ReduceMotion) return;
        var size = max - min;
        if (size.X <= 0 || size.Y <= 0) return;

        var frame = ImGui.GetFrameCount();
        var advance = frame != _lastFrame;
        if (advance) _lastFrame = frame;
        var dt = Math.Min(ImGui.GetIO().DeltaTime, 0.1f);
        var time = (float)ImGui.GetTime();

        for (var i = 0; i < _motes.Length; i++) {
            var mote = _motes[i];
            if (advance) {
                _y[i] -= mote.Speed * dt;
                if (_y[i] < -0.05f) _y[i] += 1.1f; // wrap back in below the bottom edge
            }

            var sway = MathF.Sin(time * 0.35f + mote.Phase) * mote.Sway;
            var pos = new Vector2(min.X + (mote.X + sway) * size.X, min.Y + _y[i] * size.Y);
            if (pos.X < min.X || pos.X > max.X || pos.Y < min.Y || pos.Y > max.Y) continue;

            // Fade out toward the top and bottom edges.
            var life = Math.Clamp(MathF.Min(_y[i], 1f - _y[i]) * 6f, 0f, 1f);
            var twinkle = 0.55f + 0.45f * MathF.Sin(time * 0.6f + mote.Phase);
            var r = mote.Radius * Metrics.Scale;
            // A faint wide halo and a slightly stronger core.
            dl.AddCircleFilled(pos, r * 2.1f, ColourUtil.ApplyAlpha(accentAbgr, 0.075f * life * twinkle * intensity), 10);
            dl.AddCircleFilled(pos, r, ColourUtil.ApplyAlpha(accentAbgr, 0.20f * life * twinkle * intensity), 10);
        }
    }

    private readonly struct Mote {
        public required float X { get; init; }
        public required float Speed { get; init; }
        public required float Radius { get; init; }
        public required float Phase { get; init; }
        public required float Sway { get; init; }
    }
}
