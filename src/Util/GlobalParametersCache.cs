/*
 * Copies the game's global text parameters into an integer array on the main thread so any code
 * can read them by index. Refresh allocates a new array when the count changes, and GetValue
 * returns 0 for an out-of-range index.
 */
using System;
using Dalamud.Utility;
using FFXIVClientStructs.FFXIV.Client.UI.Misc;
using FFXIVClientStructs.FFXIV.Component.Text;

namespace IxroTra.Util;

public static class GlobalParametersCache
{
    private static int[] Cache = Array.Empty<int>();

    public static int GetValue(int index)
    {
        // The field is read once, so a resize cannot swap the array between the bounds check and
        // the read.
        var cache = Cache;
        if (index < 0 || index >= cache.Length)
            return 0;
        return cache[index];
    }

    public static unsafe void Refresh()
    {
        if (!ThreadSafety.IsMainThread)
            throw new InvalidOperationException("GlobalParametersCache.Refresh must be called on the main thread.");
        RaptureTextModule* module = RaptureTextModule.Instance();
        if ((nint)module == 0)
            return;

        ref FFXIVClientStructs.STD.StdDeque<FFXIVClientStructs.FFXIV.Component.Text.TextParameter> globalParams =
            ref module->TextModule.MacroDecoder.GlobalParameters;

        if (Cache.Length != (int)globalParams.MySize)
        {
            Cache = new int[globalParams.MySize];
        }

        for (ulong i = 0; i < globalParams.MySize; i++)
        {
            TextParameter param = globalParams[(long)i];
            if (param.Type == TextParameterType.Integer)
            {
                Cache[(int)i] = param.IntValue;
            }
            else
            {
                // Non-integer parameters read as 0, the same as an out-of-range index.
                Cache[(int)i] = 0;
            }
        }
    }
}
