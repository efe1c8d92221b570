// Stand-in for Dalamud (the plug-in host): the game-side types of Dalamud.Game.* that its services
// hand out: condition flags, keys, slash commands, game settings, addon events and chat log lines,
// and one type in each namespace plug-ins import.

namespace Dalamud
{
    /// <summary>Assets that ship with the host, such as its fonts.</summary>
    public enum DalamudAsset
    {
        NotoSansJpMedium,
        NotoSansKrRegular,
    }
}

namespace Dalamud.Game.ClientState.Conditions
{
    /// <summary>The game's condition flags.</summary>
    public enum ConditionFlag
    {
        InCombat = 26,
        BetweenAreas = 45,
        BetweenAreas51 = 51,
        OccupiedInCutSceneEvent = 35,
        WatchingCutscene = 58,
        WatchingCutscene78 = 78,
    }
}

namespace Dalamud.Game.ClientState.Keys
{
    /// <summary>Windows virtual key codes.</summary>
    public enum VirtualKey : byte
    {
        NO_KEY = 0,
        BACK = 0x08,
        TAB = 0x09,
        RETURN = 0x0D,
        SHIFT = 0x10,
        CONTROL = 0x11,
        MENU = 0x12,
        ESCAPE = 0x1B,
        SPACE = 0x20,
        PRIOR = 0x21,
        NEXT = 0x22,
        END = 0x23,
        HOME = 0x24,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28,
        KEY_0 = 0x30,
        KEY_1 = 0x31,
        KEY_2 = 0x32,
        KEY_3 = 0x33,
        KEY_4 = 0x34,
        KEY_5 = 0x35,
        KEY_6 = 0x36,
        KEY_7 = 0x37,
        KEY_8 = 0x38,
        KEY_9 = 0x39,
        A = 0x41,
        B = 0x42,
        C = 0x43,
        D = 0x44,
        E = 0x45,
        F = 0x46,
        G = 0x47,
        H = 0x48,
        I = 0x49,
        J = 0x4A,
        K = 0x4B,
        L = 0x4C,
        M = 0x4D,
        N = 0x4E,
        O = 0x4F,
        P = 0x50,
        Q = 0x51,
        R = 0x52,
        S = 0x53,
        T = 0x54,
        U = 0x55,
        V = 0x56,
        W = 0x57,
        X = 0x58,
        Y = 0x59,
        Z = 0x5A,
        F1 = 0x70,
        F2 = 0x71,
        F3 = 0x72,
        F4 = 0x73,
        F5 = 0x74,
        F6 = 0x75,
        F7 = 0x76,
        F8 = 0x77,
        F9 = 0x78,
        F10 = 0x79,
        F11 = 0x7A,
        F12 = 0x7B,
        OEM_2 = 0xBF,
    }
}

namespace Dalamud.Game.ClientState.Objects.Enums
{
    /// <summary>The kinds of game object.</summary>
    public enum ObjectKind : byte
    {
    }
}

namespace Dalamud.Game.ClientState.Objects.Types
{
    /// <summary>An object in the game world.</summary>
    public interface IGameObject
    {
    }
}

namespace Dalamud.Game.Command
{
    /// <summary>A registered slash command, read-only.</summary>
    public interface IReadOnlyCommandInfo
    {
        string HelpMessage { get; }
        bool ShowInHelp { get; }
    }
}

namespace Dalamud.Game.Config
{
    /// <summary>Settings of the game's UI configuration: among them the chat channel colours.</summary>
    public enum UiConfigOption
    {
        ColorSay,
        ColorShout,
        ColorTell,
        ColorParty,
        ColorAlliance,
        ColorLS1,
        ColorLS2,
        ColorLS3,
        ColorLS4,
        ColorLS5,
        ColorLS6,
        ColorLS7,
        ColorLS8,
        ColorFCompany,
        ColorPvPGroup,
        ColorPvPGroupAnnounce,
        ColorBeginner,
        ColorEmoteUser,
        ColorEmote,
        ColorYell,
        ColorFCAnnounce,
        ColorBeginnerAnnounce,
        ColorCWLS,
        ColorCWLS2,
        ColorCWLS3,
        ColorCWLS4,
        ColorCWLS5,
        ColorCWLS6,
        ColorCWLS7,
        ColorCWLS8,
        ColorSysError,
        ColorSysMsg,
        ColorSysGathering,
        ColorNpcSay,
        ColorEcho,
    }
}

namespace Dalamud.Game.Gui
{
    /// <summary>The kinds of action the game can show a tooltip for.</summary>
    public enum HoverActionKind
    {
    }
}

namespace Dalamud.Game.Addon.Lifecycle
{
    /// <summary>The points in an addon's life a listener can hook.</summary>
    public enum AddonEvent
    {
        PostUpdate = 3,
    }
}

namespace Dalamud.Game.Addon.Lifecycle.AddonArgTypes
{
    /// <summary>What a listener is told about the addon.</summary>
    public class AddonArgs
    {
        /// <summary>The addon's address in game memory.</summary>
        public nint Addon { get; init; }
    }
}

namespace Dalamud.Game.Chat
{
    /// <summary>A line the game writes from its LogMessage sheet, with the values filled into it.</summary>
    public interface ILogMessage
    {
        uint LogMessageId { get; }

        bool TryGetStringParameter(int index, out Lumina.Text.ReadOnly.ReadOnlySeString value);
    }
}

