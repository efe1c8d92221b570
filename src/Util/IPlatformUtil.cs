/*
 * Two OS helpers: detecting Wine and opening a URL.
 */
namespace IxroTra.Util;

/// <summary>Abstraction over OS-level helpers: platform detection and opening links.</summary>
internal interface IPlatformUtil
{
    bool IsWine { get; }
    void OpenLink(string url);
}
