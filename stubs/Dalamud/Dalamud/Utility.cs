// Stand-in for Dalamud (the plug-in host): the helpers of Dalamud.Utility that plug-ins call.
using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Lumina.Excel;
using Lumina.Text.ReadOnly;

namespace Dalamud.Utility;

/// <summary>Odd jobs.</summary>
public static class Util
{
    /// <summary>Whether the game runs under Wine (never, in the stand-in).</summary>
    public static bool IsWine() => false;

    /// <summary>Opens the link in the system's browser; the stand-in prints it as <c>link: url</c>.</summary>
    public static void OpenLink(string url) => Console.WriteLine($"link: {url}");
}

/// <summary>Which thread the code runs on.</summary>
public static class ThreadSafety
{
    [ThreadStatic]
    private static bool threadStaticIsMainThread;

    /// <summary>Whether the calling thread is the game's main (framework) thread.</summary>
    public static bool IsMainThread => threadStaticIsMainThread;

    /// <summary>Stand-in hook: the host calls it once on the thread that runs its frames.</summary>
    public static void MarkMainThread() => threadStaticIsMainThread = true;
}

/// <summary>Extensions of <see cref="string"/>.</summary>
public static class StringExtensions
{
    public static string Format(this string format, params object[] args) => string.Format(format, args);
}

/// <summary>Conversion of the game data's strings to the host's.</summary>
public static class SeStringExtensions
{
    public static SeString ToDalamudString(this ReadOnlySeString str) => new(new TextPayload(str.ExtractText()));
}

/// <summary>Row references into the game data the host loaded.</summary>
public static class LuminaUtils
{
    /// <summary>Stand-in hook: the sheets the host's data manager serves.</summary>
    public static ExcelModule? Module { get; set; }

    public static RowRef<T> CreateRef<T>(uint rowId) where T : struct, IExcelRow<T> => new(Module, rowId);
}
