// Stand-in for Dalamud (the plug-in host): the payloads of Dalamud.Game.Text.SeStringHandling.Payloads.
// Each keeps its values; sheet rows resolve through the stand-in data manager's sheets.
using System.Text;
using Dalamud.Utility;
using Lumina.Excel;
using Lumina.Excel.Sheets;

namespace Dalamud.Game.Text.SeStringHandling.Payloads;

/// <summary>Plain text.</summary>
public class TextPayload(string? text) : Payload, ITextProvider
{
    public override PayloadType Type => PayloadType.RawText;

    public string? Text { get; set; } = text;

    string ITextProvider.Text => Text ?? string.Empty;

    protected override byte[] EncodeImpl() => Encoding.UTF8.GetBytes(Text ?? string.Empty);

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
        => Text = Encoding.UTF8.GetString(reader.ReadBytes((int)(endOfStream - reader.BaseStream.Position)));
}

/// <summary>A link to a player: name and home world.</summary>
public class PlayerPayload : Payload
{
    private uint serverId;

    internal PlayerPayload()
    {
    }

    public PlayerPayload(string playerName, uint worldId)
    {
        PlayerName = playerName;
        serverId = worldId;
    }

    public override PayloadType Type => PayloadType.Player;

    public string PlayerName { get; set; } = string.Empty;

    public RowRef<World> World => LuminaUtils.CreateRef<World>(serverId);

    protected override byte[] EncodeImpl() => [.. MakeInteger(serverId), .. Encoding.UTF8.GetBytes(PlayerName)];

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
    {
        serverId = GetInteger(reader);
        PlayerName = Encoding.UTF8.GetString(reader.ReadBytes((int)(endOfStream - reader.BaseStream.Position)));
    }
}

/// <summary>A link to an item.</summary>
public class ItemPayload : Payload
{
    public override PayloadType Type => PayloadType.Item;

    public uint ItemId { get; private set; }

    public bool IsHQ { get; private set; }

    /// <summary>The item's name as the link shows it, if it was given one.</summary>
    public string? DisplayName { get; set; }

    protected override byte[] EncodeImpl() => [.. MakeInteger(ItemId), (byte)(IsHQ ? 1 : 0)];

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
    {
        ItemId = GetInteger(reader);
        IsHQ = reader.ReadByte() == 1;
    }
}

/// <summary>A link to a place on a map; the stand-in keeps none of its coordinates.</summary>
public class MapLinkPayload : Payload
{
    public override PayloadType Type => PayloadType.MapLink;

    protected override byte[] EncodeImpl() => [];

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
    {
    }
}

/// <summary>Starts (or, with key 0, ends) a colour from the game's UIColor sheet.</summary>
public abstract class UIColorPayload(ushort colorKey) : Payload
{
    public ushort ColorKey { get; private set; } = colorKey;

    public bool IsEnabled => ColorKey != 0;

    /// <summary>The colour of the key; the stand-in has no UIColor sheet, so it is opaque white.</summary>
    public uint RGBA => 0xFFFFFFFF;

    protected override byte[] EncodeImpl() => MakeInteger(ColorKey);

    protected override void DecodeImpl(BinaryReader reader, long endOfStream) => ColorKey = (ushort)GetInteger(reader);
}

/// <summary>Starts (or, with key 0, ends) a text colour.</summary>
public class UIForegroundPayload(ushort colorKey) : UIColorPayload(colorKey)
{
    public override PayloadType Type => PayloadType.UIForeground;
}

/// <summary>Starts (or, with key 0, ends) a text glow.</summary>
public class UIGlowPayload(ushort colorKey) : UIColorPayload(colorKey)
{
    public override PayloadType Type => PayloadType.UIGlow;
}

/// <summary>Turns italics on or off.</summary>
public class EmphasisItalicPayload(bool enabled) : Payload
{
    public override PayloadType Type => PayloadType.EmphasisItalic;

    public bool IsEnabled { get; private set; } = enabled;

    protected override byte[] EncodeImpl() => MakeInteger(IsEnabled ? 1u : 0u);

    protected override void DecodeImpl(BinaryReader reader, long endOfStream) => IsEnabled = GetInteger(reader) == 1;
}

/// <summary>An icon of the game's bitmap font.</summary>
public class IconPayload(BitmapFontIcon icon) : Payload
{
    public override PayloadType Type => PayloadType.Icon;

    public BitmapFontIcon Icon { get; private set; } = icon;

    protected override byte[] EncodeImpl() => MakeInteger((uint)Icon);

    protected override void DecodeImpl(BinaryReader reader, long endOfStream) => Icon = (BitmapFontIcon)GetInteger(reader);
}

/// <summary>An auto-translate phrase, by its group and key.</summary>
public class AutoTranslatePayload(uint group, uint key) : Payload, ITextProvider
{
    public override PayloadType Type => PayloadType.AutoTranslateText;

    public uint Group { get; private set; } = group;

    public uint Key { get; private set; } = key;

    /// <summary>The phrase from the Completion sheet, between the auto-translate glyphs.</summary>
    public string Text
    {
        get
        {
            var phrase = LuminaUtils.Module?.GetSheet<Completion>().Where(r => r.Group == Group && r.Key == Key)
                .Select(r => r.Text.ExtractText()).FirstOrDefault() ?? $"{Group},{Key}";
            return $"{SeIconChar.AutoTranslateOpen.ToIconString()} {phrase} {SeIconChar.AutoTranslateClose.ToIconString()}";
        }
    }

    protected override byte[] EncodeImpl() => [.. MakeInteger(Group), .. MakeInteger(Key)];

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
    {
        Group = GetInteger(reader);
        Key = GetInteger(reader);
    }
}

/// <summary>Any payload the stand-in does not read: its bytes as they are.</summary>
public class RawPayload : Payload
{
    private readonly PayloadType type;

    internal RawPayload(PayloadType type) => this.type = type;

    /// <summary>The payload the game ends every link with; in the stand-in an empty one it does not read.</summary>
    public static RawPayload LinkTerminator => new(PayloadType.Unknown);

    public override PayloadType Type => type;

    public byte[] Data { get; private set; } = [];

    protected override byte[] EncodeImpl() => Data;

    protected override void DecodeImpl(BinaryReader reader, long endOfStream)
        => Data = reader.ReadBytes((int)(endOfStream - reader.BaseStream.Position));
}
