/*
 * Moves a value toward a target each frame, either by a share of the remaining gap or by a fixed
 * rate.
 */
namespace IxroTra.Util;

/// <summary>
/// Exponential smoothing per frame.
/// </summary>
internal static class FrameLerp
{
    public static float Smooth(float current, float target, float speed, float deltaTime)
    {
        // The rate is capped at 1 so a long frame lands exactly on the target; speed 10 with delta
        // 0.05 gives 0.5, which halves the gap.
        var rate = System.Math.Min(1f, speed * deltaTime);
        return current + (target - current) * rate;
    }

    /// <summary>
    /// Moves toward target with a bounded step rate, in either direction.
    /// <paramref name="speed"/> is the change per second.
    /// </summary>
    public static float Ramp(float current, float target, float speed, float deltaTime)
    {
        if (target > current)
            return System.MathF.Min(target, current + speed * deltaTime);
        return System.MathF.Max(target, current - speed * deltaTime);
    }
}
