// Stand-in for Dalamud (the plug-in host): SeString, its builder and the payload base of
// Dalamud.Game.Text.SeStringHandling. A string keeps its payload list; encoding writes text as
// UTF-8 and every other payload as 0x02, type, length (four bytes), data, 0x03, which Parse reads back.
using System.Text;
using Dalamud.Game.Text.SeStringHandling.Payloads;

namespace Dalamud.Game.Text.SeStringHandling;

/// <summary>The kinds of payload a string can hold.</summary>
public enum PayloadType
{
    Player,
    Item,
    RawText,
    UIForeground,
    UIGlow,
    MapLink,
    AutoTranslateText,
    EmphasisItalic,
    Icon,

    /// <summary>A payload the stand-in does not read, such as the end of a link.</summary>
    Unknown,
}

/// <summary>Icons of the game's bitmap font.</summary>
public enum BitmapFontIcon : uint
{
    None = 0,
}

/// <summary>A payload that has text to show.</summary>
public interface ITextProvider
{
    string Text { get; }
}

/// <summary>One piece of a <see cref="SeString"/>.</summary>
public abstract class Payload
{
    public abstract PayloadType Type { get; }

    public byte[] Encode()
    {
        var data = EncodeImpl();
        return Type == PayloadType.RawText ? data : [0x02, (byte)Type, .. MakeInteger((uint)data.Length), .. data, 0x03];
    }

    /// <summary>Reads one payload that starts with the start byte.</summary>
    internal static Payload Decode(BinaryReader reader)
    {
        reader.ReadByte();
        var type = (PayloadType)reader.ReadByte();
        var end = GetInteger(reader) + reader.BaseStream.Position;
        Payload payload = type switch
        {
            PayloadType.Player => new PlayerPayload(),
            PayloadType.Item => new ItemPayload(),
            PayloadType.UIForeground => new UIForegroundPayload(0),
            PayloadType.UIGlow => new UIGlowPayload(0),
            PayloadType.MapLink => new MapLinkPayload(),
            PayloadType.AutoTranslateText => new AutoTranslatePayload(0, 0),
            PayloadType.EmphasisItalic => new EmphasisItalicPayload(false),
            PayloadType.Icon => new IconPayload(BitmapFontIcon.None),
            _ => new RawPayload(type),
        };
        payload.DecodeImpl(reader, end);
        reader.BaseStream.Position = end + 1;
        return payload;
    }

    protected abstract byte[] EncodeImpl();

    protected abstract void DecodeImpl(BinaryReader reader, long endOfStream);

    /// <summary>Writes an unsigned integer as four bytes, low byte first.</summary>
    protected static byte[] MakeInteger(uint value) => [(byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24)];

    /// <summary>Reads an unsigned integer written by <see cref="MakeInteger"/>.</summary>
    protected static uint GetInteger(BinaryReader reader) => reader.ReadUInt32();
}

/// <summary>A game string: a list of payloads.</summary>
public class SeString
{
    public SeString(params Payload[] payloads) => Payloads = [.. payloads];

    public List<Payload> Payloads { get; }

    /// <summary>The text of every payload that has text, joined.</summary>
    public string TextValue => string.Concat(Payloads.OfType<ITextProvider>().Select(p => p.Text));

    public static SeString Parse(byte[] bytes)
    {
        var str = new SeString();
        using var reader = new BinaryReader(new MemoryStream(bytes));
        var stream = reader.BaseStream;
        while (stream.Position < stream.Length)
        {
            if (bytes[stream.Position] == 0x02)
            {
                str.Payloads.Add(Payload.Decode(reader));
                continue;
            }
            var start = (int)stream.Position;
            var end = Array.IndexOf(bytes, (byte)0x02, start);
            end = end < 0 ? bytes.Length : end;
            str.Payloads.Add(new TextPayload(Encoding.UTF8.GetString(bytes, start, end - start)));
            stream.Position = end;
        }
        return str;
    }

    public byte[] Encode() => Payloads.SelectMany(p => p.Encode()).ToArray();
}

/// <summary>Builds a <see cref="SeString"/> payload by payload.</summary>
public class SeStringBuilder
{
    private readonly SeString built = new();

    public SeStringBuilder AddText(string text)
    {
        built.Payloads.Add(new TextPayload(text));
        return this;
    }

    public SeString Build() => built;
}
