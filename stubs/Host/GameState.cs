// Stand-in for Dalamud (the plug-in host): the services that report the game's state. The local
// player is logged in on a home world; conditions are kept as set; no key is down, no game setting
// can be read, and no other object, party member or target is around.
using System.Runtime.InteropServices;
using Dalamud.Game.ClientState.Conditions;
using Dalamud.Game.ClientState.Keys;
using Dalamud.Game.Config;
using Dalamud.Game.Text.SeStringHandling.Payloads;
using Dalamud.Plugin.Services;
using FFXIVClientStructs.FFXIV.Component.GUI;
using Lumina.Excel;
using Lumina.Excel.Sheets;

namespace IxroTra.Host;

/// <summary>The client: logged in.</summary>
public sealed class ClientState : IClientState
{
    /// <summary>The local player is logged in from the start.</summary>
    public bool IsLoggedIn { get; set; } = true;
}

/// <summary>The local player: a name on a home world.</summary>
public sealed class PlayerState(string characterName, RowRef<World> homeWorld) : IPlayerState
{
    public string CharacterName { get; } = characterName;

    public RowRef<World> HomeWorld { get; } = homeWorld;
}

/// <summary>The condition flags, all off until set.</summary>
public sealed class Condition : ICondition
{
    private readonly HashSet<ConditionFlag> set = [];

    public bool this[ConditionFlag flag] => set.Contains(flag);

    public void Set(ConditionFlag flag, bool value)
    {
        if (value)
            set.Add(flag);
        else
            set.Remove(flag);
    }

    public bool Any(params ConditionFlag[] flags) => flags.Any(set.Contains);
}

/// <summary>The keyboard: the keys the host holds down.</summary>
public sealed class KeyState : IKeyState
{
    public HashSet<VirtualKey> Down { get; } = [];

    public bool this[VirtualKey vkCode] => Down.Contains(vkCode);

    public IEnumerable<VirtualKey> GetValidVirtualKeys() => Enum.GetValues<VirtualKey>();
}

/// <summary>The objects around the player.</summary>
public sealed class ObjectTable : IObjectTable
{
}

/// <summary>The party: none.</summary>
public sealed class PartyList : IPartyList
{
}

/// <summary>The targets: none.</summary>
public sealed class TargetManager : ITargetManager
{
}

/// <summary>The game's UI: no map opens.</summary>
public sealed unsafe class GameGui : IGameGui
{
    /// <summary>The game's own chat log windows, shown, and its New Game+ window, hidden.</summary>
    private readonly Dictionary<string, nint> addons = new[] { "ChatLog", "ChatLogPanel_0", "ChatLogPanel_1", "ChatLogPanel_2", "ChatLogPanel_3", "QuestRedo" }
        .ToDictionary(name => name, name =>
        {
            var addon = (AtkUnitBase*)NativeMemory.AllocZeroed((nuint)sizeof(AtkUnitBase));
            addon->IsVisible = name != "QuestRedo";
            return (nint)addon;
        });

    public ulong HoveredItem { get; set; }

    public bool OpenMapWithMapLink(MapLinkPayload mapLink) => false;

    public nint GetAddonByName(string name, int index = 1) => addons.GetValueOrDefault(name);
}

/// <summary>The game's settings: none readable.</summary>
public sealed class GameConfig : IGameConfig
{
    public bool TryGet(UiConfigOption option, out uint value)
    {
        value = 0;
        return false;
    }
}
