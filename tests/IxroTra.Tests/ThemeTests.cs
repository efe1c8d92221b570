/*
 * Checks a theme registry that keeps custom themes as JSON files in a temporary directory, plus
 * the JSON loader and writer it uses. Tests cover switching themes with a colour crossfade, saving
 * and discarding an edit buffer, and how bad or incomplete JSON is handled.
 */
using IxroTra.Themes;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace IxroTra.Tests;

public sealed class ThemeTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty directory, and
    /// Dispose deletes it recursively.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("ixrotra-themes-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Every registry made here reads the same directory, so a second one sees the files the first
    /// one saved.
    /// </summary>
    private ThemeRegistry NewRegistry() => new(_dir, NullLogger<ThemeRegistry>.Instance);

    [Fact]
    public void ASwitchFadesFromTheColoursShownAndSettlesOnTheNewTheme()
    {
        var registry = NewRegistry();
        var slugs = registry.BuiltinSlugs.ToList();
        var callbacks = 0;
        registry.SetActiveChangedCallback(() => callbacks++);

        registry.Switch(slugs[1]);
        Assert.Equal(slugs[1], registry.Active.Slug);
        Assert.True(registry.TryGetActiveCrossfade(out _));

        // A second switch mid-fade blends on from the mix, which is neither theme's colours.
        registry.Switch(slugs[2]);
        Assert.True(registry.TryGetActiveCrossfade(out var mid));
        Assert.NotEqual(registry.Get(slugs[1]).AbgrCache, mid);
        Assert.NotEqual(registry.Active.AbgrCache, mid);
        Assert.Equal(2, callbacks);

        // The 400 ms wait assumes the fade is over by then. After that, the out value is the new
        // theme's own colours.
        Thread.Sleep(400);
        Assert.False(registry.TryGetActiveCrossfade(out var settled));
        Assert.Equal(registry.Active.AbgrCache, settled);

        // An unknown slug falls back to the first built-in theme and ends the fade without raising
        // the callback, so the count stays at 2.
        registry.SwitchSilent("no-such-theme");
        Assert.Equal(slugs[0], registry.Active.Slug);
        Assert.False(registry.TryGetActiveCrossfade(out _));
        Assert.Equal(2, callbacks);
    }

    [Fact]
    public void ASavedEditBufferBecomesACustomThemeFileThatLoadsBack()
    {
        var registry = NewRegistry();
        var fired = 0;
        registry.OnEditingBufferChanged += () => fired++;
        // The record with-expression copies a built-in theme as a non-built-in one named "mine".
        var fork = registry.Get("crystal-nocturne") with { Slug = "mine", Name = "Mine", IsBuiltIn = false };

        registry.BeginEditing(fork);
        registry.UpdateEditingBuffer(fork.Colors with { Primary = 0x11223344 });
        Assert.Equal(1, fired);
        Assert.True(registry.SaveEditingBuffer(out var path));

        Assert.Null(registry.EditingThemeBuffer);
        Assert.Equal(Path.Combine(_dir, "mine.json"), path);
        // Looking up "MINE" finds the theme saved as "mine", so slug lookup ignores case.
        Assert.True(NewRegistry().TryGet("MINE", out var loaded));
        var saved = fork with { Colors = fork.Colors with { Primary = 0x11223344 } };
        // ChatColors is copied from the loaded theme for the whole-record check. Its Channels are
        // then compared on their own, since Assert.Equal checks collections item by item.
        Assert.Equal(saved with { ChatColors = loaded.ChatColors }, loaded);
        Assert.Equal(saved.ChatColors!.Channels, loaded.ChatColors!.Channels);
        // Primary 0x11223344 becomes 0x44332211 in AbgrCache, so the cache holds the bytes in
        // reverse order.
        Assert.Equal(0x44332211u, loaded.AbgrCache.Primary);

        // Saving the active custom theme again takes effect at once.
        registry.SwitchSilent("mine");
        registry.BeginEditing(registry.Active);
        registry.UpdateEditingBuffer(registry.Active.Colors with { Accent = 0xAABBCCDD });
        Assert.True(registry.SaveEditingBuffer(out _));
        Assert.Equal(0xAABBCCDDu, registry.Active.Colors.Accent);
    }

    [Fact]
    public void ABuiltInSlugIsNotSavedAndADiscardKeepsTheActiveTheme()
    {
        var registry = NewRegistry();
        var active = registry.Active;

        registry.BeginEditing(active);
        // A built-in slug is refused. The path is null, the buffer stays open and no file is
        // written.
        Assert.False(registry.SaveEditingBuffer(out var path));
        Assert.Null(path);
        Assert.NotNull(registry.EditingThemeBuffer);
        Assert.Empty(Directory.GetFiles(_dir));

        registry.DiscardEditingBuffer();
        Assert.Null(registry.EditingThemeBuffer);
        // Discarding leaves the very same theme instance active.
        Assert.Same(active, registry.Active);
    }

    [Theory]
    [InlineData("{ not json")]
    [InlineData("""{ "Slug": "x", "Name": "X", "Colors": { "Primary": "#12" }, "Layout": {} }""")]
    public void MalformedThemeJsonIsAFormatError(string json)
    {
        // Both unparseable JSON and a colour string that doesn't parse throw FormatException.
        Assert.Throws<FormatException>(() => ThemeJsonLoader.LoadFromString(json, NullLogger.Instance));
    }

    [Fact]
    public void JsonWithoutAThemesPartsLoadsAsNothingAndABadFileIsSkipped()
    {
        // JSON without a Slug gives null instead of throwing.
        Assert.Null(ThemeJsonLoader.LoadFromString("""{ "Name": "No slug" }""", NullLogger.Instance));

        File.WriteAllText(Path.Combine(_dir, "bad.json"), "{ not json");
        // A slug doubles as the file name: one that is not file-safe is skipped too.
        File.WriteAllText(Path.Combine(_dir, "unsafe.json"), ThemeJsonWriter.Serialize(NewRegistry().Active with { Slug = "a/b" }));
        // Neither file loads, and neither one throws.
        Assert.Empty(NewRegistry().AllCustom());
    }
}
