/*
 * The arithmetic behind HoverState: a linear 0..1 hover value that ramps toward 1 while hovered
 * and back to 0 otherwise, the easing curve drawn from it, and when a settled value may be dropped.
 */
namespace IxroTra.Util;

internal static class HoverMath
{
    /// <summary>Seconds a full rise from 0 to 1, or a full decay back, takes.</summary>
    private const float RampSeconds = 0.15f;

    /// <summary>Smoothstep of the linear value: 0 at 0, 1 at 1, flat at both ends.</summary>
    internal static float Ease(float linear)
    {
        var t = System.Math.Clamp(linear, 0f, 1f);
        return t * t * (3f - 2f * t);
    }

    /// <summary>Moves the value toward 1 when hovered and toward 0 otherwise, landing exactly on either end.</summary>
    internal static float Step(float value, bool hovered, float deltaTime) =>
        FrameLerp.Ramp(value, hovered ? 1f : 0f, 1f / RampSeconds, deltaTime);

    /// <summary>An entry may be dropped once it is no longer hovered and has fully decayed.</summary>
    internal static bool ShouldEvict(float value, bool hovered) => !hovered && value <= 0f;
}
