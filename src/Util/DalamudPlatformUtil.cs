/*
 * Adapts Dalamud's utility calls to the platform interface, checking for Wine once at construction
 * and forwarding link opening.
 */
using Dalamud.Utility;

namespace IxroTra.Util;

/// <summary>
/// Dalamud implementation of <see cref="IPlatformUtil"/>.
/// </summary>
internal sealed class DalamudPlatformUtil : IPlatformUtil
{
    public DalamudPlatformUtil()
    {
        IsWine = Dalamud.Utility.Util.IsWine();
    }

    public bool IsWine { get; }

    public void OpenLink(string url) => Dalamud.Utility.Util.OpenLink(url);
}
