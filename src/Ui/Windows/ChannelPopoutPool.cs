using IxroTra.Util;
using Microsoft.Extensions.Logging;
using static IxroTra.Util.TabLifecycleHelpers;

namespace IxroTra.Ui.Windows;

/// <summary>Facade over pre-allocated pop-out window instances so the widget-set pool can
/// activate them without scattered slot bookkeeping.</summary>
internal sealed class ChannelPopoutPool
{
    private readonly List<ChannelPopoutWindow> _instances;
    private readonly PopoutSlotMap _slots;
    private readonly ILogger<ChannelPopoutPool> _logger;

    // Sized at bring-up so the reservation table and window list match the configured
    // pool size for the whole session.
    private readonly int _capacity;

    public ChannelPopoutPool(
        Func<int, ChannelPopoutWindow> windowFactory,
        ILogger<ChannelPopoutPool> logger)
    {
        _logger = logger;
        int capacity = Plugin.Config.MaxParallelPopouts;
        _capacity = capacity;
        _instances = new List<ChannelPopoutWindow>(capacity);
        for (int i = 0; i < capacity; i++)
        {
            _instances.Add(windowFactory(i));
        }

        _slots = new PopoutSlotMap(capacity);

        foreach (ChannelPopoutWindow window in _instances)
        {
            window.CloseRequested = TryClose;
        }
    }

    /// <summary>Slot instances, indexed by slot; the UI host enumerates these in its IWindow list.</summary>
    public IReadOnlyList<ChannelPopoutWindow> Instances => _instances;

    /// <summary>Binds <paramref name="tab"/> to a free slot; fails when the pool is full or
    /// the tab already has a window.</summary>
    public bool TryOpen(Tab tab)
    {
        OnTabActivated(tab, Plugin.Instance.MainWindow?.ActiveTab);
        int idx = _slots.TryReserve(tab.Identifier);
        if (idx < 0)
        {
            _logger.LogWarning(
                "Channel popout pool is full ({Capacity} slots); ignoring open for {Name}.",
                _capacity,
                tab.Name);
            return false;
        }

        _instances[idx].Bind(tab);
        return true;
    }

    /// <summary>Frees and unbinds the window holding <paramref name="id"/> (temp-tab removal, etc).</summary>
    public void TryClose(Guid id)
    {
        int slotIndex = _slots.Release(id);
        if (slotIndex < 0)
        {
            return;
        }

        _instances[slotIndex].Unbind();
    }

    public bool IsOpen(Guid id) => _slots.IsActive(id);
}
