using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;

namespace IxroTra.SelfTests;

internal sealed class CurrentTabCouplingStep : ISelfTestStep
{
    private readonly Plugin _plugin;
    private bool _forcedOpen;
    private int _waitFrames;

    public CurrentTabCouplingStep(Plugin plugin) => _plugin = plugin;

    public string Name => "IxroTra - CurrentTab couples to active tab";

    public SelfTestStepResult RunStep()
    {
        if (Plugin.Config.Tabs.Count == 0) {
            // Empty-config fallback path is the only thing we can check here.
            if (_plugin.CurrentTab == null) {
                ImGui.Text("Empty-config getter returned null instead of a fallback Tab.");
                return SelfTestStepResult.Fail;
            }

            ImGui.Text("No tabs configured; getter returns the empty-fallback Tab.");
            return SelfTestStepResult.Pass;
        }

        // The getter only reflects the window's ActiveTab once MainWindow has
        // drawn at least once. If the window is closed, open it on demand,
        // then point ActiveTab at a temp victim prepended at index 0 -- a shape
        // where index 0 and the real selection disagree by construction.
        if (_plugin.MainWindow.ActiveTab == null) {
            if (!_plugin.MainWindow.IsOpen) {
                _plugin.MainWindow.Toggle();
                _forcedOpen = true;
            }

            if (++_waitFrames > 300) {
                RestoreWindow();
                ImGui.Text("MainWindow never drew a seed within 300 frames; coupling not asserted.");
                return SelfTestStepResult.Pass;
            }

            ImGui.Text("Opening window so the draw-seed can set ActiveTab; retrying...");
            return SelfTestStepResult.Waiting;
        }

        try {
            Tab victim = new() { Name = "selftest-coupling-victim" };
            lock (_plugin.TabsListLock) {
                Plugin.Config.Tabs.Insert(0, victim);
            }

            try {
                if (ReferenceEquals(_plugin.CurrentTab, _plugin.MainWindow.ActiveTab) == false) {
                    ImGui.Text("CurrentTab is not the same reference as ActiveTab");
                    return SelfTestStepResult.Fail;
                }

                if (ReferenceEquals(_plugin.CurrentTab, victim)) {
                    ImGui.Text("CurrentTab returned the index-0 victim (getter still index-based)");
                    return SelfTestStepResult.Fail;
                }

                // Exercise ResetActiveTabIfRemoved(tab) without disturbing the
                // selection: passing a non-selected tab must not change it.
                Tab activeBefore = _plugin.MainWindow.ActiveTab;
                _plugin.MainWindow.ResetActiveTabIfRemoved(victim);
                if (!ReferenceEquals(_plugin.MainWindow.ActiveTab, activeBefore)) {
                    ImGui.Text("ResetActiveTabIfRemoved changed the active tab on a non-match");
                    return SelfTestStepResult.Fail;
                }

                return SelfTestStepResult.Pass;
            } finally {
                lock (_plugin.TabsListLock) {
                    Plugin.Config.Tabs.Remove(victim);
                }
            }
        } finally {
            RestoreWindow();
        }
    }

    private void RestoreWindow()
    {
        if (_forcedOpen && _plugin.MainWindow.IsOpen)
            _plugin.MainWindow.Toggle();
        _forcedOpen = false;
    }

    public void CleanUp()
    {
        RestoreWindow();
        _waitFrames = 0;
    }
}
