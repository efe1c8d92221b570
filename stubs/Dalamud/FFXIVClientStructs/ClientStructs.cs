// Stand-in for FFXIVClientStructs (the game's memory layout the host hands to plug-ins): the few
// structs plug-ins reach. Where no game runs, their Instance() calls return null; the UI module is
// there once the stand-in host takes the lines the game would send (UIModule.StandInChatSent).
using System.Runtime.InteropServices;
using FFXIVClientStructs.FFXIV.Client.Game;
using FFXIVClientStructs.FFXIV.Client.System.String;
using FFXIVClientStructs.FFXIV.Component.Text;

namespace FFXIVClientStructs.STD
{
    /// <summary>A C++ std::deque; the stand-in keeps its elements in one block.</summary>
    public unsafe struct StdDeque<T> where T : unmanaged
    {
        public T* First;
        public ulong MySize;

        public ref T this[long index] => ref First[index];
    }
}

namespace FFXIVClientStructs.FFXIV.Component.Text
{
    /// <summary>The kinds of value a text parameter holds.</summary>
    public enum TextParameterType : sbyte
    {
        Integer = 0,
    }

    /// <summary>One parameter of the game's text macros.</summary>
    public struct TextParameter
    {
        public int IntValue;
        public TextParameterType Type;
    }

    /// <summary>Expands the game's text macros; holds the global parameters they read.</summary>
    public struct MacroDecoder
    {
        public STD.StdDeque<TextParameter> GlobalParameters;
    }

    /// <summary>The game's text module.</summary>
    public struct TextModule
    {
        public MacroDecoder MacroDecoder;
    }
}

namespace FFXIVClientStructs.FFXIV.Client.System.String
{
    /// <summary>The game's UTF-8 string.</summary>
    public unsafe struct Utf8String
    {
        public byte* StringPtr;
        public long StringLength;

        /// <summary>A new string in native memory holding the bytes (free it with <see cref="Dtor"/>).</summary>
        public static Utf8String* FromSequence(ReadOnlySpan<byte> bytes)
        {
            var str = (Utf8String*)NativeMemory.AllocZeroed((nuint)sizeof(Utf8String));
            str->StringPtr = (byte*)NativeMemory.AllocZeroed((nuint)bytes.Length + 1);
            bytes.CopyTo(new Span<byte>(str->StringPtr, bytes.Length));
            str->StringLength = bytes.Length;
            return str;
        }

        public readonly ReadOnlySpan<byte> AsSpan() => new(StringPtr, (int)StringLength);

        /// <summary>Frees the text, and the string itself when <paramref name="freeSelf"/> is set.</summary>
        public void Dtor(bool freeSelf = false)
        {
            if (StringPtr != null)
                NativeMemory.Free(StringPtr);
            StringPtr = null;
            StringLength = 0;
            if (freeSelf)
                fixed (Utf8String* self = &this)
                    NativeMemory.Free(self);
        }
    }
}

namespace FFXIVClientStructs.FFXIV.Client.Game
{
    /// <summary>An item slot of an inventory.</summary>
    public struct InventoryItem
    {
        public uint ItemId;
    }
}

namespace FFXIVClientStructs.FFXIV.Client.Game.UI
{
    /// <summary>The game's UI state.</summary>
    public struct UIState
    {
    }
}

namespace FFXIVClientStructs.FFXIV.Client.UI
{
    /// <summary>The game's UI module; it takes the lines typed into the chat box.</summary>
    public unsafe struct UIModule
    {
        private static UIModule* instance;

        /// <summary>
        /// Stand-in hook: the host that takes the lines the game would send. While it is null no game
        /// runs, and <see cref="Instance"/> returns null.
        /// </summary>
        public static Action<byte[]>? StandInChatSent { get; set; }

        public static UIModule* Instance()
        {
            if (StandInChatSent == null)
                return null;
            if (instance == null)
                instance = (UIModule*)NativeMemory.AllocZeroed(1);
            return instance;
        }

        /// <summary>Sends a line as if typed into the chat box: a message or a command.</summary>
        public void ProcessChatBoxEntry(Utf8String* message, nint a4 = 0, bool saveToHistory = false)
            => StandInChatSent?.Invoke(message->AsSpan().ToArray());
    }
}

namespace FFXIVClientStructs.FFXIV.Client.UI
{
    /// <summary>Calls of the game's UI that need no instance.</summary>
    public static class UIGlobals
    {
        /// <summary>Plays one of the chat sound effects &lt;se.1&gt; to &lt;se.16&gt;; where no game runs, it is printed as <c>sound: se.n</c>.</summary>
        public static bool PlayChatSoundEffect(uint effectId)
        {
            if (effectId is < 1 or > 16)
                return false;
            Console.WriteLine($"sound: se.{effectId}");
            return true;
        }
    }
}

namespace FFXIVClientStructs.FFXIV.Component.GUI
{
    /// <summary>One of the game's UI windows (an addon).</summary>
    public struct AtkUnitBase
    {
        public short X;
        public short Y;
        public bool IsVisible;

        public void SetPosition(short x, short y) => (X, Y) = (x, y);
    }
}

namespace FFXIVClientStructs.FFXIV.Client.UI.Misc
{
    /// <summary>The game's text module wrapper.</summary>
    public unsafe struct RaptureTextModule
    {
        public TextModule TextModule;

        public static RaptureTextModule* Instance() => null;
    }
}

namespace FFXIVClientStructs.FFXIV.Client.UI.Agent
{
    /// <summary>The map agent: map markers among them.</summary>
    public unsafe struct AgentMap
    {
        public byte FlagMarkerCount;

        public static AgentMap* Instance() => null;
    }

    /// <summary>The chat log agent: the item last linked in chat among it.</summary>
    public unsafe struct AgentChatLog
    {
        public InventoryItem LinkedItem;

        public static AgentChatLog* Instance() => null;
    }
}
