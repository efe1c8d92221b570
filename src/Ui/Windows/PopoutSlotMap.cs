using System;
using System.Collections.Generic;

namespace IxroTra.Ui.Windows;

/// <summary>
/// Pure slot-bookkeeping for <see cref="ChannelPopoutPool"/>. Tracks which of N fixed slots
/// are held by which tab id. No ImGui, no Dalamud — kept dependency-free.
/// </summary>
internal sealed class PopoutSlotMap {
    private readonly int _capacity;
    private readonly bool[] _slotUsed;
    private readonly Dictionary<Guid, int> _active = new();

    public PopoutSlotMap(int capacity) {
        _capacity = capacity < 0 ? 0 : capacity;
        _slotUsed = new bool[_capacity];
    }

    public int Count => _active.Count;
    public bool IsActive(Guid id) => _active.ContainsKey(id);

    /// <summary>
    /// Reserve the lowest free slot for <paramref name="id"/>. Returns the slot index, or -1
    /// when the map is at capacity. Calling with an id already in the map returns its existing
    /// slot (idempotent — callers don't need to guard against double-reserve).
    /// </summary>
    public int TryReserve(Guid id) {
        if (_active.TryGetValue(id, out var existing)) return existing;
        for (var i = 0; i < _capacity; i++) {
            if (_slotUsed[i]) continue;
            _slotUsed[i] = true;
            _active[id] = i;
            return i;
        }
        return -1;
    }

    /// <summary>
    /// Release <paramref name="id"/>'s slot. Returns the freed slot index, or -1 if the id
    /// was not active (idempotent — calling twice is a no-op).
    /// </summary>
    public int Release(Guid id) {
        if (!_active.TryGetValue(id, out var slot)) return -1;
        _active.Remove(id);
        _slotUsed[slot] = false;
        return slot;
    }
}
