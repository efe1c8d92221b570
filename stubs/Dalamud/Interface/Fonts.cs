// Stand-in for Dalamud (the plug-in host): its managed font atlas (Dalamud.Interface.ManagedFontAtlas),
// game fonts (Dalamud.Interface.GameFonts), font identifiers (Dalamud.Interface.FontIdentifier) and
// the font chooser dialog. Fonts are built at once, with no files read: a font is only its size.
using Dalamud.Bindings.ImGui;
using Dalamud.Interface.FontIdentifier;
using Dalamud.Interface.GameFonts;

namespace Dalamud.Interface.ManagedFontAtlas
{
    /// <summary>A font of the atlas that can be pushed while drawing.</summary>
    public interface IFontHandle : IDisposable
    {
        /// <summary>Whether the font is built and can be pushed.</summary>
        bool Available { get; }

        /// <summary>Makes the font current until the returned object is disposed.</summary>
        IDisposable Push();

    }

    /// <summary>A step of a font build, given the build's toolkit.</summary>
    public delegate void FontAtlasBuildStepDelegate(IFontAtlasBuildToolkit toolkit);

    /// <summary>A plug-in's font atlas: it makes font handles.</summary>
    public interface IFontAtlas
    {
        /// <summary>A font built by the plug-in's own build step.</summary>
        IFontHandle NewDelegateFontHandle(FontAtlasBuildStepDelegate buildStepDelegate);

        /// <summary>A font from the game's own font files.</summary>
        IFontHandle NewGameFontHandle(GameFontStyle style);
    }

    /// <summary>The build in progress.</summary>
    public interface IFontAtlasBuildToolkit;

    /// <summary>The build before the atlas is made: fonts are added here.</summary>
    public interface IFontAtlasBuildToolkitPreBuild : IFontAtlasBuildToolkit
    {
        ImFontPtr AddDalamudAssetFont(DalamudAsset asset, in SafeFontConfig fontConfig);

        ImFontPtr AddGameGlyphs(GameFontStyle gameFontStyle, ushort[]? glyphRanges, ImFontPtr mergeFont);
    }

    /// <summary>How a font is added: its size, glyph ranges and the font it merges into.</summary>
    public struct SafeFontConfig
    {
        public SafeFontConfig() { }

        public float SizePx { get; set; } = 16f;

        public ushort[]? GlyphRanges { get; set; }

        public ImFontPtr MergeFont { get; set; }
    }

    public static class FontAtlasBuildToolkitUtilities
    {
        /// <summary>Runs <paramref name="action"/> when the build is at its pre-build stage.</summary>
        public static IFontAtlasBuildToolkit OnPreBuild(this IFontAtlasBuildToolkit toolkit, Action<IFontAtlasBuildToolkitPreBuild> action)
        {
            if (toolkit is IFontAtlasBuildToolkitPreBuild preBuild) action(preBuild);
            return toolkit;
        }
    }

    internal sealed class FontAtlas : IFontAtlas
    {
        public IFontHandle NewDelegateFontHandle(FontAtlasBuildStepDelegate buildStepDelegate)
        {
            var toolkit = new PreBuildToolkit();
            buildStepDelegate(toolkit);
            return new FontHandle(toolkit.Font.IsNull ? 16f : toolkit.Font.FontSize);
        }

        public IFontHandle NewGameFontHandle(GameFontStyle style) => new FontHandle(style.SizePx);
    }

    internal sealed class PreBuildToolkit : IFontAtlasBuildToolkitPreBuild
    {
        public ImFontPtr Font { get; set; }

        private ImFontPtr Add(float sizePx, ImFontPtr mergeFont)
        {
            if (!mergeFont.IsNull) return mergeFont;
            var font = new ImFontPtr(new ImFont(sizePx));
            if (Font.IsNull) Font = font;
            return font;
        }

        public ImFontPtr AddDalamudAssetFont(DalamudAsset asset, in SafeFontConfig fontConfig) => Add(fontConfig.SizePx, fontConfig.MergeFont);

        public ImFontPtr AddGameGlyphs(GameFontStyle gameFontStyle, ushort[]? glyphRanges, ImFontPtr mergeFont) => Add(gameFontStyle.SizePx, mergeFont);
    }

    internal sealed class FontHandle(float sizePx) : IFontHandle
    {
        private readonly ImFontPtr _font = new(new ImFont(sizePx));

        public bool Available => true;

        public IDisposable Push()
        {
            ImGui.Fonts.Push(_font);
            return new Pop();
        }

        public void Dispose() { }

        private sealed class Pop : IDisposable
        {
            public void Dispose() => ImGui.Fonts.Pop();
        }
    }
}

namespace Dalamud.Interface.GameFonts
{
    public enum GameFontFamily
    {
        Axis,
    }

    /// <summary>A game font: family and size, optionally italic.</summary>
    public struct GameFontStyle(GameFontFamily family, float sizePx)
    {
        public GameFontFamily Family { get; set; } = family;

        public float SizePx { get; set; } = sizePx;

        public bool Italic { get; set; }
    }
}

namespace Dalamud.Interface.FontIdentifier
{
    using System.Runtime.Serialization;
    using Dalamud.Interface.ManagedFontAtlas;

    /// <summary>A font family, with its names.</summary>
    public interface IFontFamilyId
    {
        string EnglishName { get; }

        IReadOnlyDictionary<string, string>? LocaleNames { get; }
    }

    /// <summary>One font of a family.</summary>
    public interface IFontId
    {
        IFontFamilyId Family { get; }

        /// <summary>Adds this font to a build, with the given size.</summary>
        ImFontPtr AddToBuildToolkit(IFontAtlasBuildToolkitPreBuild tk, in SafeFontConfig config);
    }

    /// <summary>A font that ships with the host; it is its own family. Only the asset is saved.</summary>
    public sealed class DalamudAssetFontAndFamilyId(DalamudAsset asset) : IFontId, IFontFamilyId
    {
        public DalamudAsset Asset { get; } = asset;

        [IgnoreDataMember]
        public IFontFamilyId Family => this;

        [IgnoreDataMember]
        public string EnglishName => $"Dalamud: {Asset}";

        [IgnoreDataMember]
        public IReadOnlyDictionary<string, string>? LocaleNames => null;

        public ImFontPtr AddToBuildToolkit(IFontAtlasBuildToolkitPreBuild tk, in SafeFontConfig config)
            => tk.AddDalamudAssetFont(Asset, config);
    }

    /// <summary>A single font at a size.</summary>
    public sealed record SingleFontSpec
    {
        public IFontId FontId { get; init; } = null!;

        public float SizePx { get; init; } = 16f;

        public float SizePt
        {
            get => SizePx * 3f / 4f;
            init => SizePx = value * 4f / 3f;
        }

        /// <summary>Adds this font to a build; with <paramref name="mergeFont"/> its glyphs merge into that font.</summary>
        public ImFontPtr AddToBuildToolkit(IFontAtlasBuildToolkitPreBuild tk, ImFontPtr mergeFont = default)
            => FontId.AddToBuildToolkit(tk, new SafeFontConfig { SizePx = SizePx, MergeFont = mergeFont });
    }
}

namespace Dalamud.Interface.ImGuiFontChooserDialog
{
    /// <summary>The host's font chooser. With no screen no font is ever chosen: the result stays pending.</summary>
    public sealed class SingleFontChooserDialog
    {
        private readonly TaskCompletionSource<SingleFontSpec> _result = new();

        /// <summary>A dialog that the host draws with the plug-in's UI until a font is chosen.</summary>
        public static SingleFontChooserDialog CreateAuto(IUiBuilder uiBuilder) => new();

        public string Title { get; set; } = "Choose a font";

        public string PreviewText { get; set; } = string.Empty;

        public SingleFontSpec? SelectedFont { get; set; }

        public Predicate<IFontFamilyId>? FontFamilyExcludeFilter { get; set; }

        /// <summary>The chosen font, or cancelled when the dialog is closed.</summary>
        public Task<SingleFontSpec> ResultTask => _result.Task;
    }
}
