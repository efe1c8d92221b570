/*
 * Every user setting, saved as one object through the host's plugin interface. Fields, not
 * properties, so the settings widgets can bind them by ref. Version is the schema the fields
 * below belong to.
 */
using Dalamud;
using Dalamud.Configuration;
using Dalamud.Interface.FontIdentifier;
using IxroTra.Code;
using IxroTra.Privacy;
using IxroTra.Themes.Builtin;

namespace IxroTra;

[Serializable]
public class Configuration : IPluginConfiguration
{
    public int Version { get; set; } = 28;

    public bool FirstRunCompleted;
    public List<Tab> Tabs = [];
    public string Theme = CrystalNocturne.Slug;

    // Window
    public bool MainWindowOpen = true;
    public bool SettingsWindowOpen;
    public MainWindowLayoutMode MainWindowLayoutMode = MainWindowLayoutMode.Sidebar;
    public bool ShowTitleBar;
    public bool ShowPopOutTitleBar = true;
    public bool ShowStatusBar = true;
    public bool ShowHideButton = true;
    public float WindowOpacity = 1f;
    public float WindowOpacityInactive = 0.85f;
    public bool CanMove = true;
    public bool CanResize = true;
    public int SidebarWidth = 180;
    public int SidebarAutoSwitchThresholdPx = 400;
    public int MaxParallelPopouts = 4;
    public PreviewPosition PreviewPosition = PreviewPosition.Inside;
    public bool OnlyPreviewIf;
    public int PreviewMinimum = 1;
    public bool HideChat = true;
    public bool HideWhenUiHidden = true;
    public bool HideInLoadingScreens;
    public bool HideInNewGamePlusMenu;
    public bool HideDuringCutscenes = true;
    public bool HideInBattle;
    public bool HideWhenNotLoggedIn = true;
    public bool NativeItemTooltips = true;
    public float TooltipOffset;
    public bool ScreenshotMode;
    public bool ReduceMotion;
    public bool ShowHonorificTitleInHeader = true;

    // Chat
    public bool UseCompactDensity;
    public bool Use24HourClock = true;
    public bool HideSameTimestamps;
    public WorldSuffixMode WorldSuffixMode = WorldSuffixMode.OtherWorldOnly;
    public NameFormMode NameFormMode = NameFormMode.Full;
    public CommandHelpSide CommandHelpSide = CommandHelpSide.None;
    public bool NotifyPluginDisclosure = true;
    public bool SortAutoTranslate;
    public bool FilterIncludePreviousSessions = true;
    public Dictionary<ChatType, uint> ChatColours = [];

    // Fonts and language
    public bool UseTelrotroFont = true;
    public bool FontsEnabled;
    public bool ItalicEnabled;
    /// <summary>
    /// FontManager turns points into pixels as pt × 4 / 3, so 12.75 pt becomes a 17 px face. This
    /// body size is used when the custom global font is not in effect and the theme's typography
    /// sets none.
    /// </summary>
    public float FontSizeV2 = 12.75f;
    /// <summary>
    /// This is the size of the game symbol glyphs merged into every face, kept apart from the body
    /// size.
    /// </summary>
    public float SymbolsFontSizeV2 = 12.75f;
    /// <summary>
    /// This is used only when FontsEnabled is true and UseTelrotroFont is false. Its SizePt then
    /// sets the body size unless the theme's typography gives one.
    /// </summary>
    public SingleFontSpec GlobalFontV2 = new() { FontId = new DalamudAssetFontAndFamilyId(DalamudAsset.NotoSansKrRegular), SizePt = 12.75f };
    /// <summary>
    /// This is merged into each face built from a font spec, the global or the italic one, at that
    /// face's size rather than its own SizePt.
    /// </summary>
    public SingleFontSpec JapaneseFontV2 = new() { FontId = new DalamudAssetFontAndFamilyId(DalamudAsset.NotoSansJpMedium), SizePt = 12.75f };
    /// <summary>
    /// This is built only when ItalicEnabled is set, at its own SizePt rather than the body size.
    /// </summary>
    public SingleFontSpec ItalicFontV2 = new() { FontId = new DalamudAssetFontAndFamilyId(DalamudAsset.NotoSansKrRegular), SizePt = 12.75f };
    /// <summary>
    /// Each flag set here adds its Unicode blocks to every face; 0 adds none.
    /// </summary>
    public ExtraGlyphRanges ExtraGlyphRanges;
    /// <summary>
    /// LanguageOverrideExt.Code throws for None, so None must be checked before a culture code is
    /// asked for.
    /// </summary>
    public LanguageOverride LanguageOverride = LanguageOverride.None;

    // Keybinds and notifications
    public ConfigKeyBind? ChatTabForward;
    public ConfigKeyBind? ChatTabBackward;
    public KeybindMode KeybindMode = KeybindMode.Strict;
    public bool NotifyFailedTell = true;
    public bool PlaySounds = true;
    public float CustomSoundVolume = 1f;

    // Tells
    public bool EnableAutoTellTabs = true;
    public int AutoTellTabsLimit = 10;
    public bool AutoTellTabsCompactDisplay;
    public int AutoTellTabsHistoryPreload = 20;
    public bool AutoTellTabsShowGreetedToggle;
    public TellAutoOpenMode TellAutoOpenMode = TellAutoOpenMode.Sidebar;
    public bool TellAutoOpenSwitchAlways;

    // Storage
    public bool PrivacyFilterEnabled;
    public HashSet<ChatType> PrivacyPersistChannels = [];
    public bool PrivacyPersistUnknownChannels = true;
    public bool DatabaseBattleMessages;
    public bool RetentionEnabled;
    public int RetentionDefaultDays = 30;
    /// <summary>
    /// An entry here wins over the per-channel default. With both tables empty for a type,
    /// GetRetentionDays returns RetentionDefaultDays, which is 30 unless changed.
    /// </summary>
    public Dictionary<ChatType, int> RetentionPerChannelDays = [];
    public DateTimeOffset RetentionLastRunAt = DateTimeOffset.MinValue;

    /// <summary>Days a channel's messages are kept: the user's override, else the channel's
    /// specified default, else the global default.</summary>
    public int GetRetentionDays(ChatType type) =>
        RetentionPerChannelDays.TryGetValue(type, out var days) ? days
        : PrivacyDefaults.DefaultRetentionDays.TryGetValue(type, out var spec) ? spec
        : RetentionDefaultDays;

    /// <summary>A copy of these settings with another tab list, for a file that leaves out tabs
    /// the live list keeps.</summary>
    internal Configuration WithTabs(List<Tab> tabs)
    {
        // MemberwiseClone is shallow: the copy shares every reference-typed field, such as
        // ChatColours and PrivacyPersistChannels, with the live object. Only Tabs is replaced, so
        // changing a shared collection through the copy changes the live settings too.
        var copy = (Configuration)MemberwiseClone();
        copy.Tabs = tabs;
        return copy;
    }
}
