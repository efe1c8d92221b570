using System.Numerics;
using Dalamud.Bindings.ImGui;
using IxroTra.Util;

namespace IxroTra.Ui.StyleEngine;

/// <summary>
/// Per-id hover state with time-based easing. Entries are created on first hover, advanced once
/// per frame, and evicted once they are no longer hovered and have decayed.
/// </summary>
internal static class HoverState
{
    private sealed class Entry
    {
        internal float Value;
        internal bool Hovered;
    }

    private static readonly Dictionary<uint, Entry> Entries = new();

    // Scratch list reused across Advance calls to avoid a per-frame heap allocation in the eviction sweep.
    private static readonly List<uint> Evicted = new();

    internal static int TrackedCount => Entries.Count;

    internal static void BeginFrame()
    {
        var io = ImGui.GetIO();
        Advance(io.DeltaTime);
    }

    internal static void AdvanceForTest(float deltaTime) => Advance(deltaTime);

    internal static void Reset()
    {
        Entries.Clear();
        Evicted.Clear();
    }

    internal static float Query(uint id, bool hovered)
    {
        if (Plugin.Config.ReduceMotion)
            return hovered ? 1f : 0f;

        if (!Entries.TryGetValue(id, out Entry? entry))
        {
            if (!hovered) return 0f;
            entry = new Entry();
            Entries[id] = entry;
        }

        entry.Hovered |= hovered; // OR so multiple queries on the same frame agree.
        return HoverMath.Ease(entry.Value);
    }

    private static void Advance(float deltaTime)
    {
        if (deltaTime <= 0f)
        {
            // Still clear Hovered so the next real frame computes the target from scratch.
            foreach (Entry e in Entries.Values)
                e.Hovered = false;
            return;
        }

        Evicted.Clear();
        foreach ((uint id, Entry e) in Entries)
        {
            e.Value = HoverMath.Step(e.Value, e.Hovered, deltaTime);
            if (HoverMath.ShouldEvict(e.Value, e.Hovered))
                Evicted.Add(id);
            e.Hovered = false;
        }

        foreach (uint id in Evicted)
            Entries.Remove(id);
    }
}
