/*
 * Defines chat payloads that carry a Party Finder id, an achievement row id, a web link or an emote code. Each
 * one is tagged with a custom PayloadType value, which lets handlers tell them apart from the
 * built-in types.
 */
using System.IO;

using Dalamud.Game.Text.SeStringHandling;
using Dalamud.Game.Text.SeStringHandling.Payloads;

namespace IxroTra.Util;

// Party Finder listing payload.
internal class PartyFinderPayload : Payload
{
    // Custom payload type 80 (Hex 0x50).
    public override PayloadType Type => (PayloadType)0x50;

    // The Party Finder Id
    internal uint Id { get; }

    /// <summary>
    /// The id is fixed at construction.
    /// </summary>
    internal PartyFinderPayload(uint id) => Id = id;

    protected override byte[] EncodeImpl()      => throw new System.NotImplementedException();
    protected override void   DecodeImpl(BinaryReader reader, long endOfStream) => throw new System.NotImplementedException();
}


// Achievement payload.
internal class AchievementPayload : Payload
{
    // Custom payload type 81 (Hex 0x51).
    public override PayloadType Type => (PayloadType)0x51;

    // The Achievement Data row Id
    internal uint Id { get; }

    /// <summary>
    /// The id is fixed at construction.
    /// </summary>
    internal AchievementPayload(uint id) => Id = id;

    protected override byte[] EncodeImpl()      => throw new System.NotImplementedException();
    protected override void   DecodeImpl(BinaryReader reader, long endOfStream) => throw new System.NotImplementedException();
}


// Web link payload, for a URL found in a message's text.
internal class UriPayload : Payload
{
    // Custom payload type 82 (Hex 0x52).
    public override PayloadType Type => (PayloadType)0x52;

    // The link as written in the message
    internal Uri Uri { get; }

    /// <summary>
    /// The link is fixed at construction.
    /// </summary>
    internal UriPayload(Uri uri) => Uri = uri;

    protected override byte[] EncodeImpl()      => throw new System.NotImplementedException();
    protected override void   DecodeImpl(BinaryReader reader, long endOfStream) => throw new System.NotImplementedException();
}


/// <summary>
/// Emote payload, tagged with custom type 0x53.
/// </summary>
internal class EmotePayload : Payload
{
    public override PayloadType Type => (PayloadType)0x53;

    /// <summary>
    /// Empty by default; set from ResolveEmote or directly, since it is a public field.
    /// </summary>
    public string Code = string.Empty;

    /// <summary>
    /// Wraps the given code as it is, with no lookup.
    /// </summary>
    public static EmotePayload ResolveEmote(string code) => new EmotePayload { Code = code };

    protected override void DecodeImpl(BinaryReader reader, long endOfStream) => throw new System.NotImplementedException();
    protected override byte[] EncodeImpl() => throw new System.NotImplementedException();
}
