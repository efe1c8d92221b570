/*
 * Owns the font handles the chat draws with, built on the host's font atlas: the body, sender and
 * metadata faces (the bundled font, or the user's global font with the Japanese font merged in),
 * the optional italic face, the game's Axis font upright and italic, and the host's icon font.
 * Every face gets the game's symbol glyphs and any extra glyph ranges merged in. A rebuild replaces
 * the handles; the IfChanged form only rebuilds when the settings or the active theme's
 * typography differ from what the handles were built from.
 */
using Dalamud;
using Dalamud.Interface;
using Dalamud.Interface.FontIdentifier;
using Dalamud.Interface.GameFonts;
using Dalamud.Interface.ManagedFontAtlas;
using Dalamud.Plugin;
using IxroTra.Themes;
using IxroTra.Ui.StyleEngine;

namespace IxroTra;

internal sealed class FontManager
{
    /// <summary>
    /// Unicode blocks of each extra glyph range, as ImGui start/end pairs, taken from the host's
    /// default font.
    /// </summary>
    private static readonly Dictionary<ExtraGlyphRanges, ushort[]> ExtraRanges = new()
    {
        [ExtraGlyphRanges.ChineseFull] = [0x2000, 0x206F, 0x3000, 0x30FF, 0x31F0, 0x31FF, 0xFF00, 0xFFEF, 0x4E00, 0x9FAF],
        [ExtraGlyphRanges.ChineseSimplifiedCommon] = [0x2000, 0x206F, 0x3000, 0x30FF, 0x31F0, 0x31FF, 0xFF00, 0xFFEF, 0x4E00, 0x9FAF],
        [ExtraGlyphRanges.Cyrillic] = [0x0400, 0x052F, 0x2DE0, 0x2DFF, 0xA640, 0xA69F],
        [ExtraGlyphRanges.Japanese] = [0x3000, 0x30FF, 0x31F0, 0x31FF, 0xFF00, 0xFFEF, 0x4E00, 0x9FAF],
        [ExtraGlyphRanges.Korean] = [0x3131, 0x3163, 0xAC00, 0xD7A3],
        [ExtraGlyphRanges.Thai] = [0x0E00, 0x0E7F, 0x2010, 0x205E],
        [ExtraGlyphRanges.Vietnamese] = [0x0102, 0x0103, 0x0110, 0x0111, 0x0128, 0x0129, 0x0168, 0x0169, 0x01A0, 0x01A1, 0x01AF, 0x01B0, 0x1EA0, 0x1EF9],
        [ExtraGlyphRanges.LatinExtended] = [0x0100, 0x024F],
        [ExtraGlyphRanges.Greek] = [0x0370, 0x03FF],
    };

    /// <summary>The private-use block where the game font keeps its symbols.</summary>
    private static readonly ushort[] GameSymbols = [0xE020, 0xE0DB, 0];

    private readonly IUiBuilder _uiBuilder;
    private readonly List<IFontHandle> _built = [];
    private Func<ThemeTypography?> _typographySource = () => null;
    private object? _builtFrom;
    private (float Global, float Symbols, float Sender, float Meta, float Italic) _fingerprint;

    public FontManager(IDalamudPluginInterface pluginInterface)
    {
        _uiBuilder = pluginInterface.UiBuilder;
        RebuildDelegateFonts();
    }

    public IFontHandle FontAwesome => _uiBuilder.IconFontHandle;
    public IFontHandle RegularFont { get; private set; } = null!;
    public IFontHandle SenderFont { get; private set; } = null!;
    public IFontHandle MetaFont { get; private set; } = null!;
    /// <summary>Null unless italics are enabled.</summary>
    public IFontHandle? ItalicFont { get; private set; }
    public IFontHandle Axis { get; private set; } = null!;
    public IFontHandle AxisItalic { get; private set; } = null!;

    /// <summary>True once the atlas has built every handle.</summary>
    public bool FontsReady => FontAwesome.Available && _built.All(h => h.Available);

    /// <summary>The point sizes the faces were built at, for the message-height cache.</summary>
    public (float Global, float Symbols, float Sender, float Meta, float Italic) EffectiveFontFingerprint() => _fingerprint;

    public void SetTypographySource(Func<ThemeTypography?> source) => _typographySource = source;

    public void RebuildDelegateFontsIfChanged()
    {
        if (!Equals(Inputs(), _builtFrom))
            RebuildDelegateFonts();
    }

    public void RebuildDelegateFonts()
    {
        foreach (var handle in _built)
            handle.Dispose();
        _built.Clear();
        _builtFrom = Inputs();

        var config = Plugin.Config;
        var typography = _typographySource();
        var custom = config.FontsEnabled && !config.UseTelrotroFont;
        var bodyPt = typography?.BodySizePt ?? (custom ? config.GlobalFontV2.SizePt : config.FontSizeV2);
        var senderPt = TypeScale.SizePtOf(TypeRole.Sender, bodyPt);
        var metaPt = typography?.MetaSizePt ?? TypeScale.SizePtOf(TypeRole.Meta, bodyPt);
        var italicPt = config.ItalicFontV2.SizePt;

        RegularFont = Face(custom ? config.GlobalFontV2 : null, bodyPt);
        SenderFont = Face(custom ? config.GlobalFontV2 : null, senderPt);
        MetaFont = Face(custom ? config.GlobalFontV2 : null, metaPt);
        ItalicFont = config.ItalicEnabled ? Face(config.ItalicFontV2, italicPt) : null;
        Axis = Track(_uiBuilder.FontAtlas.NewGameFontHandle(new GameFontStyle(GameFontFamily.Axis, PxOf(bodyPt))));
        AxisItalic = Track(_uiBuilder.FontAtlas.NewGameFontHandle(new GameFontStyle(GameFontFamily.Axis, PxOf(bodyPt)) { Italic = true }));
        _fingerprint = (bodyPt, config.SymbolsFontSizeV2, senderPt, metaPt, italicPt);
    }

    // Everything the handles are built from, as one value that compares by its parts.
    private object Inputs()
    {
        var c = Plugin.Config;
        return (c.UseTelrotroFont, c.FontsEnabled, c.ItalicEnabled, c.FontSizeV2, c.SymbolsFontSizeV2,
            c.GlobalFontV2, c.JapaneseFontV2, c.ItalicFontV2, c.ExtraGlyphRanges, _typographySource());
    }

    /// <summary>
    /// A face of <paramref name="spec"/> (with the Japanese font merged in), or of the host's default
    /// font when it is null, at <paramref name="sizePt"/>, plus the extra glyph ranges and the
    /// game's symbols.
    /// </summary>
    private IFontHandle Face(SingleFontSpec? spec, float sizePt)
    {
        var japanese = Plugin.Config.JapaneseFontV2 with { SizePt = sizePt };
        var symbolsPt = Plugin.Config.SymbolsFontSizeV2;
        var flags = Plugin.Config.ExtraGlyphRanges;
        var extra = ExtraRanges.Where(r => flags.HasFlag(r.Key)).SelectMany(r => r.Value).ToList();

        return Track(_uiBuilder.FontAtlas.NewDelegateFontHandle(e => e.OnPreBuild(tk =>
        {
            var font = spec is null
                ? tk.AddDalamudAssetFont(DalamudAsset.NotoSansKrRegular, new SafeFontConfig { SizePx = PxOf(sizePt) })
                : (spec with { SizePt = sizePt }).AddToBuildToolkit(tk);
            if (spec is not null)
                japanese.AddToBuildToolkit(tk, font);
            if (extra.Count > 0)
                tk.AddDalamudAssetFont(DalamudAsset.NotoSansKrRegular, new SafeFontConfig { SizePx = PxOf(sizePt), GlyphRanges = [.. extra, 0], MergeFont = font });
            tk.AddGameGlyphs(new GameFontStyle(GameFontFamily.Axis, PxOf(symbolsPt)), GameSymbols, font);
        })));
    }

    private IFontHandle Track(IFontHandle handle)
    {
        _built.Add(handle);
        return handle;
    }

    private static float PxOf(float pt) => pt * 4f / 3f;
}
