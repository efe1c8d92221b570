/*
 * Maps the two Honorific checks to one status. Both present gives Detected, a version without
 * availability gives Incompatible, and no version gives NotInstalled even when the IPC gate
 * reports available.
 */
namespace IxroTra.Integrations;

/// <summary>
///     Pure mapping from the two Honorific API gates to a user-facing status state.
/// </summary>
internal static class HonorificStatus
{
    /// <summary>
    ///     <c>isAvailable</c> (IPC gate) gates a working function; <c>detectedApiVersion</c>
    ///     (version handshake) distinguishes "not installed" from "installed but unsupported".
    /// </summary>
    internal static HonorificStatusKind Resolve(
        bool isAvailable,
        (uint Major, uint Minor)? detectedApiVersion)
    {
        if (isAvailable && detectedApiVersion != null)
            return HonorificStatusKind.Detected;

        // Reached with a version only when isAvailable is false, so a completed handshake without
        // a working IPC gate reads as installed but unsupported.
        if (detectedApiVersion != null)
            return HonorificStatusKind.Incompatible;

        return HonorificStatusKind.NotInstalled;
    }
}
