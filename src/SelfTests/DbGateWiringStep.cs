using System.Collections.Generic;
using Dalamud.Bindings.ImGui;
using Dalamud.Plugin.SelfTest;
using IxroTra.Ui.Components.Settings;
using IxroTra.Util;

namespace IxroTra.SelfTests;

/// <summary>
/// The database runs at most one gated operation at a time, tracked by
/// <see cref="DatabaseOperationGate" />. This step checks that every operation
/// can take and release the gate, that an End for another operation leaves
/// the holder alone, that only mutating operations move the revision, and
/// that the data-and-privacy tab reports what the gate reports.
///
/// Nothing goes near the database here: the probe takes the gate
/// synthetically and puts it back.
/// </summary>
internal sealed class DbGateWiringStep : ISelfTestStep
{
    private readonly Plugin _plugin;

    public DbGateWiringStep(Plugin plugin)
    {
        _plugin = plugin;
    }

    public string Name => "IxroTra - DB gate wiring";

    public SelfTestStepResult RunStep()
    {
        List<string> failures = new();

        // Run first, before anything else holds the gate: a lock that is
        // already taken cannot prove anything either way.
        if (_plugin.DbOperations.IsBusy) {
            failures.Add(
                $"gate already held by {_plugin.DbOperations.Current} before the probe");
        }

        CheckEveryOperationRoundTrips(failures);
        CheckRefusalLeavesTheOwnerAlone(failures);
        CheckRevisionTracksMutations(failures);
        CheckTabSeesTheGate(failures);

        foreach (string failure in failures) {
            ImGui.Text(failure);
        }

        SelfTestReport.Append(Name, failures.Count == 0 ? "PASS" : "FAIL", failures);
        return failures.Count == 0 ? SelfTestStepResult.Pass : SelfTestStepResult.Fail;
    }

    private void CheckEveryOperationRoundTrips(List<string> failures)
    {
        foreach (DbOperation operation in EnumValues<DbOperation>.All) {
            if (operation == DbOperation.None) {
                continue;
            }

            if (!_plugin.DbOperations.TryBegin(operation)) {
                failures.Add($"{operation}: TryBegin refused on a free gate");
                continue;
            }

            if (_plugin.DbOperations.Current != operation) {
                failures.Add(
                    $"{operation}: gate reports {_plugin.DbOperations.Current} after TryBegin");
            }

            if (_plugin.DbOperations.TryBegin(operation)) {
                failures.Add($"{operation}: a second TryBegin succeeded while it was held");
            }

            _plugin.DbOperations.End(operation);

            if (_plugin.DbOperations.IsBusy) {
                failures.Add($"{operation}: still busy after End");
            }
        }
    }

    private void CheckRefusalLeavesTheOwnerAlone(List<string> failures)
    {
        if (!_plugin.DbOperations.TryBegin(DbOperation.Export)) {
            failures.Add("could not take the gate for the refusal check");
            return;
        }

        // An End for an operation that does not hold the gate must not
        // release it.
        _plugin.DbOperations.End(DbOperation.Clear);

        if (_plugin.DbOperations.Current != DbOperation.Export) {
            failures.Add("a foreign End released the gate");
        }

        _plugin.DbOperations.End(DbOperation.Export);
    }

    private void CheckRevisionTracksMutations(List<string> failures)
    {
        long before = _plugin.DbOperations.Revision;

        // An export only reads rows, so it must not move the revision.
        _plugin.DbOperations.TryBegin(DbOperation.Export);
        _plugin.DbOperations.End(DbOperation.Export);

        if (_plugin.DbOperations.Revision != before) {
            failures.Add("export moved the revision; it cannot change a row");
        }

        // A cleanup must move the revision so a previously computed preview
        // is recognised as stale.
        _plugin.DbOperations.TryBegin(DbOperation.Cleanup);
        _plugin.DbOperations.End(DbOperation.Cleanup);

        if (_plugin.DbOperations.Revision == before) {
            failures.Add("cleanup did not move the revision; a stale preview would pass as current");
        }
    }

    private void CheckTabSeesTheGate(List<string> failures)
    {
        if (!_plugin.DbOperations.TryBegin(DbOperation.Clear)) {
            failures.Add("could not take the gate for the tab check");
            return;
        }

        try {
            if (!_plugin.DataPrivacyTab.AnythingRunningForSelfTest) {
                failures.Add("the data and privacy tab does not see a held gate");
            }
        } finally {
            _plugin.DbOperations.End(DbOperation.Clear);
        }

        if (_plugin.DataPrivacyTab.AnythingRunningForSelfTest) {
            failures.Add("the tab still reports busy after the gate was released");
        }
    }

    public void CleanUp() { }
}
