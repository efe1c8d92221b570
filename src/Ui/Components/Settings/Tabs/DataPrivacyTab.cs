/*
 * Draws the Data & Privacy settings tab: retention, privacy filter, cleanup, export and database
 * tools, built on the SettingsWidgets rows and ImGui calls. Each slow database action follows one
 * pattern. The UI thread sets a volatile busy flag and starts a background thread. That thread
 * claims a slot with DbOperations.TryBegin, does the work, releases the slot in a finally and
 * clears the flag. AnythingRunning combines these flags with the plugin's retention sweep and any
 * foreign operation, so buttons stay disabled while work is under way. Cleanup applies only a
 * preview that is still current by revision and filter settings. Export copies its form values
 * before the save dialog opens, so the dialog's callback can run later.
 */
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.ImGuiNotification;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Code;
using IxroTra.Export;
using IxroTra.Privacy;
using IxroTra.Resources;
using IxroTra.Ui;
using IxroTra.Ui.StyleEngine;
using IxroTra.Util;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;
using Strings = IxroTra.Resources.TelrotroStrings;

namespace IxroTra.Ui.Components.Settings.Tabs;

/// <summary>
/// Settings › "Data &amp; Privacy" tab. Sections: Retention, Privacy filter,
/// Cleanup, Export, Database, Telemetry.
/// </summary>
internal sealed class DataPrivacyTab
{
    /// <summary>Upper bound of the export range slider, in days.</summary>
    private const int MaxExportRangeDays = 1825;

    /// <summary>
    /// Reads the plugin-wide operation slot, which is shared with the retention sweep and other
    /// callers; None means no slot is claimed.
    /// </summary>
    private DbOperation CurrentOperation => _plugin.DbOperations.Current;

    /// <summary>True while a background UI operation could conflict with a message write.</summary>
    internal bool AnythingRunningForSelfTest => AnythingRunning;

    /// <summary>
    /// Used to disable every action button and to skip the metadata refresh. The export dialog flag
    /// is included so buttons stay disabled for the whole time the save dialog is open, before any
    /// thread exists.
    /// </summary>
    private bool AnythingRunning =>
        _exportRunning
        || _exportDialogOpen
        || _cleanupPreviewRunning
        || _cleanupRunning
        || _clearRunning
        || _maintenanceRunning
        || _dbRefreshRunning
        || _plugin.RetentionSweepRunning
        // The buttons must not race a foreign operation
        || CurrentOperation != DbOperation.None;

    private readonly Plugin _plugin;
    private readonly ILogger<DataPrivacyTab> _logger;
    /// <summary>
    /// Row helper built once in the constructor; its palette is resolved from the TokenResolver
    /// passed in.
    /// </summary>
    private readonly SettingsWidgets _w;

    // Export form state.
    private int _exportRangeDays = 30;
    /// <summary>
    /// Trimmed, or turned into null when blank, by PromptExport before it reaches the exporter.
    /// </summary>
    private string _exportSender = string.Empty;
    /// <summary>
    /// Mapped to a segment index through FormatValues; the segment order follows that array.
    /// </summary>
    private ExportFormat _exportFormat = ExportFormat.Markdown;
    /// <summary>
    /// An empty set means no channel filter: PromptExport passes null types, which exports all
    /// channels.
    /// </summary>
    private readonly HashSet<ChatType> _exportChannels = [];
    /// <summary>
    /// Set in PromptExport and cleared by the dialog's callback, or straight away if the dialog
    /// fails to open.
    /// </summary>
    private bool _exportDialogOpen;
    /// <summary>
    /// Volatile because the export thread clears it while the UI thread reads it each frame.
    /// </summary>
    private volatile bool _exportRunning;

    // Cleanup — the tab keeps the preview it showed; its Revision marks it
    // stale once another write has happened.
    private volatile CleanupPreview? _cleanupPreview;
    /// <summary>
    /// Guards against starting a second preview thread while one is counting.
    /// </summary>
    private volatile bool _cleanupPreviewRunning;
    /// <summary>
    /// Set before the cleanup thread starts and cleared in its finally block, or when Start throws.
    /// </summary>
    private volatile bool _cleanupRunning;

    // Database metadata, refreshed lazily when the section renders.
    private long _dbRefreshedAt;
    /// <summary>
    /// Set on the UI thread before the metadata thread starts, so a frame drawn before the thread
    /// runs does not start a second one.
    /// </summary>
    private volatile bool _dbRefreshRunning;
    /// <summary>
    /// Stays false until the first read succeeds; until then only the database path is shown and
    /// the five-second throttle does not apply.
    /// </summary>
    private volatile bool _dbEverRefreshed;
    /// <summary>
    /// Written by the metadata thread, then read by the UI for display only.
    /// </summary>
    private long _dbSize;
    private long _dbLogSize;
    /// <summary>
    /// Also shown in the clear hint, so the count there can be up to five seconds old.
    /// </summary>
    private int _dbMessageCount;
    private volatile bool _clearRunning;
    private volatile bool _maintenanceRunning;
    /// <summary>
    /// Last frame's open state; only the closed-to-open transition samples Shift.
    /// </summary>
    private bool _dbSectionWasOpen;
    /// <summary>
    /// Hides the advanced tools again when the section is reopened without Shift.
    /// </summary>
    private bool _dbShowAdvanced;

    public DataPrivacyTab(Plugin plugin, TokenResolver resolver, ILogger<DataPrivacyTab> logger)
    {
        _plugin = plugin;
        _logger = logger;
        // The palette is created from the resolver passed in, so widget colours follow that token
        // source.
        _w = new SettingsWidgets(plugin, new SettingsPalette(resolver));
    }

    /// <summary>
    /// Renders the sections top to bottom. Each section body draws only when its header reports
    /// open.
    /// </summary>
    public void Draw()
    {
        // ── Retention ────────────────────────────────────────────────
        if (_w.Section(ImGui.GetID("privacy.logging"u8), Strings.Retention_Heading))
        {
            _w.ToggleRow(ImGui.GetID("privacy.logging.enabled"u8),
                Strings.Retention_Enabled_Name,
                Strings.Retention_Enabled_Description,
                () => Plugin.Config.RetentionEnabled,
                v => Plugin.Config.RetentionEnabled = v);

            // Bounds the default retention to 0–365 days.
            _w.SliderIntRow(ImGui.GetID("privacy.logging.default"u8),
                Strings.Retention_Default_Label,
                Strings.Retention_Default_Help,
                () => Plugin.Config.RetentionDefaultDays,
                v => Plugin.Config.RetentionDefaultDays = v,
                0, 365);

            // DateTimeOffset.MinValue is the "never run" sentinel; any other value is shown in
            // local time.
            ImGui.TextDisabled(Plugin.Config.RetentionLastRunAt == DateTimeOffset.MinValue
                ? Strings.Retention_LastRun_Never
                : string.Format(Strings.Retention_LastRun_At,
                    Plugin.Config.RetentionLastRunAt.ToLocalTime()));

            DrawRetentionOverrides();
            DrawManualRetentionRun();
        }

        // ── Privacy filter (allow-list + drop battle) ────────────────
        if (_w.Section(ImGui.GetID("privacy.filter"u8), Strings.Settings_Section_PrivacyFilter))
        {
            _w.ToggleRow(ImGui.GetID("privacy.filter.enabled"u8),
                Strings.Privacy_FilterEnabled_Name,
                Strings.Privacy_FilterEnabled_Description,
                () => Plugin.Config.PrivacyFilterEnabled,
                v => Plugin.Config.PrivacyFilterEnabled = v);

            _w.ToggleRow(ImGui.GetID("privacy.filter.unknown"u8),
                Strings.Privacy_PersistUnknown_Name,
                Strings.Privacy_PersistUnknown_Description,
                () => Plugin.Config.PrivacyPersistUnknownChannels,
                v => Plugin.Config.PrivacyPersistUnknownChannels = v);

            _w.ToggleRow(ImGui.GetID("privacy.filter.battle"u8),
                Language.Options_DatabaseBattleMessages_Name,
                Language.Options_DatabaseBattleMessages_Description,
                () => Plugin.Config.DatabaseBattleMessages,
                v => Plugin.Config.DatabaseBattleMessages = v);

            // ChatType checkbox grid, by channel group.
            DrawPrivacyPersistChannelsGrid();
        }

        // ── Cleanup ──────────────────────────────────────────────────
        if (_w.Section(ImGui.GetID("privacy.cleanup"u8), Strings.Settings_Section_Cleanup, null, false))
        {
            DrawCleanupSection();
        }

        // ── Export ───────────────────────────────────────────────────
        if (_w.Section(ImGui.GetID("privacy.export"u8), Strings.Settings_Section_Export, null, false))
        {
            DrawExportSection();
        }

        // ── Database (metadata, clear, legacy file delete, advanced) ──
        var dbOpen = _w.Section(ImGui.GetID("privacy.database"u8), Strings.Settings_Section_Database, null, false);
        // Holding Shift while opening the section reveals the advanced tools.
        if (dbOpen && !_dbSectionWasOpen)
            _dbShowAdvanced = ImGui.GetIO().KeyShift;
        // Stored after the check, so Shift is read only on the frame the section opens, not while
        // it stays open.
        _dbSectionWasOpen = dbOpen;
        if (dbOpen)
        {
            // Runs every frame the section is open; the metadata refresh inside throttles itself.
            DrawDatabaseSection();
        }

        // ── Telemetry (placeholder) ──────────────────────────────────
        if (_w.Section(ImGui.GetID("privacy.telemetry"u8), Strings.Settings_Section_Telemetry, null, false))
        {
            ImGuiUtil.HelpText(Strings.Settings_Telemetry_None);
        }
    }

    #region Retention

    /// <summary>
    /// Shows channels whose effective retention differs from the global default, plus every channel
    /// with an explicit override, even one equal to the default. Example: default 30, override
    /// Say=30 shows "Say: 30 d" with the override tag. A channel with no override where
    /// GetRetentionDays returns 90 gets the spec tag.
    /// </summary>
    private void DrawRetentionOverrides()
    {
        // Mutations of the override dictionary take the config-maps lock.
        var overrides = Plugin.Config.RetentionPerChannelDays;

        ImGui.Spacing();
        ImGui.TextUnformatted(Strings.Retention_Tree_Heading);

        // Lists every channel whose retention differs from the default or has an override.
        var shown = 0;
        foreach (var ct in EnumValues<ChatType>.All)
        {
            // Effective days come from the config, which combines overrides with anything else it
            // applies; the dictionary alone only tells whether the tag is "override".
            var days = Plugin.Config.GetRetentionDays(ct);
            if (days == Plugin.Config.RetentionDefaultDays && !overrides.ContainsKey(ct))
                continue;

            var tag = overrides.ContainsKey(ct)
                ? Strings.Retention_Tag_Override
                : Strings.Retention_Tag_Spec;
            ImGui.TextDisabled($"    {ct.Name()}: {days} d {tag}");
            shown++;
        }

        // With nothing listed, the global tag is shown and the method returns before both buttons,
        // so the reset button is hidden too.
        if (shown == 0)
        {
            ImGui.TextDisabled($"    {Strings.Retention_Tag_Global}");
            return;
        }

        // Captured before the clear button, so SameLine still matches a clear button drawn this
        // frame even if the click just emptied the dictionary.
        var hasOverrides = overrides.Count > 0;
        if (hasOverrides && ImGui.Button(Strings.Retention_Clear_Overrides))
        {
            lock (_plugin.ConfigMapsLock)
            {
                overrides.Clear();
            }
            // Saved after the lock is released, so disk I/O does not happen under the config-maps
            // lock.
            _plugin.SaveConfig();
        }
        if (hasOverrides)
            ImGui.SameLine();
        // Replaces every override with the PrivacyDefaults.DefaultRetentionDays table, instead of
        // just emptying the dictionary.
        if (ImGui.Button(Strings.Retention_Reset_Button))
        {
            lock (_plugin.ConfigMapsLock)
            {
                overrides.Clear();
                foreach (var (ct, days) in PrivacyDefaults.DefaultRetentionDays)
                    overrides[ct] = days;
            }
            _plugin.SaveConfig();
        }
        // The last item is the reset button, so the tooltip belongs to it.
        if (ImGui.IsItemHovered())
            ImGuiUtil.Tooltip(Strings.Retention_Reset_Spec);
    }

    /// <summary>
    /// Hidden while retention is off. Otherwise it offers a Ctrl+Shift run that asks the plugin for
    /// an immediate sweep.
    /// </summary>
    private void DrawManualRetentionRun()
    {
        if (!Plugin.Config.RetentionEnabled)
            return;

        ImGui.Spacing();

        // Sample before the button so the running hint reflects the state this frame started with.
        var runningBefore = _plugin.RetentionSweepRunning;

        using (ImRaii.Disabled(AnythingRunning))
        {
            // A false return from StartRetentionSweep is read as "refused"; NotifyBusy then names
            // the operation holding the slot, if any.
            if (ImGuiUtil.CtrlShiftButton(Strings.Retention_Apply_Label, Strings.Retention_RunNow_Tooltip)
                && !_plugin.StartRetentionSweep(true))
            {
                NotifyBusy();
            }
        }

        // Uses the value sampled before the button, so a sweep started by this click shows its
        // hint from the next frame on.
        if (runningBefore)
        {
            ImGuiUtil.HelpText(Strings.Retention_Running);
        }
    }

    #endregion

    #region Database metadata / clear / legacy

    /// <summary>
    /// The metadata refresh runs first, because it may claim the Preview slot this frame. The busy
    /// state sampled afterwards then covers it and also feeds the advanced block.
    /// </summary>
    private void DrawDatabaseSection()
    {
        RefreshDatabaseMetadata();

        ImGuiUtil.HelpText(string.Format(Language.Options_Database_Metadata_Path, MessageManager.DatabasePath()));
        // Clicking the path copies its containing directory, not the database file path, and
        // confirms with a notification.
        if (ImGui.IsItemClicked(ImGuiMouseButton.Left))
        {
            ImGui.SetClipboardText(Path.GetDirectoryName(MessageManager.DatabasePath()));
            WrapperUtil.AddNotification(Language.Options_Database_Metadata_CopyConfigPathNotification, NotificationType.Info, true);
        }
        if (ImGui.IsItemHovered())
        {
            ImGui.SetMouseCursor(ImGuiMouseCursor.Hand);
            ImGuiUtil.Tooltip(Language.Options_Database_Metadata_CopyConfigPath);
        }

        // Sizes and count appear only after the first successful background read.
        if (_dbEverRefreshed)
        {
            ImGuiUtil.HelpText(string.Format(Language.Options_Database_Metadata_Size, StringUtil.BytesToString(_dbSize)));
            ImGuiUtil.HelpText(string.Format(Language.Options_Database_Metadata_LogSize, StringUtil.BytesToString(_dbLogSize)));
            ImGuiUtil.HelpText(string.Format(Language.Options_Database_Metadata_MessageCount, _dbMessageCount));
        }

        ImGui.Spacing();

        if (_dbEverRefreshed)
        {
            ImGuiUtil.HelpText(string.Format(Strings.Settings_Database_ClearHint, _dbMessageCount));
        }
        // Sample after the metadata pass — the refresh may have claimed Preview on this frame
        var operationBefore = CurrentOperation;
        // Passed to the advanced block too, so every button in this section uses the same busy
        // state for the frame.
        var busy = AnythingRunning;
        using (ImRaii.Disabled(busy))
        {
            if (ImGuiUtil.CtrlShiftButton(Language.Options_ClearDatabase_Button, Language.Options_ClearDatabase_Tooltip))
            {
                StartClear();
            }
        }
        // Hidden during the tab's own clear, which reports through notifications instead. It can
        // name Preview when the tab's own metadata refresh holds the slot.
        if (!_clearRunning && operationBefore != DbOperation.None)
        {
            ImGuiUtil.HelpText(string.Format(Strings.Settings_Database_Busy, OperationName(operationBefore)));
        }

        // The legacy block checks for its own files and draws nothing when they are absent.
        DrawLegacyDatabaseBlock();
        if (_dbShowAdvanced)
            DrawAdvancedDatabaseBlock(busy);
    }

    /// <summary>
    /// Reads the metadata at most every five seconds, off the main thread —
    /// the section re-draws every frame it is open.
    /// </summary>
    private void RefreshDatabaseMetadata()
    {
        // No read while anything else runs, so the count never reflects a half-finished write from
        // this tab.
        if (_dbRefreshRunning || AnythingRunning)
            return;
        // Example: refreshed at tick 100 000, it is skipped until tick 105 000. Setting
        // _dbRefreshedAt to 0 forces a read on the next frame.
        if (_dbEverRefreshed && _dbRefreshedAt + 5_000 > Environment.TickCount64)
            return;

        _dbRefreshRunning = true;

        var thread = new Thread(() =>
        {
            try
            {
                // A metadata read that catches a clear/cleanup mid-flight skips its turn;
                // the section re-reads every few seconds anyway.
                if (!_plugin.DbOperations.TryBegin(DbOperation.Preview))
                    return;

                try
                {
                    // Three separate store calls under the Preview slot; they are not one atomic
                    // snapshot.
                    _dbSize = _plugin.MessageManager.Store.DatabaseSize();
                    _dbLogSize = _plugin.MessageManager.Store.DatabaseLogSize();
                    _dbMessageCount = _plugin.MessageManager.Store.MessageCount();
                    _dbRefreshedAt = Environment.TickCount64;
                    // Set last, so the UI shows the values only once all three are filled.
                    _dbEverRefreshed = true;
                }
                finally
                {
                    // Released before the outer finally clears _dbRefreshRunning, so the slot is
                    // free by the time a new refresh can start.
                    _plugin.DbOperations.End(DbOperation.Preview);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Reading database metadata failed");
                // Stamped on failure too, so a failing read retries every five seconds rather than
                // every frame.
                _dbRefreshedAt = Environment.TickCount64;
            }
            finally
            {
                _dbRefreshRunning = false;
            }
        })
        {
            // A background thread does not keep the process alive if the plugin unloads during a
            // read.
            IsBackground = true,
            Name = "IxroTra DB Metadata",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            // Resetting the flag lets a later frame try again after Start has thrown.
            _dbRefreshRunning = false;
            _logger.LogError(ex, "Could not start the metadata thread");
        }
    }

    /// <summary>
    /// Deletes all stored messages on a background thread, then empties the open tabs on the
    /// framework thread. The flag check keeps a repeated click from starting a second thread.
    /// </summary>
    private void StartClear()
    {
        if (_clearRunning)
            return;

        _clearRunning = true;

        var thread = new Thread(() =>
        {
            try
            {
                // The slot may be held by something that started after the button was drawn; the
                // user is told which operation holds it.
                if (!_plugin.DbOperations.TryBegin(DbOperation.Clear))
                {
                    NotifyBusy();
                    return;
                }

                try
                {
                    _logger.LogWarning("Clearing messages from database");
                    // The store clear runs on this thread, which holds the Clear slot.
                    _plugin.MessageManager.Store.ClearMessages();

                    // Bounded wait — the panel thread never blocks unboundedly on the
                    // game thread.
                    if (!Plugin.Framework.Run(() => _plugin.MessageManager.ClearAllTabs()).Wait(TimeSpan.FromSeconds(5)))
                        _logger.LogWarning("Clear: framework refresh timed out after 5s.");

                    // Success is reported even when the tab refresh timed out; the timeout is only
                    // logged.
                    Notify(Language.Options_ClearDatabase_Success, NotificationType.Info);
                }
                finally
                {
                    _plugin.DbOperations.End(DbOperation.Clear);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Clearing the database failed");
                Notify(Strings.Settings_Database_ClearError, NotificationType.Error);
            }
            finally
            {
                // Invalidate even on failure — the attempted clear may have committed.
                _dbRefreshedAt = 0;
                // A pending preview counts rows the clear just deleted.
                _cleanupPreview = null;
                // Cleared last, so the busy state ends only after the caches have been
                // invalidated.
                _clearRunning = false;
            }
        })
        {
            IsBackground = true,
            Name = "IxroTra Clear",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            _clearRunning = false;
            _logger.LogError(ex, "Could not start the clear thread");
            Notify(Strings.Settings_Database_ClearError, NotificationType.Error);
        }
    }

    /// <summary>The legacy `chat.db`/`chat-litedb.db` pair — hidden once both are gone.</summary>
    private void DrawLegacyDatabaseBlock()
    {
        // Both legacy files are looked for in the plugin's config directory.
        var folder = Plugin.Interface.ConfigDirectory.FullName;
        var mainLegacy = new FileInfo(Path.Join(folder, "chat.db"));
        var logLegacy = new FileInfo(Path.Join(folder, "chat-litedb.db"));
        // The block disappears once neither file exists.
        if (!mainLegacy.Exists && !logLegacy.Exists)
            return;

        ImGui.Spacing();
        ImGui.Separator();
        ImGui.Spacing();
        ImGui.TextUnformatted(Language.Options_Database_Old_Heading);

        // Returns unless the Ctrl+Shift button was pressed this frame.
        if (!ImGuiUtil.CtrlShiftButton(Language.Options_Database_Old_Delete, Language.Options_Database_Old_Delete_Tooltip))
            return;

        try
        {
            // Deletes on the UI thread. If the first delete succeeds and the second throws, the
            // error notification is shown even though one file is already gone.
            if (mainLegacy.Exists)
                mainLegacy.Delete();
            if (logLegacy.Exists)
                logLegacy.Delete();
            WrapperUtil.AddNotification(Language.Options_Database_Old_Delete_Success, NotificationType.Success, true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Unable to delete old database");
            WrapperUtil.AddNotification(Language.Options_Database_Old_Delete_Error, NotificationType.Error, true);
        }
    }

    /// <summary>
    /// busy comes from the caller, so these buttons follow the same frame sample as the clear
    /// button.
    /// </summary>
    private void DrawAdvancedDatabaseBlock(bool busy)
    {
        ImGui.Spacing();
        ImGui.Separator();
        ImGui.Spacing();
        ImGui.TextUnformatted(Language.Options_Database_Advanced);

        using (ImRaii.TextWrapPos(0f))
        {
            ImGuiUtil.WarningText(Language.Options_Database_Advanced_Warning, true);

            using (ImRaii.Disabled(busy))
            {
                // Runs through StartMaintenance and the shared operation slot.
                if (ImGuiUtil.CtrlShiftButton("Perform maintenance",
                        "Ctrl+Shift: VACUUM, REINDEX and ANALYZE. Runs in the background."))
                {
                    StartMaintenance();
                }
            }

            using (ImRaii.Disabled(busy))
            {
                if (ImGuiUtil.CtrlShiftButton("Reload messages from database",
                        "Ctrl+Shift: MessageManager.FilterAllTabsAsync()"))
                {
                    // Runs on the UI thread without claiming an operation slot: the tabs are
                    // emptied first, then refilled by the async filter.
                    _plugin.MessageManager.ClearAllTabs();
                    _plugin.MessageManager.FilterAllTabsAsync();
                }
            }
        }
    }

    /// <summary>
    /// Follows the clear pattern under the Maintenance slot. Failure raises a notification; success
    /// is silent, apart from forcing a metadata refresh.
    /// </summary>
    private void StartMaintenance()
    {
        if (_maintenanceRunning)
            return;

        _maintenanceRunning = true;

        var thread = new Thread(() =>
        {
            try
            {
                if (!_plugin.DbOperations.TryBegin(DbOperation.Maintenance))
                {
                    NotifyBusy();
                    return;
                }

                try
                {
                    // The store's maintenance runs on this thread while the slot is held.
                    _plugin.MessageManager.Store.PerformMaintenance();
                }
                finally
                {
                    _plugin.DbOperations.End(DbOperation.Maintenance);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Manual maintenance failed");
                Notify(Strings.Settings_Database_MaintenanceError, NotificationType.Error);
            }
            finally
            {
                // The cached size is stale either way
                _dbRefreshedAt = 0;
                // Cleared after the refresh stamp is reset, so the next refresh reads the size
                // after maintenance.
                _maintenanceRunning = false;
            }
        })
        {
            IsBackground = true,
            Name = "IxroTra Maintenance",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            _maintenanceRunning = false;
            _logger.LogError(ex, "Could not start the maintenance thread");
        }
    }

    #endregion

    #region Cleanup

    /// <summary>
    /// Shows nothing actionable unless StorageRule reports cleanup as available. A preview has
    /// three states: missing, stale or current. Apply is offered only for a current preview that
    /// would delete at least one row.
    /// </summary>
    private void DrawCleanupSection()
    {
        ImGuiUtil.HelpText(Strings.Cleanup_Help_Intro);

        var availability = StorageRule.CleanupState(
            Plugin.Config.PrivacyFilterEnabled,
            Plugin.Config.PrivacyPersistChannels.Count);
        // Returns early, before any button, when the filter is off or no channel is listed.
        if (availability != StorageRule.CleanupAvailability.Available)
        {
            ImGui.Spacing();
            ImGuiUtil.HelpText(availability == StorageRule.CleanupAvailability.FilterDisabled
                ? Strings.Cleanup_Unavailable_FilterOff
                : Strings.Cleanup_Unavailable_NothingListed);
            return;
        }

        // Sample once — the cleanup can begin between the preview and apply buttons
        var operationBefore = CurrentOperation;
        var busy = AnythingRunning;

        ImGui.Spacing();

        using (ImRaii.Disabled(busy))
        {
            if (ImGui.Button(Strings.Cleanup_RefreshPreview))
                StartCleanupPreview();
        }

        // The volatile field is read once, so a background thread setting it to null mid-frame
        // cannot split the checks below.
        var preview = _cleanupPreview;
        if (preview is null)
        {
            ImGuiUtil.HelpText(Strings.Cleanup_NoPreview);
        }
        else if (!preview.IsCurrent(_plugin))
        {
            // Stale means the operation revision or a filter setting changed since the counts were
            // taken; the user must refresh before applying.
            ImGuiUtil.HelpText(Strings.Cleanup_Preview_Stale);
        }
        else
        {
            DrawCleanupNumbers(preview);

            if (preview.DeleteCount > 0)
            {
                ImGui.Spacing();
                using (ImRaii.Disabled(busy))
                {
                    if (ImGuiUtil.CtrlShiftButton(
                        Strings.Cleanup_Apply_Label,
                        string.Format(Strings.Cleanup_Apply_Tooltip, preview.DeleteCount)))
                    {
                        // Passes the preview itself, so the delete uses the type lists computed
                        // with the counts the user saw.
                        StartCleanup(preview);
                    }
                }
            }
        }

        // The tab's own cleanup hint takes priority over the generic busy hint.
        if (_cleanupRunning)
            ImGuiUtil.HelpText(Strings.Cleanup_Running);
        else if (operationBefore != DbOperation.None)
            ImGuiUtil.HelpText(string.Format(Strings.Settings_Database_Busy, OperationName(operationBefore)));
    }

    private void DrawCleanupNumbers(CleanupPreview preview)
    {
        ImGui.Spacing();
        // Example: keep 1 200 and delete 300 give a total of 1 500.
        ImGui.TextUnformatted(string.Format(Strings.Cleanup_TotalStored, preview.KeepCount + preview.DeleteCount));
        ImGui.TextUnformatted(string.Format(Strings.Cleanup_WillKeep, preview.KeepCount));
        ImGui.TextUnformatted(string.Format(Strings.Cleanup_WillDelete, preview.DeleteCount));

        // The ### suffix fixes the node ID, so its open state survives a change of language.
        using var tree = ImRaii.TreeNode($"{Strings.Cleanup_Breakdown}###hc-cleanup-breakdown");
        if (!tree.Success)
            return;

        // Rows arrive sorted by descending count from BuildCleanupPreview.
        foreach (var (type, count, kept) in preview.Rows)
        {
            var marker = kept ? Strings.Cleanup_Marker_Keep : Strings.Cleanup_Marker_Delete;
            ImGui.TextDisabled($"{marker} {type.Name()}: {count:N0}");
        }
    }

    /// <summary>
    /// Counts stored rows by channel and what the privacy filter
    /// would do with each one, on a connection of its own.
    /// </summary>
    private void StartCleanupPreview()
    {
        if (_cleanupPreviewRunning)
            return;

        // Set on the UI thread before the snapshot and thread start, so another click this frame
        // returns early.
        _cleanupPreviewRunning = true;

        // Config is copied on the UI thread. The thread works only from these values, and
        // IsCurrent later compares them with the live config.
        var listed = new HashSet<ChatType>(Plugin.Config.PrivacyPersistChannels);
        var filterEnabled = Plugin.Config.PrivacyFilterEnabled;
        var persistUnknown = Plugin.Config.PrivacyPersistUnknownChannels;

        var thread = new Thread(() =>
        {
            try
            {
                // Shares the Preview slot with the metadata refresh, so a refresh in progress
                // makes this preview report busy.
                if (!_plugin.DbOperations.TryBegin(DbOperation.Preview))
                {
                    NotifyBusy();
                    return;
                }

                try
                {
                    BuildCleanupPreview(listed, filterEnabled, persistUnknown);
                }
                finally
                {
                    _plugin.DbOperations.End(DbOperation.Preview);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to compute cleanup preview");
                Notify(Strings.Cleanup_PreviewError, NotificationType.Error);
            }
            finally
            {
                _cleanupPreviewRunning = false;
            }
        })
        {
            IsBackground = true,
            Name = "IxroTra Cleanup Preview",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            _cleanupPreviewRunning = false;
            _logger.LogError(ex, "Could not start the cleanup preview thread");
            // Start failures are reported directly through WrapperUtil.
            WrapperUtil.AddNotification(Strings.Cleanup_PreviewError, NotificationType.Error, true);
        }
    }

    /// <summary>Runs on the preview thread.</summary>
    private void BuildCleanupPreview(HashSet<ChatType> listed, bool filterEnabled, bool persistUnknown)
    {
        // Revision stamp — a later write marks this preview stale.
        var revision = _plugin.DbOperations.Revision;

        // A connection of its own, disposed when the method returns.
        using var connection = _plugin.MessageManager.Store.OpenSecondaryConnection();
        var counts = _plugin.MessageManager.Store.GetMessageCountsByChatType(connection);

        var rows = new List<(ChatType Type, long Count, bool Kept)>(counts.Count);
        long keepCount = 0;
        long deleteCount = 0;

        foreach (var (code, count) in counts)
        {
            // Codes pass through ushort. A code with no ChatType member still becomes a ChatType;
            // Enum.IsDefined then reports it as unknown.
            var type = (ChatType)(ushort)code;
            // StorageRule.Allows decides keep or delete from membership, whether the type is
            // defined and the persist-unknown switch.
            var kept = StorageRule.Allows(
                listed.Contains(type),
                Enum.IsDefined(type),
                persistUnknown);

            if (kept)
                keepCount += count;
            else
                deleteCount += count;

            rows.Add((type, count, kept));
        }

        // Descending by count: 5, 50, 12 becomes 50, 12, 5.
        rows.Sort((a, b) => b.Count.CompareTo(a.Count));

        // Resolved here from the snapshot — the apply thread must not read the config
        IReadOnlyCollection<int> deleteTypes = persistUnknown
            ? EnumValues<ChatType>.All.Where(t => !listed.Contains(t)).Select(t => (int)t).ToList()
            : [];
        // Exactly one list is filled. With persistUnknown, every defined type not listed is
        // deleted, so codes unknown to ChatType survive. Without it, only listed types are
        // retained. If that list is empty, StartCleanup does nothing.
        IReadOnlyCollection<int> retainTypes = persistUnknown
            ? []
            : listed.Select(t => (int)t).ToList();

        // Published by a volatile write; the UI sees the preview on its next frame.
        _cleanupPreview = new CleanupPreview(
            rows, keepCount, deleteCount, deleteTypes, retainTypes,
            listed, filterEnabled, persistUnknown, revision);
    }

    /// <summary>
    /// Applies the preview's type lists in the Cleanup slot, then rebuilds the visible tabs on the
    /// framework thread within a five-second bound.
    /// </summary>
    private void StartCleanup(CleanupPreview preview)
    {
        if (_cleanupRunning)
            return;

        // The same lists the preview showed — the DB driver stays off the config lock.
        var deleteTypes = preview.DeleteTypes;
        var retainTypes = preview.RetainTypes;
        // Both lists empty means there is nothing to express as a delete, so no thread is started.
        if (deleteTypes.Count == 0 && retainTypes.Count == 0)
            return;

        _cleanupRunning = true;

        var thread = new Thread(() =>
        {
            try
            {
                if (!_plugin.DbOperations.TryBegin(DbOperation.Cleanup))
                {
                    NotifyBusy();
                    return;
                }

                try
                {
                    // The delete list wins when it has entries; otherwise retain-only mode keeps
                    // the listed codes and removes the rest.
                    var deleted = deleteTypes.Count > 0
                        ? _plugin.MessageManager.Store.CleanupDeleteTypes(deleteTypes)
                        : _plugin.MessageManager.Store.CleanupRetainOnly(retainTypes);

                    // The count comes from the store's return value.
                    _logger.LogInformation($"Privacy cleanup: deleted {deleted} messages");

                    // Rows are gone on disk — drop the visible copies, then re-apply the
                    // filter.
                    if (!Plugin.Framework.Run(() =>
                    {
                        _plugin.MessageManager.ClearAllTabs();
                        _plugin.MessageManager.FilterAllTabs();
                    }).Wait(TimeSpan.FromSeconds(5)))
                        _logger.LogWarning("Privacy cleanup: framework refresh timed out after 5s.");

                    // Reports the row count from the store, even when the tab refresh above timed
                    // out.
                    Notify(string.Format(Strings.Cleanup_Success, deleted), NotificationType.Success);
                }
                finally
                {
                    _plugin.DbOperations.End(DbOperation.Cleanup);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Privacy cleanup failed");
                Notify(Strings.Cleanup_Error, NotificationType.Error);
            }
            finally
            {
                // The preview's counts no longer match the database.
                _cleanupPreview = null;
                // Cleared after the preview is dropped, so the next frame shows "no preview" with
                // buttons enabled.
                _cleanupRunning = false;
            }
        })
        {
            IsBackground = true,
            Name = "IxroTra Cleanup",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            _cleanupRunning = false;
            _logger.LogError(ex, "Could not start the cleanup thread");
            Notify(Strings.Cleanup_Error, NotificationType.Error);
        }
    }

    #endregion

    #region Export

    /// <summary>
    /// Cached once; its order decides which format each segment index stands for.
    /// </summary>
    private static readonly ExportFormat[] FormatValues = EnumValues<ExportFormat>.All;

    private void DrawExportSection()
    {
        ImGuiUtil.HelpText(Strings.Export_Help);

        // The slider returns the new value. 0 means no lower date bound: PromptExport then passes
        // null for from.
        _exportRangeDays = _w.SliderIntRow(ImGui.GetID("privacy.export.range"u8),
            Strings.Export_Range_Label, null,
            _exportRangeDays, 0, MaxExportRangeDays);

        _exportSender = _w.TextRow(ImGui.GetID("privacy.export.sender"u8),
            Strings.Export_Sender_Label, null, _exportSender);

        var formatIndex = _w.SegmentRow(ImGui.GetID("privacy.export.format"u8),
            Strings.Export_Format_Label, null,
            Array.ConvertAll(FormatValues, FormatLabel),
            Array.IndexOf(FormatValues, _exportFormat));
        // The chosen segment index is mapped back through the same array used to build the labels.
        _exportFormat = FormatValues[formatIndex];

        DrawExportChannels();

        // Sampled after the form rows, for the busy hint below.
        var operationBefore = CurrentOperation;
        var busy = AnythingRunning;

        ImGui.Spacing();

        using (ImRaii.Disabled(busy))
        {
            if (ImGui.Button(Strings.Export_Button))
                PromptExport();
        }

        // The tab's own export hint takes priority over the generic busy hint.
        if (_exportRunning)
            ImGuiUtil.HelpText(Strings.Export_Running);
        else if (operationBefore != DbOperation.None)
            ImGuiUtil.HelpText(string.Format(Strings.Settings_Database_Busy, OperationName(operationBefore)));
    }

    /// <summary>One toggle per channel group; a group is on when all of its channels are selected.</summary>
    private void DrawExportChannels()
    {
        ImGui.Spacing();
        ImGui.TextUnformatted(Strings.Export_Channels_Heading);
        ImGuiUtil.HelpText(Strings.Export_Channels_AllOff);

        for (var g = 0; g < ChannelGroups.All.Length; g++)
        {
            var (getName, types) = ChannelGroups.All[g];
            // A group counts as on only when every one of its channels is in the set.
            var all = types.All(_exportChannels.Contains);

            // When the toggle's result differs from the computed state, the whole group flips.
            // Example: a group of 3 with 1 selected shows off, and a click adds the other 2.
            if (_w.ToggleRow(ImGui.GetID($"privacy.export.group.{g}"),
                    getName(), Preview(types), all) != all)
            {
                foreach (var type in types)
                {
                    if (all)
                        _exportChannels.Remove(type);
                    else
                        _exportChannels.Add(type);
                }
            }
        }
    }

    /// <summary>First few channel names — tells groups apart when two share a label.</summary>
    private static string Preview(ChatType[] types)
    {
        // Example: five types give "A, B, C, …"; three or fewer are listed without an ellipsis.
        var joined = string.Join(", ", types.Take(3).Select(t => t.Name()));
        return types.Length <= 3 ? joined : joined + ", …";
    }

    /// <summary>Localised label for an export format.</summary>
    private static string FormatLabel(ExportFormat format) => format switch
    {
        ExportFormat.Markdown => Strings.Export_Format_Markdown,
        ExportFormat.Json => Strings.Export_Format_Json,
        ExportFormat.Csv => Strings.Export_Format_Csv,
        _ => format.ToString(),
    };

    /// <summary>
    /// Reads the slot again at notify time. If it is None, because the holder already finished, no
    /// message is shown.
    /// </summary>
    private void NotifyBusy()
    {
        // The slot is read directly instead of through CurrentOperation, so a background thread
        // can call this.
        var op = _plugin.DbOperations.Current;
        if (op == DbOperation.None)
            return;

        Notify(string.Format(Strings.Settings_Database_Busy, OperationName(op)), NotificationType.Warning);
    }

    /// <summary>
    /// Any operation not listed maps to an empty string, which leaves the busy message with a blank
    /// name.
    /// </summary>
    private static string OperationName(DbOperation op) => op switch
    {
        DbOperation.RetentionSweep => Strings.Settings_Database_Op_RetentionSweep,
        DbOperation.Export => Strings.Settings_Database_Op_Export,
        DbOperation.Cleanup => Strings.Settings_Database_Op_Cleanup,
        DbOperation.Clear => Strings.Settings_Database_Op_Clear,
        DbOperation.Preview => Strings.Settings_Database_Op_Preview,
        DbOperation.Maintenance => Strings.Settings_Database_Op_Maintenance,
        _ => string.Empty,
    };

    /// <summary>
    /// Copies the export parameters up front; the dialog's callback fires later.
    /// </summary>
    private void PromptExport()
    {
        var format = _exportFormat;
        var types = _exportChannels.Count > 0
            ? _exportChannels.Select(t => (int)t).ToList()
            // null = all channels
            : null;
        // The start date is fixed when the button is pressed, so time spent in the dialog does not
        // shift the window. Example: 30 days pressed at noon UTC means from noon UTC 30 days
        // earlier.
        DateTimeOffset? from = _exportRangeDays > 0
            ? DateTimeOffset.UtcNow.AddDays(-_exportRangeDays)
            : null;
        // A blank sender means no sender filter; other values are trimmed.
        var sender = string.IsNullOrWhiteSpace(_exportSender) ? null : _exportSender.Trim();

        // Held until the dialog's callback so the buttons stay disabled while it is open.
        _exportDialogOpen = true;
        try
        {
            // Receives copies, so form edits made while the dialog is open do not change this
            // export.
            OpenExportDialog(format, types, from, sender);
        }
        catch (Exception ex)
        {
            _exportDialogOpen = false;
            _logger.LogError(ex, "Could not open the export dialog");
        }
    }

    /// <summary>
    /// The default file name carries a local-time yyyyMMdd-HHmm stamp; the extension and filter
    /// come from the format.
    /// </summary>
    private void OpenExportDialog(ExportFormat format, List<int>? types, DateTimeOffset? from, string? sender)
    {
        Plugin.FileDialogManager.SaveFileDialog(
            Strings.Export_Dialog_Title,
            format.Filter(),
            $"ixrotra-export-{DateTimeOffset.Now:yyyyMMdd-HHmm}",
            format.Extension(),
            (ok, path) =>
            {
                // Cleared before the checks, so cancelling the dialog re-enables the buttons as
                // well.
                _exportDialogOpen = false;
                // Cancel / dismiss — the modal closes with success = false
                if (!ok || string.IsNullOrWhiteSpace(path))
                    return;

                // Only a confirmed, non-blank path starts the export.
                StartExport(path, format, types, from, sender);
            },
            null,
            true
        );
    }

    /// <summary>Runs the export on a background thread and reports the outcome.</summary>
    private void StartExport(string path, ExportFormat format, List<int>? types, DateTimeOffset? from, string? sender)
    {
        // No guard on _exportRunning here; the disabled button and the dialog flag keep a second
        // export from starting.
        _exportRunning = true;

        // Carries the sender together with the type and date filters to the exporter.
        var filter = new MessageExporter.FilterDescription(types, from, null, sender);

        var thread = new Thread(() =>
        {
            try
            {
                if (!_plugin.DbOperations.TryBegin(DbOperation.Export))
                {
                    NotifyBusy();
                    return;
                }

                try
                {
                    // Streamed on a dedicated connection rather than loaded into a list.
                    using var connection = _plugin.MessageManager.Store.OpenSecondaryConnection();
                    // The stream gets types and dates only; sender filtering reaches the export
                    // through the filter object.
                    using var messages = _plugin.MessageManager.Store.StreamForExport(connection, types, from, null);
                    var count = MessageExporter.ExportToFile(path, format, messages, filter);

                    // A count of 0 gives an info notice instead of a success notice.
                    if (count > 0)
                        Notify(string.Format(Strings.Export_Success, count, path), NotificationType.Success);
                    else
                        Notify(Strings.Export_Empty, NotificationType.Info);
                }
                finally
                {
                    // Released after the stream and connection have been disposed, at the end of
                    // the using scope.
                    _plugin.DbOperations.End(DbOperation.Export);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Export failed");
                Notify(Strings.Export_Error, NotificationType.Error);
            }
            finally
            {
                _exportRunning = false;
            }
        })
        {
            IsBackground = true,
            Name = "IxroTra Export",
        };

        try
        {
            thread.Start();
        }
        catch (Exception ex)
        {
            _exportRunning = false;
            _logger.LogError(ex, "Could not start the export thread");
            Notify(Strings.Export_Error, NotificationType.Error);
        }
    }

    #endregion

    /// <summary>
    /// Notifications raised from background threads are dropped while the plugin is disposing.
    /// </summary>
    private void Notify(string message, NotificationType type)
    {
        // No notifications while the plugin shuts down
        if (_plugin.IsDisposing)
            return;

        WrapperUtil.AddNotification(message, type, true);
    }
    /// <summary>
    /// Edits the allow-list of channels to persist. Each change locks the config maps, mutates the
    /// set and saves straight away.
    /// </summary>
    private void DrawPrivacyPersistChannelsGrid()
    {
        ImGuiUtil.HelpText(Strings.Privacy_Whitelist_Help);
        ImGuiUtil.HelpText(Strings.Privacy_FilterEnabled_StorageOnly_Help);
        ImGui.Spacing();
        // The three presets replace the whole set through ApplyPersistPreset.
        if (ImGui.Button(Strings.Privacy_Preset_PrivacyFirst)) ApplyPersistPreset(PrivacyDefaults.PrivacyFirstWhitelist);
        ImGui.SameLine(); if (ImGui.Button(Strings.Privacy_Preset_SelectAll)) ApplyPersistPreset(EnumValues<ChatType>.All);
        ImGui.SameLine(); if (ImGui.Button(Strings.Privacy_Preset_ClearAll)) ApplyPersistPreset([]);
        ImGui.Spacing();
        for (var gi = 0; gi < ChannelGroups.All.Length; gi++)
        {
            var (getName, types) = ChannelGroups.All[gi];
            var checkedCount = 0;
            foreach (var ct in types) if (Plugin.Config.PrivacyPersistChannels.Contains(ct)) checkedCount++;
            // The label shows a checked/total count, for example "Social (2/5)". The ### group
            // index keeps the node identity stable while the count changes.
            using var node = ImRaii.TreeNode($"{getName()}  ({checkedCount}/{types.Length})###hc-persist-group-{gi}");
            if (!node.Success) continue;
            foreach (var ct in types)
            {
                var on = Plugin.Config.PrivacyPersistChannels.Contains(ct);
                // The ## suffix uses the numeric code, so channels whose display names repeat
                // still get distinct checkboxes.
                if (ImGui.Checkbox($"{ct.Name()}##privacy-persist-{(int)ct}", ref on))
                {
                    lock (_plugin.ConfigMapsLock)
                    {
                        if (on) Plugin.Config.PrivacyPersistChannels.Add(ct);
                        else Plugin.Config.PrivacyPersistChannels.Remove(ct);
                    }
                    // Saved per toggle, outside the lock.
                    _plugin.SaveConfig();
                }
            }
        }
    }

    /// <summary>
    /// Replaces the allow-list contents under the lock; an empty collection leaves nothing listed.
    /// Saves after the lock is released.
    /// </summary>
    private void ApplyPersistPreset(IReadOnlyCollection<ChatType> types)
    {
        lock (_plugin.ConfigMapsLock)
        {
            Plugin.Config.PrivacyPersistChannels.Clear();
            foreach (var ct in types)
                Plugin.Config.PrivacyPersistChannels.Add(ct);
        }
        _plugin.SaveConfig();
    }

    /// <summary>
    /// What the cleanup preview showed, plus the filter settings and revision it
    /// was computed against.
    /// </summary>
    private sealed record CleanupPreview(
        IReadOnlyList<(ChatType Type, long Count, bool Kept)> Rows,
        long KeepCount,
        long DeleteCount,
        IReadOnlyCollection<int> DeleteTypes,
        IReadOnlyCollection<int> RetainTypes,
        HashSet<ChatType> Listed,
        bool FilterEnabled,
        bool PersistUnknown,
        long Revision)
    {
        /// <summary>
        /// Current only while the operation revision is unchanged and the filter switch, the
        /// unknown-channel switch and the listed set, compared without regard to order, all still
        /// match the values used for the counts.
        /// </summary>
        internal bool IsCurrent(Plugin plugin) =>
            Revision == plugin.DbOperations.Revision
            && FilterEnabled == Plugin.Config.PrivacyFilterEnabled
            && PersistUnknown == Plugin.Config.PrivacyPersistUnknownChannels
            && Listed.SetEquals(Plugin.Config.PrivacyPersistChannels);
    }
}
