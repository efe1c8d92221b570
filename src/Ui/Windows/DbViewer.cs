/*
 * Developer window over the message database. A search text and an optional date range pick the
 * stored messages; they are shown a page at a time, in the order the store streams them.
 * Each query runs off the UI thread on the store's secondary connection and keeps only the page on
 * screen plus the number of matches; a newer query makes an older one's result void. Nothing in
 * the plug-in opens it.
 */
using System.Globalization;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using IxroTra.Code;
using IxroTra.Resources;
using Microsoft.Extensions.Logging;

namespace IxroTra.Ui.Windows;

/// <summary>Searches and pages through the stored messages.</summary>
internal sealed class DbViewer : Window
{
    private const int PageSize = 100;
    private const string DateFormat = "yyyy-MM-dd";

    private readonly Plugin _plugin;
    private readonly ILogger<DbViewer> _logger;

    private string _search = string.Empty;
    private string _from = string.Empty;
    private string _to = string.Empty;
    private int _page;

    /// <summary>Raised by every query; a query publishes its result only while it is the latest.</summary>
    private int _generation;
    private volatile bool _loading;
    private volatile QueryResult? _result;

    private sealed record QueryResult(List<(Message Message, string Sender, string Content)> Page, int Total);

    internal DbViewer(Plugin plugin, ILogger<DbViewer> logger) : base("Database Viewer###telrotro-db-viewer")
    {
        _plugin = plugin;
        _logger = logger;
    }

    public override void OnOpen() => Query();

    public override void Draw()
    {
        ImGui.SetNextItemWidth(-1);
        if (ImGui.InputTextWithHint("##db-search", Language.DbViewer_SearcHint, ref _search, 256))
            Query(0);

        ImGui.TextUnformatted(Language.DbViewer_DatePicker_FromTo);
        ImGui.SameLine();
        ImGui.SetNextItemWidth(110);
        var dateChanged = ImGui.InputTextWithHint("##db-from", DateFormat, ref _from, 16);
        ImGui.SameLine();
        ImGui.SetNextItemWidth(110);
        dateChanged |= ImGui.InputTextWithHint("##db-to", DateFormat, ref _to, 16);
        ImGui.SameLine();
        if (ImGui.Button("x##db-date-reset"))
        {
            _from = _to = string.Empty;
            dateChanged = true;
        }
        if (ImGui.IsItemHovered())
            ImGui.SetTooltip(Language.DbViewer_Date_Reset_Tooltip);

        if (!TryParseDate(_from, out _) || !TryParseDate(_to, out _))
            ImGui.TextColored(new System.Numerics.Vector4(1f, 0.4f, 0.4f, 1f), Language.DateWidget_InvalidDate);
        else if (dateChanged)
            Query(0);

        var result = _result;
        var pages = result == null ? 1 : Math.Max(1, (result.Total + PageSize - 1) / PageSize);
        using (ImRaii.Disabled(_page == 0))
        {
            if (ImGui.Button("<##db-page-prev"))
                Query(_page - 1);
        }
        if (ImGui.IsItemHovered())
            ImGui.SetTooltip(Language.Page_ArrowLeft_Tooltip);
        ImGui.SameLine();
        ImGui.TextUnformatted(string.Format(Language.DbViewer_Page, _page + 1, pages));
        ImGui.SameLine();
        using (ImRaii.Disabled(_page + 1 >= pages))
        {
            if (ImGui.Button(">##db-page-next"))
                Query(_page + 1);
        }
        if (ImGui.IsItemHovered())
            ImGui.SetTooltip(Language.Page_ArrowRight_Tooltip);
        if (_loading)
        {
            ImGui.SameLine();
            ImGui.TextDisabled(Language.DbViewer_LoadingIndicator);
        }

        ImGui.Separator();
        if (result == null)
            return;
        if (result.Total == 0)
        {
            ImGui.TextDisabled(_search.Length > 0 ? Language.DbViewer_Status_NoSearchResult : Language.DbViewer_Status_NothingFound);
            return;
        }

        DrawRow(Language.DbViewer_TableField_Date, Language.DbViewer_TableField_Type,
            Language.DbViewer_TableField_Sender, Language.DbViewer_TableField_Content);
        ImGui.Separator();
        using var rows = ImRaii.Child("##db-rows");
        foreach (var (message, sender, content) in result.Page)
            DrawRow(message.Date.LocalDateTime.ToString("G", CultureInfo.CurrentCulture), message.Code.Type.Name(), sender, content);
    }

    private static void DrawRow(string date, string type, string sender, string content)
    {
        ImGui.TextUnformatted(date);
        ImGui.SameLine(170);
        ImGui.TextUnformatted(type);
        ImGui.SameLine(330);
        ImGui.TextUnformatted(sender);
        ImGui.SameLine(500);
        ImGui.TextUnformatted(content);
    }

    /// <summary>Starts a query for <paramref name="page"/> (the current page when null) with the
    /// current search and date range.</summary>
    private void Query(int? page = null)
    {
        if (!TryParseDate(_from, out var from) || !TryParseDate(_to, out var to))
            return;

        _page = Math.Max(0, page ?? _page);
        var wanted = _page;
        var search = _search;
        // The range includes the whole "to" day.
        var until = to?.AddDays(1);
        var generation = Interlocked.Increment(ref _generation);
        _loading = true;

        Task.Run(() =>
        {
            try
            {
                var matches = new List<(Message, string, string)>();
                var total = 0;
                using var connection = _plugin.MessageManager.Store.OpenSecondaryConnection();
                using var messages = _plugin.MessageManager.Store.StreamForExport(connection, null, from, until);
                foreach (var message in messages)
                {
                    if (search.Length > 0
                        && !PlainText(message.Sender).Contains(search, StringComparison.OrdinalIgnoreCase)
                        && !PlainText(message.Content).Contains(search, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // The page's texts are joined here once, not on every frame that draws them.
                    if (total / PageSize == wanted)
                        matches.Add((message, PlainText(message.Sender), PlainText(message.Content)));
                    total++;
                }

                if (generation == Volatile.Read(ref _generation))
                    _result = new QueryResult(matches, total);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Database viewer query failed");
            }
            finally
            {
                if (generation == Volatile.Read(ref _generation))
                    _loading = false;
            }
        });
    }

    /// <summary>An empty field means no bound; anything else must be a yyyy-MM-dd date.</summary>
    private static bool TryParseDate(string text, out DateTimeOffset? date)
    {
        date = null;
        if (string.IsNullOrWhiteSpace(text))
            return true;
        if (!DateTime.TryParseExact(text.Trim(), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var parsed))
            return false;
        date = new DateTimeOffset(parsed);
        return true;
    }

    private static string PlainText(List<Chunk> chunks) =>
        string.Concat(chunks.OfType<TextChunk>().Select(chunk => chunk.Content));
}
