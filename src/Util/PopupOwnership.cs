/*
 * Tests popup ownership by object identity, not by value equality.
 */
namespace IxroTra.Util;

// True only when the owner is set and is the very same object as the given surface.
internal static class PopupOwnership
{
    internal static bool Owns(object? owner, object surface) => owner is not null && ReferenceEquals(owner, surface);
}
