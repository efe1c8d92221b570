/*
 * Renders the About tab of the settings window with ImGui: plugin name and version, a brand line,
 * link buttons, an integrations area built around HonorificService, then credits and license. Draw
 * is the only public entry point. It runs the sections in a fixed order, gives each one after the
 * first a separator header, and is meant to be called every frame inside an open ImGui window. The
 * Honorific status line combines HonorificService state with the active theme's colours, and the
 * resolved status name is exposed through LastHonorificStatusKey for that frame. Buttons open URLs
 * through the injected IPlatformUtil, and the Honorific toggle reads and writes the shared
 * Plugin.Config.
 */
using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using IxroTra.Integrations;
using IxroTra.Resources;
using IxroTra.Themes;
using IxroTra.Util;

namespace IxroTra.Ui.Components.Settings.Tabs;

internal sealed class AboutTab
{
    /// <summary>
    /// Only displayed, as "Schema v" plus this number next to the assembly version; in this class
    /// nothing else reads it.
    /// </summary>
    private const int SchemaVersion = 28;

    private readonly FontManager _fonts;
    private readonly Plugin _plugin;
    private readonly SettingsWidgets _w;
    private readonly HonorificService _honorific;
    private readonly ThemeRegistry _themes;
    private readonly IPlatformUtil _platformUtil;

    /// <summary>
    /// Name of the HonorificStatusKind resolved during the current Draw, or null before
    /// DrawHonorificStatus has run in this render; the private setter keeps writes inside this
    /// class.
    /// </summary>
    internal string? LastHonorificStatusKey { get; private set; }

    public AboutTab(
        FontManager fonts,
        Plugin plugin,
        HonorificService honorific,
        ThemeRegistry themes,
        IPlatformUtil platformUtil)
    {
        _fonts = fonts;
        _plugin = plugin;
        // Built here from the plugin rather than injected, so this tab owns its own
        // SettingsWidgets instance.
        _w = new SettingsWidgets(plugin);
        _honorific = honorific;
        _themes = themes;
        _platformUtil = platformUtil;
    }

    public void Draw()
    {
        // Cleared first so the property reflects only the current frame; DrawHonorificStatus,
        // reached later in this sequence, sets it again.
        LastHonorificStatusKey = null; // reset per render
        DrawPluginInfo();
        DrawSectionHeader(TelrotroStrings.Settings_Section_Brand);
        DrawBrand();
        DrawSectionHeader(TelrotroStrings.Settings_Section_Links);
        DrawLinks();
        DrawSectionHeader(TelrotroStrings.Settings_Section_Integrations);
        DrawIntegrations();
        DrawSectionHeader(TelrotroStrings.Settings_Section_Credits);
        DrawCredits();
        DrawSectionHeader(TelrotroStrings.Settings_Section_License);
        DrawLicense();
    }

    /// <summary>
    /// Spacing on both sides of the separator gives equal gaps above and below the rule before the
    /// title text.
    /// </summary>
    private static void DrawSectionHeader(string title)
    {
        ImGui.Spacing();
        ImGui.Separator();
        ImGui.Spacing();
        ImGui.TextUnformatted(title);
    }

    private static void DrawPluginInfo()
    {
        // Reads the version of the assembly that contains this code; when that version is null the
        // fallback shows the literal "unknown".
        var versionString = System.Reflection.Assembly
            .GetExecutingAssembly()
            .GetName()
            .Version?.ToString() ?? "unknown";
        ImGui.TextUnformatted("IxroTra");
        ImGui.TextDisabled($"Version {versionString} · Schema v{SchemaVersion}");
    }

    private void DrawBrand()
    {
        // The glyph only renders in the FontAwesome font, so that font is pushed for the icon
        // alone and popped by the using scope before the plain text.
        using (_fonts.FontAwesome.Push())
        {
            // Push and pop stay paired inside the font scope; an unpaired push would tint every
            // later text item in the window.
            ImGui.PushStyleColor(ImGuiCol.Text, 0xFF0C41C2u);
            ImGui.TextUnformatted(FontAwesomeIcon.Hammer.ToIconString());
            ImGui.PopStyleColor();
        }
        ImGui.SameLine();
        ImGui.TextUnformatted("by Telrotro Online Media");
        ImGui.TextDisabled("Telrotro Forge — Modding Division");
    }

    private void DrawLinks()
    {
        DrawLinkButton("Discord (Telrotro Forge)", "https://discord.example/invite");
        DrawLinkButton(TelrotroStrings.Settings_About_GiteaRepo, "https://git.example/dev/IxroTra");
        DrawLinkButton(TelrotroStrings.Settings_About_CustomRepo, "https://git.example/dev/IxroTra/raw/branch/main/repo.json");
    }

    private void DrawIntegrations()
    {
        ImGui.TextWrapped(TelrotroStrings.Settings_Integrations_Intro);
        ImGui.Spacing();
        ImGui.TextUnformatted(TelrotroStrings.Settings_Integrations_Honorific_SectionHeader);
        DrawHonorificStatus();
        // Getter and setter lambdas let the checkbox read and write Plugin.Config directly each
        // frame instead of keeping its own copy.
        _w.Toggle(
            TelrotroStrings.Settings_Integrations_Honorific_Toggle,
            () => Plugin.Config.ShowHonorificTitleInHeader,
            v => Plugin.Config.ShowHonorificTitleInHeader = v);
        ImGui.TextDisabled(TelrotroStrings.Settings_Integrations_Honorific_ToggleHint);
        DrawLinkButton(TelrotroStrings.Settings_Integrations_Honorific_LinkRepo, "https://honorific.example/repo");
        DrawLinkButton(TelrotroStrings.Settings_Integrations_Honorific_LinkAuthor, "https://honorific.example");

        DrawComingSoon();
        DrawGotAnIdea();
    }

    private void DrawHonorificStatus()
    {
        // Resolve folds availability and the detected API version into one kind; the switch below
        // picks the glyph, colour and message from it.
        var kind = HonorificStatus.Resolve(_honorific.IsAvailable, _honorific.DetectedApiVersion);
        // Stored before drawing, so the key is set for the default branch too.
        LastHonorificStatusKey = kind.ToString();
        var colors = _themes.Active.Colors;
        switch (kind)
        {
            // The when clause binds the version; if the kind is Detected but no version is
            // present, this case fails and the default "not installed" branch draws instead.
            // Example: version 2.1 formats with Major 2 and Minor 1.
            case HonorificStatusKind.Detected when _honorific.DetectedApiVersion is { } v:
                DrawStatusGlyph('●', colors.StatusSuccess);
                ImGui.SameLine();
                ImGui.TextUnformatted(string.Format(
                    TelrotroStrings.Settings_Integrations_Honorific_Status_Detected,
                    v.Major, v.Minor));
                break;
            // The message receives the supported major from HonorificService plus the detected
            // major and minor, so supported 3 and detected 2.5 pass 3, 2, 5 to the format string.
            case HonorificStatusKind.Incompatible when _honorific.DetectedApiVersion is { } iv:
                DrawStatusGlyph('⚠', colors.StatusWarning);
                ImGui.SameLine();
                ImGui.TextUnformatted(string.Format(
                    TelrotroStrings.Settings_Integrations_Honorific_Status_Incompatible,
                    HonorificService.SupportedMajor, iv.Major, iv.Minor));
                break;
            // Handles every other kind, plus the null-version fall-throughs above, in the muted
            // text colour.
            default:
                DrawStatusGlyph('○', colors.TextMuted);
                ImGui.SameLine();
                ImGui.TextUnformatted(TelrotroStrings.Settings_Integrations_Honorific_Status_NotInstalled);
                break;
        }
    }

    /// <summary>
    /// Theme colours are packed as RGBA, while ImGui colours are ABGR, so the value is converted
    /// before the push; the pop right after limits the colour to this one glyph.
    /// </summary>
    private static void DrawStatusGlyph(char glyph, uint rgba)
    {
        ImGui.PushStyleColor(ImGuiCol.Text, ColourUtil.RgbaToAbgr(rgba));
        ImGui.TextUnformatted(glyph.ToString());
        ImGui.PopStyleColor();
    }

private void DrawComingSoon()
    {
        ImGui.Spacing();
        ImGui.TextUnformatted(TelrotroStrings.Settings_Integrations_ComingSoon_SectionHeader);
        ImGui.TextDisabled(TelrotroStrings.Settings_Integrations_ComingSoon_Intro);
        DrawComingSoonItem(TelrotroStrings.Settings_Integrations_ComingSoon_ContextMenu_Title, TelrotroStrings.Settings_Integrations_ComingSoon_ContextMenu_Description);
        DrawComingSoonItem(TelrotroStrings.Settings_Integrations_ComingSoon_Notifications_Title, TelrotroStrings.Settings_Integrations_ComingSoon_Notifications_Description);
        DrawComingSoonItem(TelrotroStrings.Settings_Integrations_ComingSoon_RPStatus_Title, TelrotroStrings.Settings_Integrations_ComingSoon_RPStatus_Description);
        DrawComingSoonItem(TelrotroStrings.Settings_Integrations_ComingSoon_ExtraChat_Title, TelrotroStrings.Settings_Integrations_ComingSoon_ExtraChat_Description);
        DrawComingSoonItem(TelrotroStrings.Settings_Integrations_ComingSoon_QuickDM_Title, TelrotroStrings.Settings_Integrations_ComingSoon_QuickDM_Description);
    }

    /// <summary>
    /// Only the hourglass icon uses the icon font; the title sits on the same row and the
    /// description goes below it in disabled text.
    /// </summary>
    private void DrawComingSoonItem(string title, string description)
    {
        using (_fonts.FontAwesome.Push())
            ImGui.TextDisabled(FontAwesomeIcon.Hourglass.ToIconString());
        ImGui.SameLine();
        ImGui.TextUnformatted(title);
        ImGui.TextDisabled(description);
    }

    private void DrawGotAnIdea()
    {
        ImGui.Spacing();
        ImGui.TextUnformatted(TelrotroStrings.Settings_Integrations_GotAnIdea_SectionHeader);
        ImGui.TextWrapped(TelrotroStrings.Settings_Integrations_GotAnIdea_Body);
        // Button returns true only on the frame of the click, so the link opens once per click.
        if (ImGui.Button(TelrotroStrings.Settings_Integrations_GotAnIdea_LinkLabel))
            _platformUtil.OpenLink("https://discord.example/invite");
    }

    /// <summary>
    /// The labelled button opens the URL through IPlatformUtil; the small Copy button beside it
    /// puts the raw URL on the clipboard.
    /// </summary>
    private void DrawLinkButton(string label, string url)
    {
        if (ImGui.Button(label))
            _platformUtil.OpenLink(url);
        ImGui.SameLine();
        // Text after ## is hidden but becomes part of the ImGui ID, so each Copy button gets a
        // distinct ID from its URL; without it the identical labels would share one ID and clash.
        if (ImGui.SmallButton($"Copy##{url}"))
            ImGui.SetClipboardText(url);
    }

    private static void DrawCredits()
    {
        ImGui.BulletText("ChatTwo — original maintainer Jane Roe, GPL-3.0");
        ImGui.BulletText("Dalamud — goatcorp, AGPL-3.0");
        ImGui.BulletText("ImGui — John Roe, MIT");
        ImGui.BulletText("FontAwesome — Fonticons, OFL-1.1");
        ImGui.BulletText("Inter — jroe, OFL-1.1");
        ImGui.BulletText("NotoSansCJK — Google, OFL-1.1");
    }

    private static void DrawLicense()
    {
        ImGui.TextUnformatted("GPL-3.0-or-later");
    }
}
