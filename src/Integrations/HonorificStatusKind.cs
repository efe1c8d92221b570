/*
 * Reports whether Honorific is absent, present but unusable, or usable.
 */
namespace IxroTra.Integrations;

/// <summary>Three-state classification of the Honorific plugin on this client.</summary>
internal enum HonorificStatusKind
{
    NotInstalled = 0,
    Incompatible = 1,
    Detected = 2,
}
