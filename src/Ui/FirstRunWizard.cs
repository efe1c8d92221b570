using System.Numerics;
using Dalamud.Bindings.ImGui;
using Dalamud.Interface;
using Dalamud.Interface.Utility.Raii;
using Dalamud.Interface.Windowing;
using IxroTra.Code;
using IxroTra.Privacy;
using IxroTra.Ui.Components.Settings;
using IxroTra.Ui.StyleEngine;
using IxroTra.Ui.StyleEngine.Widgets;
using IxroTra.Util;
using S = IxroTra.Resources.TelrotroStrings;

namespace IxroTra.Ui;

/// <summary>
/// First-run wizard for IxroTra: welcome, privacy profile, a few commonly
/// changed settings and a summary.
///
/// <c>OnOpen</c> calls <see cref="WizardState.Reset"/> and <c>OnClose</c> does
/// nothing. Every control reads and writes the pending copies in
/// <see cref="WizardState"/>, and only <see cref="CommitPending"/> (the Finish
/// button on the done step) applies them to the configuration. Skip only marks
/// the first run as completed.
/// </summary>
public sealed class FirstRunWizard : Window
{
    private const int TotalSteps = 4;

    /// <summary>
    /// Wizard state bundle. Reset on each <see cref="OnOpen"/> so the wizard
    /// never carries pending choices across opens.
    /// </summary>
    private sealed class WizardState
    {
        public int CurrentStep { get; set; } = 1;

        public PrivacyProfile? PendingProfile { get; set; }
        public bool? PendingFilterIncludePreviousSessions { get; set; }
        public int? PendingAutoTellTabsHistoryPreload { get; set; }
        public bool? PendingUseCompactDensity { get; set; }
        /// <summary>Theme slug to adopt on Finish; null = leave
        /// <see cref="Configuration.Theme"/> alone.</summary>
        public string? PendingTheme { get; set; }

        public void Reset()
        {
            CurrentStep = 1;
            PendingProfile = null;
            PendingFilterIncludePreviousSessions = null;
            PendingAutoTellTabsHistoryPreload = null;
            PendingUseCompactDensity = null;
            PendingTheme = null;
        }
    }

    internal enum PrivacyProfile
    {
        PrivacyFirst,
        Casual,
        Roleplay,
        FullHistory,
    }

    // -- Layout metrics (unscaled) -------------------------------------------

    private const float MedallionDiameterRaw = 128f;
    private const float MedallionInkContrast = 9f;
    private const float CardPadXRaw = 14f;
    private const float CardPadYRaw = 12f;
    private const float CardGapRaw = 9f;
    private const float CardAccentBarRaw = 2f;

    // -- Card content --------------------------------------------------------

    /// <summary>The profile cards in draw order — 2×2 grid, row-major.
    /// The stored tuple is (profile, FontAwesome icon glyph, card id).</summary>
    private static readonly (PrivacyProfile Profile, string IconGlyph, string Id)[] ProfileOrder =
    [
        (PrivacyProfile.PrivacyFirst, FontAwesomeIcon.Lock.ToIconString(), "##profile-card-first"),
        (PrivacyProfile.Casual, FontAwesomeIcon.Comments.ToIconString(), "##profile-card-casual"),
        (PrivacyProfile.Roleplay, FontAwesomeIcon.TheaterMasks.ToIconString(), "##profile-card-rp"),
        (PrivacyProfile.FullHistory, FontAwesomeIcon.BookOpen.ToIconString(), "##profile-card-full"),
    ];

    /// <summary>Exclamation triangle — the warning notices' marker.</summary>
    private static readonly string WarningGlyph = FontAwesomeIcon.ExclamationTriangle.ToIconString();

    /// <summary>FullHistory carries a GDPR warning line on its profile card.</summary>
    private static string? WarningFor(PrivacyProfile profile) => profile switch
    {
        PrivacyProfile.FullHistory => S.Wizard_Profile_FullHistory_GdprWarning,
        _ => null,
    };

    /// <summary>The only card wearing the recommended badge.</summary>
    private const PrivacyProfile RecommendedProfile = PrivacyProfile.Casual;

    /// <summary>Heading/body pair for a profile card.</summary>
    private static (string Heading, string Description) TextFor(PrivacyProfile profile) => profile switch
    {
        PrivacyProfile.PrivacyFirst => (S.Wizard_Profile_PrivacyFirst_Heading, S.Wizard_Profile_PrivacyFirst_Description),
        PrivacyProfile.Casual => (S.Wizard_Profile_Casual_Heading, S.Wizard_Profile_Casual_Description),
        PrivacyProfile.Roleplay => (S.Wizard_Profile_Roleplay_Heading, S.Wizard_Profile_Roleplay_Description),
        _ => (S.Wizard_Profile_FullHistory_Heading, S.Wizard_Profile_FullHistory_Description),
    };

    // -- Construction --------------------------------------------------------

    private readonly Plugin Plugin;
    private readonly SurfaceBackdrop _backdrop;
    private readonly WizardState _state = new();
    private readonly SettingsWidgets _widgets;

    internal FirstRunWizard(Plugin plugin, SurfaceBackdrop backdrop)
        : base(S.Wizard_Title + "###telrotro-firstrun")
    {
        Plugin = plugin;
        _backdrop = backdrop;
        _widgets = new SettingsWidgets(plugin, new SettingsPalette(new TokenResolver()));

        Flags = ImGuiWindowFlags.NoCollapse | ImGuiWindowFlags.NoDocking;

        BgAlpha = 1.0f;

        SizeCondition = ImGuiCond.Appearing;
        Size = new Vector2(720, 480);
        SizeConstraints = new WindowSizeConstraints
        {
            MinimumSize = new Vector2(600, 400),
            MaximumSize = new Vector2(float.MaxValue, float.MaxValue),
        };
    }

    public override void OnOpen() => _state.Reset();

    public override void OnClose()
    {
    }

    public override void Draw()
    {
        _backdrop.Draw(46f * Metrics.Scale / ImGui.GetWindowSize().Y, 0, 1, 1, 1.0f);
        DrawPagination();
        ImGui.Spacing();

        switch (_state.CurrentStep)
        {
            case 1: DrawStepWelcome(); break;
            case 2: DrawStepPrivacy(); break;
            case 3: DrawStepPowerSettings(); break;
            case 4: DrawStepDone(); break;
            default:
                // Defensive — shouldn't happen; treat OOB as back to step 1.
                _state.CurrentStep = 1;
                DrawStepWelcome();
                break;
        }
    }

    // -- Chrome helpers -------------------------------------------------------

    /// <summary>
    /// Pagination dots at the right of the backdrop band: filled accent for
    /// the current step, a faded outline for the rest.
    /// </summary>
    private void DrawPagination()
    {
        var dl = ImGui.GetWindowDrawList();
        var avail = ImGui.GetContentRegionAvail();
        var origin = ImGui.GetCursorScreenPos();
        var scale = Metrics.Scale;
        float dotR = 4f * scale;
        float dotStep = dotR * 4.5f;
        float dotsTotalW = (TotalSteps - 1) * dotStep;
        float rightInset = dotR;
        float x = origin.X + avail.X - dotsTotalW - rightInset;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var filledAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.Accent),
            ColourUtil.RgbaToAbgr(theme.WindowBg),
            3.0f);
        var outlineAbgr = ColourUtil.ApplyAlpha(filledAbgr, 0.35f);
        for (int i = 0; i < TotalSteps; i++)
        {
            var center = new Vector2(x + (i * dotStep), origin.Y + dotR);
            if (i + 1 == _state.CurrentStep)
                dl.AddCircleFilled(center, dotR, filledAbgr);
            else
                dl.AddCircle(center, dotR - 1f, outlineAbgr, 0, MathF.Max(1f, scale));
        }
        ImGui.Dummy(new Vector2(0, dotR * 2.0f));
    }

    /// <summary>Accent ink at AA contrast against the window background, as a
    /// Vector4 for text colour pushes.</summary>
    private Vector4 AccentVec4()
    {
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var accentOnWindow = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.Accent),
            ColourUtil.RgbaToAbgr(theme.WindowBg),
            4.5f);
        return ColourUtil.RgbaToVector4(ColourUtil.RgbaToAbgr(accentOnWindow));
    }

    /// <summary>
    /// Section heading: a small tracked caps label with a fade rule trailing
    /// off to the right.
    /// </summary>
    private void DrawHeading(string text)
    {
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var p = ImGui.GetCursorScreenPos();
        var labelAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextMuted),
            ColourUtil.RgbaToAbgr(theme.WindowBg),
            4.5f);
        var labelW = dl.DrawTrackedText(p, text.ToUpperInvariant(), labelAbgr, 1.8f * scale);

        float ruleX = p.X + labelW + (10f * scale);
        float ruleY = p.Y + ImGui.GetTextLineHeight() * 0.5f;
        float ruleW = ImGui.GetContentRegionAvail().X;
        if (p.X + ruleW > ruleX)
            dl.DrawFadeRule(new Vector2(ruleX, ruleY), p.X + ruleW - ruleX, ColourUtil.RgbaToAbgr(theme.Border), MathF.Max(1, scale));

        ImGui.Dummy(new Vector2(0, ImGui.GetTextLineHeight() + (6f * scale)));
    }

    /// <summary>The primary nav pill's width; the footer reserves the same.</summary>
    private static float PrimaryPillWidth(string label) => ImGui.CalcTextSize(label).X + (36f * Metrics.Scale);

    /// <summary>
    /// The primary nav pill: a slip-cut accent polygon with a faint vertical
    /// gradient on top and the label centred in contrasting ink. Hover
    /// lightens the accent a touch.
    /// </summary>
    private bool DrawPrimaryPill(string label)
    {
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var pillSize = new Vector2(PrimaryPillWidth(label), ImGui.GetFrameHeight());

        var pos = ImGui.GetCursorScreenPos();
        bool clicked = ImGui.InvisibleButton($"##wiz-primary-{label}", pillSize);
        bool hovered = ImGui.IsItemHovered();
        float hover = HoverState.Query(ImGui.GetID($"##wiz-primary-{label}"), hovered);

        var accentAbgr = ColourUtil.RgbaToAbgr(theme.Accent);
        var fillAbgr = hover > 0f
            ? ColourUtil.LerpTowardWhite(accentAbgr, hover * 0.12f)
            : accentAbgr;
        dl.DrawSlipPolygon(pos, pos + pillSize, ColourUtil.RgbaToAbgr(fillAbgr), 6f * scale);
        dl.DrawVerticalGradient(pos, pos + pillSize, 0x28FFFFFFu, 0f, 0.1f);

        var inkAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.WindowBg),
            ColourUtil.RgbaToAbgr(theme.Accent),
            4.5f);
        var labelSize = ImGui.CalcTextSize(label);
        dl.AddText(pos + (pillSize - labelSize) * 0.5f, inkAbgr, label);
        return clicked;
    }

    /// <summary>
    /// Muted text-link used for back/skip: no fill at rest, faint backing that
    /// fades in on hover, muted ink that brightens toward accent. This keeps
    /// the navigation row quiet without resorting to generic <c>ImGui</c>
    /// buttons.
    /// </summary>
    private bool DrawGhostLink(string id, string label)
    {
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var size = new Vector2(ImGui.CalcTextSize(label).X + 16f * scale, ImGui.GetFrameHeight());
        var pos = ImGui.GetCursorScreenPos();

        bool clicked = ImGui.InvisibleButton(id, size);
        bool hovered = ImGui.IsItemHovered();
        float hover = HoverState.Query(ImGui.GetID(id), hovered);

        if (hover > 0f)
        {
            dl.AddRectFilled(pos, pos + size,
                ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(theme.SurfaceHover), hover),
                3f * scale);
        }

        var muted = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextMuted),
            ColourUtil.RgbaToAbgr(theme.WindowBg),
            4.5f);
        var hoverInk = ColourUtil.Lerp(
            muted,
            ColourUtil.RgbaToAbgr(theme.Accent),
            hover > 0f ? hover * 0.6f : 0f);

        var textSize = ImGui.CalcTextSize(label);
        var textPos = pos + (size - textSize) * 0.5f;
        dl.AddText(textPos, hover > 0f ? hoverInk : muted, label);

        return clicked;
    }

    /// <summary>
    /// Pin the footer row right above the window's bottom edge with one
    /// separator above it.
    /// </summary>
    private void DrawFooter(bool showBack, bool showSkip, string primaryLabel, Action onPrimary)
    {
        float spacingY = ImGui.GetStyle().ItemSpacing.Y;
        float primaryW = PrimaryPillWidth(primaryLabel);
        var avail = ImGui.GetContentRegionAvail();
        float footerH = ImGui.GetFrameHeightWithSpacing();
        float filler = avail.Y - footerH - spacingY;
        if (filler > 0f) ImGui.Dummy(new Vector2(0, filler));

        ImGui.Separator();
        ImGui.Spacing();

        if (showBack)
        {
            if (DrawGhostLink("##wiz-back", S.Wizard_Nav_Back))
                _state.CurrentStep = Math.Max(1, _state.CurrentStep - 1);
            ImGui.SameLine();
        }

        if (showSkip)
        {
            if (DrawGhostLink("##wiz-skip", S.Wizard_Step1_Skip_Label))
            {
                Plugin.Config.FirstRunCompleted = true;
                Plugin.SaveConfig();
                IsOpen = false;
            }
            if (ImGui.IsItemHovered()) ImGuiUtil.Tooltip(S.Wizard_Step1_Skip_Tooltip);
        }

        // Right-align the primary nav pill.
        float desiredX = ImGui.GetCursorPosX() + ImGui.GetContentRegionAvail().X - primaryW;
        if (desiredX > ImGui.GetCursorPosX()) ImGui.SameLine(desiredX);

        if (DrawPrimaryPill(primaryLabel))
            onPrimary();
    }

    // -- Step 1: Welcome -----------------------------------------------------

    private void DrawStepWelcome()
    {
        ImGui.TextUnformatted(S.Wizard_Step1_Title);
        ImGui.Spacing();

        // Reserve one control row at the bottom before sizing the welcome
        // body child, so the footer sits at the bottom of the window.
        float footerReserve = ImGui.GetFrameHeightWithSpacing() + ImGui.GetStyle().ItemSpacing.Y * 2f;
        var childSize = new Vector2(-1, MathF.Max(1f, ImGui.GetContentRegionAvail().Y - footerReserve));
        using (ImRaii.PushColor(ImGuiCol.ChildBg, 0x00000000u, true))
        {
        using (var child = ImRaii.Child("##wizard-welcome", childSize))
        {
            if (child.Success) DrawWelcomeBody();
        }
        }

        DrawFooter(
            showBack: false,
            showSkip: true,
            primaryLabel: S.Wizard_Nav_Next,
            onPrimary: () => { _state.CurrentStep = 2; });
    }

    private void DrawWelcomeBody()
    {
        // Medallion on the left, the lead text beside it, both centred on the
        // taller of the two.
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var windowBgAbgr = ColourUtil.RgbaToAbgr(theme.WindowBg);
        float diameter = MedallionDiameterRaw * scale;
        float gap = 18f * scale;
        float availW = ImGui.GetContentRegionAvail().X;
        float textW = MathF.Max(1f, availW - diameter - gap);
        string lead = S.Wizard_Step1_Subtitle;
        float leadH = ImGui.CalcTextSize(lead, textW).Y;

        var rowPos = ImGui.GetCursorScreenPos();
        float rowH = MathF.Max(diameter, leadH);
        DrawFoxMedallion(rowPos + new Vector2(0, MetricsMath.CenterY(rowH, diameter)), diameter);
        dl.AddText(
            ImGui.GetFont(),
            ImGui.GetFontSize(),
            new Vector2(rowPos.X + diameter + gap, rowPos.Y + MetricsMath.CenterY(rowH, leadH)),
            ColourUtil.EnsureContrast(
                ColourUtil.RgbaToAbgr(theme.TextPrimary),
                windowBgAbgr,
                4.5f),
            lead,
            textW);
        ImGui.Dummy(new Vector2(availW, rowH));

        ImGui.Spacing();
        DrawPluginNotice(availW);
        ImGui.Spacing();

        // The heritage paragraph and the footer hint share the muted voice.
        var mutedAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextMuted),
            windowBgAbgr,
            4.5f);
        DrawFaintParagraph(S.Wizard_Step1_Heritage, availW, mutedAbgr);
        ImGui.Spacing();
        DrawFaintParagraph(S.Wizard_Step1_Footer_Hint, availW, mutedAbgr);
    }

    /// <summary>
    /// Muted wrapped paragraph. Measured then drawn so the parent layout
    /// still reserves the right vertical space.
    /// </summary>
    private static void DrawFaintParagraph(string text, float width, uint colourAbgr)
    {
        var p = ImGui.GetCursorScreenPos();
        float h = ImGui.CalcTextSize(text, width).Y;
        ImGui.GetWindowDrawList().AddText(ImGui.GetFont(), ImGui.GetFontSize(), p, colourAbgr, text, width);
        ImGui.Dummy(new Vector2(width, h));
    }

    /// <summary>
    /// Plugin notice: a Surface ground with a StatusWarning edge strip, and
    /// the warning glyph hanging to the left of the wrapped text, both in the
    /// warning colour at AA contrast.
    /// </summary>
    private void DrawPluginNotice(float width)
    {
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var notice = S.Wizard_Step1_PluginNotice;
        float padX = CardPadYRaw * scale;
        float padY = 10f * scale;
        float stripW = 2f * scale;
        float contentW = MathF.Max(1f, width - stripW - (padX * 2f));
        var pos = ImGui.GetCursorScreenPos();
        float height = MeasureHangingNotice(notice, contentW) + padY * 2f;

        var groundAbgr = ColourUtil.RgbaToAbgr(theme.Surface);
        var accentAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.StatusWarning),
            groundAbgr,
            4.5f);
        dl.AddRectFilled(pos, pos + new Vector2(width, height), groundAbgr);
        dl.AddRectFilled(pos, pos + new Vector2(stripW, height), accentAbgr);
        DrawHangingNotice(
            new Vector2(pos.X + stripW + padX, pos.Y + padY),
            notice,
            contentW,
            accentAbgr);
        ImGui.Dummy(new Vector2(width, height));
    }

    private void DrawFoxMedallion(Vector2 origin, float diameter)
    {
        var wm = Branding.FoxBannerTexture.Shared.GetWrapOrDefault();
        if (wm is null) return;

        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        float radius = diameter * 0.5f;
        var center = origin + new Vector2(radius, radius);
        var accentAbgr = ColourUtil.RgbaToAbgr(theme.Accent);
        var glowAbgr = ColourUtil.EnsureContrast(accentAbgr, 0xFF000000, MedallionInkContrast);

        dl.AddCircleFilled(center, radius, glowAbgr, 64);
        dl.AddCircle(center, radius, accentAbgr, 64, MathF.Max(1, 1.5f * scale));

        // The image is centred in the disc at 82% of its diameter, keeping
        // its aspect ratio.
        var imageSize = new Vector2(diameter * 0.82f, diameter * 0.82f * wm.Size.Y / wm.Size.X);
        var topLeft = center - imageSize * 0.5f;
        dl.AddImage(wm.Handle, topLeft, topLeft + imageSize);
    }

    // -- Step 2: Privacy profile --------------------------------------------

    private void DrawStepPrivacy()
    {
        ImGui.TextUnformatted(S.Wizard_Step2_Title);
        ImGui.Spacing();

        float footerReserve = ImGui.GetFrameHeightWithSpacing() + ImGui.GetStyle().ItemSpacing.Y * 2f;
        var childSize = new Vector2(-1, MathF.Max(1f, ImGui.GetContentRegionAvail().Y - footerReserve));
        using (ImRaii.PushColor(ImGuiCol.ChildBg, 0x00000000u, true))
        {
        using (var child = ImRaii.Child("##wizard-profiles", childSize))
        {
            if (child.Success) DrawProfileGrid();
        }
        }

        DrawFooter(
            showBack: true,
            showSkip: true,
            primaryLabel: S.Wizard_Nav_Next,
            onPrimary: () => { _state.CurrentStep = 3; });
    }

    /// <summary>
    /// The 2×2 privacy profile grid (Privacy First · Casual on the top row,
    /// Roleplay · Full history below), selection state on
    /// <see cref="WizardState.PendingProfile"/> only (no config writes here).
    /// </summary>
    private void DrawProfileGrid()
    {
        float gap = ImGui.GetStyle().ItemSpacing.X;
        float cardW = MathF.Max(1f, (ImGui.GetContentRegionAvail().X - gap) / 2f);

        for (int i = 0; i < ProfileOrder.Length; i += 2)
        {
            bool hasRight = i + 1 < ProfileOrder.Length;
            float rowH = MathF.Max(
                MeasureProfileCard(ProfileOrder[i].Profile, cardW),
                hasRight ? MeasureProfileCard(ProfileOrder[i + 1].Profile, cardW) : 0f);
            DrawProfileCard(ProfileOrder[i], cardW, rowH);
            if (hasRight)
            {
                ImGui.SameLine();
                DrawProfileCard(ProfileOrder[i + 1], cardW, rowH);
            }
        }
    }

    /// <summary>
    /// Interior width of a profile card: the width minus the accent bar and
    /// the padding on both sides, so every text line breaks at the same
    /// measured width on both the measure and the draw pass.
    /// </summary>
    private static float CardInnerWidth(float width)
        => MathF.Max(
            1f,
            width
            - (CardAccentBarRaw + (CardPadXRaw * 2f)) * Metrics.Scale);

    /// <summary>
    /// Pixel height of a profile card at the given width, padding and rules
    /// included — the header row, the fade rule gaps, then the wrapped body
    /// and the optional warning. Callers taking the max across a row draw
    /// every card at that one height so the row's bottom edges align.
    /// </summary>
    private float MeasureProfileCard(PrivacyProfile profile, float width)
    {
        var scale = Metrics.Scale;
        var (_, body) = TextFor(profile);
        float inner = CardInnerWidth(width);

        float height = (CardPadYRaw * 2f * scale)
                        + TitleRowHeight()
                        + (CardGapRaw * 2f * scale);
        height += ImGui.CalcTextSize(body, inner).Y;

        if (WarningFor(profile) is { } warning)
            height += (CardGapRaw * scale) + MeasureHangingNotice(warning, inner);

        return height;
    }

    /// <summary>The profile-header row: the taller of a text line and the recommended badge pill.</summary>
    private float TitleRowHeight()
        => MathF.Max(ImGui.GetTextLineHeight(), BadgeSize().Y);

    private int _badgeSizeFrame;
    private Vector2 _badgeSize;

    /// <summary>The recommended badge's measured size, cached per ImGui frame.</summary>
    private Vector2 BadgeSize()
    {
        if (_badgeSizeFrame == ImGui.GetFrameCount())
            return _badgeSize;
        _badgeSizeFrame = ImGui.GetFrameCount();
        _badgeSize = Pill.CalcSize(S.Wizard_Profile_Recommended_Badge);
        return _badgeSize;
    }

    /// <summary>Width a warning notice may claim once the glyph column is set aside.</summary>
    private float WarningTextWidth(float innerWidth) => MathF.Max(1f, innerWidth - WarningIndent());

    private int _warningIndentFrame;
    private float _warningIndent;

    private float MeasureHangingNotice(string text, float width)
        => ImGui.CalcTextSize(text, WarningTextWidth(width)).Y;

    /// <summary>
    /// The glyph column width of a hanging notice: the warning glyph plus a
    /// fixed gap, measured once per frame.
    /// </summary>
    private float WarningIndent()
    {
        if (_warningIndentFrame == ImGui.GetFrameCount())
            return _warningIndent;
        _warningIndentFrame = ImGui.GetFrameCount();
        using (Plugin.FontManager.FontAwesome.Push())
        {
            _warningIndent = ImGui.CalcTextSize(WarningGlyph).X + (CardGapRaw * Metrics.Scale);
        }
        return _warningIndent;
    }

    /// <summary>
    /// The warning glyph at the origin, the wrapped text pushed clear of its
    /// column so a second line never runs under the mark.
    /// </summary>
    private void DrawHangingNotice(Vector2 origin, string text, float width, uint colourAbgr)
    {
        var dl = ImGui.GetWindowDrawList();
        using (Plugin.FontManager.FontAwesome.Push())
            dl.AddText(origin, colourAbgr, WarningGlyph);
        dl.AddText(
            ImGui.GetFont(),
            ImGui.GetFontSize(),
            origin + new Vector2(WarningIndent(), 0f),
            colourAbgr,
            text,
            WarningTextWidth(width));
    }

    /// <summary>
    /// One profile card: a clickable Surface panel with the icon at the
    /// top-left. Hover fades in a SurfaceHover wash; selection adds a faint
    /// accent tint, an accent border and a 2px accent bar on the left edge.
    /// </summary>
    private void DrawProfileCard((PrivacyProfile Profile, string IconGlyph, string Id) card, float width, float height)
    {
        var (profile, iconGlyph, id) = card;
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var (heading, description) = TextFor(profile);

        var pos = ImGui.GetCursorScreenPos();
        var size = new Vector2(width, height);
        var end = pos + size;

        bool isSelected = _state.PendingProfile == profile;

        bool clicked = ImGui.InvisibleButton(id, size);
        if (clicked)
            _state.PendingProfile = profile;
        float hover = HoverState.Query(ImGui.GetID(id), ImGui.IsItemHovered());

        var surfaceAbgr = ColourUtil.RgbaToAbgr(theme.Surface);
        var accentAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.Accent),
            surfaceAbgr,
            3.0f);

        dl.AddRectFilled(pos, end, surfaceAbgr);
        if (isSelected)
            dl.AddRectFilled(pos, end, ColourUtil.ApplyAlpha(accentAbgr, 0.1f));
        if (hover > 0f)
            dl.AddRectFilled(pos, end, ColourUtil.ApplyAlpha(ColourUtil.RgbaToAbgr(theme.SurfaceHover), hover));
        dl.AddRect(
            pos,
            end,
            isSelected ? accentAbgr : ColourUtil.RgbaToAbgr(theme.Border),
            0f,
            ImDrawFlags.None,
            MathF.Max(1f, scale));
        // Selected cards get a 2px accent bar pinned to the left edge.
        if (isSelected)
            dl.AddRectFilled(
                pos,
                new Vector2(pos.X + CardAccentBarRaw * scale, end.Y),
                accentAbgr);

        float textX = pos.X + (CardPadXRaw + CardAccentBarRaw) * scale;
        float innerW = CardInnerWidth(width);
        float rowH = TitleRowHeight();
        float y = pos.Y + CardPadYRaw * scale;

        var cardInkAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextPrimary),
            surfaceAbgr,
            4.5f);

        // Badge first, carved out of the header's right edge; the glyph and
        // tracked heading are clipped short of it.
        float titleRight = textX + innerW;
        float headingRight = titleRight;
        if (profile == RecommendedProfile)
        {
            var badgeSize = BadgeSize();
            Pill.Draw(
                new Vector2(textX + innerW - badgeSize.X, y + MetricsMath.CenterY(rowH, badgeSize.Y)),
                S.Wizard_Profile_Recommended_Badge,
                accentAbgr,
                ColourUtil.EnsureContrast(
                    ColourUtil.RgbaToAbgr(theme.WindowBg),
                    accentAbgr,
                    4.5f));
            headingRight -= badgeSize.X + CardGapRaw * scale;
        }

        var headingX = textX;
        using (Plugin.FontManager.FontAwesome.Push())
        {
            var glyphSize = ImGui.CalcTextSize(iconGlyph);
            var glyphMinY = y + MetricsMath.CenterY(rowH, glyphSize.Y);
            dl.AddText(
                new Vector2(headingX, glyphMinY),
                isSelected ? accentAbgr : ColourUtil.EnsureContrast(
                    ColourUtil.RgbaToAbgr(theme.TextMuted),
                    surfaceAbgr,
                    3.0f),
                iconGlyph);
            headingX += glyphSize.X + CardGapRaw * scale;
        }

        if (headingRight > headingX)
        {
            var headingY = y + MetricsMath.CenterY(rowH, ImGui.GetTextLineHeight());
            dl.PushClipRect(new Vector2(headingX, y), new Vector2(headingRight, y + rowH), true);
            dl.DrawTrackedText(new Vector2(headingX, headingY), heading.ToUpperInvariant(), cardInkAbgr, 1.4f * scale);
            dl.PopClipRect();
        }
        y += rowH + (CardGapRaw * scale);

        dl.DrawFadeRule(new Vector2(textX, y), innerW, ColourUtil.RgbaToAbgr(theme.Border), MathF.Max(1, scale));
        y += CardGapRaw * scale;

        dl.AddText(ImGui.GetFont(), ImGui.GetFontSize(), new Vector2(textX, y), ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextMuted),
            surfaceAbgr,
            4.5f), description, innerW);
        y += ImGui.CalcTextSize(description, innerW).Y;

        if (WarningFor(profile) is not { } warning)
            return;

        y += CardGapRaw * scale;
        DrawHangingNotice(new Vector2(textX, y), warning, innerW, ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.StatusWarning),
            surfaceAbgr,
            4.5f));
    }

    // -- Step 3: Power Settings (4 controls) ---------------------------------

    private void DrawStepPowerSettings()
    {
        // Ensure the PendingFilterIncludePreviousSessions has a sane default
        // the first time the user reaches step 3 (or on Reset). The wizard-
        // toggle row's CurrentValue reads this directly.
        _state.PendingFilterIncludePreviousSessions ??= true;

        ImGui.TextUnformatted(S.Wizard_Step3_Title);
        ImGui.Spacing();

        float footerReserve = ImGui.GetFrameHeightWithSpacing() + ImGui.GetStyle().ItemSpacing.Y * 2f;
        var childSize = new Vector2(-1, MathF.Max(1f, ImGui.GetContentRegionAvail().Y - footerReserve));
        using (ImRaii.PushColor(ImGuiCol.ChildBg, 0x00000000u, true))
        {
        using (var child = ImRaii.Child("##wizard-power", childSize))
        {
            if (child.Success) DrawPowerSettingsBody();
        }
        }

        DrawFooter(
            showBack: true,
            showSkip: true,
            primaryLabel: S.Wizard_Nav_Next,
            onPrimary: () => { _state.CurrentStep = 4; });
    }

    /// <summary>Three sections of commonly changed settings — History, Tell
    /// tabs, Visual.</summary>
    private void DrawPowerSettingsBody()
    {
        // History
        DrawHeading(S.Wizard_Step3_Section_History);
        _state.PendingFilterIncludePreviousSessions = _widgets.ToggleRow(
            ImGui.GetID("wizard.history.previous"),
            S.Wizard_Step3_FilterIncludePreviousSessions_Label,
            null,
            _state.PendingFilterIncludePreviousSessions ?? true);

        ImGui.Spacing();

        // Tell tabs
        DrawHeading(S.Wizard_Step3_Section_TellTabs);
        int tellTabsPreload = _state.PendingAutoTellTabsHistoryPreload ?? Plugin.Config.AutoTellTabsHistoryPreload;
        int clamped = _widgets.SliderIntRow(
            ImGui.GetID("wizard.telltabs.preload"),
            S.Wizard_Step3_AutoTellTabsHistoryPreload_Label,
            null,
            tellTabsPreload,
            0, 100);
        if (clamped != tellTabsPreload)
            _state.PendingAutoTellTabsHistoryPreload = clamped;

        ImGui.Spacing();

        // Visual
        DrawHeading(S.Wizard_Step3_Section_Visual);
        bool compactDensity = _state.PendingUseCompactDensity ?? Plugin.Config.UseCompactDensity;
        bool toggled = _widgets.ToggleRow(
            ImGui.GetID("wizard.visual.compact"),
            S.Wizard_Step3_UseCompactDensity_Label,
            null,
            compactDensity);
        if (toggled != compactDensity)
            _state.PendingUseCompactDensity = toggled;

        DrawThemeRow();
    }

    /// <summary>Theme row: a dropdown listing every built-in theme, with the
    /// buffered pick adopted on Finish.</summary>
    private void DrawThemeRow()
    {
        var currentSlug = _state.PendingTheme ?? Plugin.Config.Theme;
        _widgets.Row(
            ImGui.GetID("wizard.visual.theme"),
            S.Wizard_Step3_Theme_Label,
            null,
            ctx =>
            {
                if (DrawDropdownAnchor("##wizard-theme", Plugin.ThemeRegistry.Get(currentSlug).Name, ctx.ControlOrigin, ctx.ControlWidth))
                    ImGui.OpenPopup("##wizard-theme-picker");
                DrawThemePickerPopup(currentSlug);
            });
    }

    private void DrawThemePickerPopup(string currentSlug)
    {
        if (!ImGui.BeginPopup("##wizard-theme-picker"))
            return;
        try
        {
            // Widest built-in caption sets the popup width; a zero-height
            // dummy lets the rows decide the height.
            var popupW = 0f;
            foreach (var t in Plugin.ThemeRegistry.AllBuiltIns())
                popupW = MathF.Max(popupW, PopupRow.CalcWidth(t.Name, null, Plugin.FontManager));
            ImGui.Dummy(new Vector2(popupW, 0));

            var index = 0;
            foreach (var t in Plugin.ThemeRegistry.AllBuiltIns())
            {
                var active = string.Equals(t.Slug, currentSlug, StringComparison.OrdinalIgnoreCase);
                if (PopupRow.Draw($"##wizard-theme-{index++}", t.Name, active, Plugin.FontManager))
                {
                    _state.PendingTheme = t.Slug;
                    ImGui.CloseCurrentPopup();
                }
            }
        }
        finally
        {
            ImGui.EndPopup();
        }
    }

    /// <summary>
    /// Custom dropdown anchor: a FrameBg well with a rounded border and a
    /// chevron at the far edge, both lerping toward accent on hover. Pure
    /// draw-list; the popup is a plain ImGui popup.
    /// </summary>
    private bool DrawDropdownAnchor(string id, string value, Vector2 origin, float width)
    {
        var scale = Metrics.Scale;
        var theme = Plugin.ThemeRegistry.Active.Colors;
        var dl = ImGui.GetWindowDrawList();
        var size = new Vector2(width, ImGui.GetFrameHeight());

        ImGui.SetCursorScreenPos(origin);
        bool clicked = ImGui.InvisibleButton(id, size);
        float hover = HoverState.Query(ImGui.GetID(id), ImGui.IsItemHovered());
        var end = origin + size;

        var groundAbgr = ColourUtil.RgbaToAbgr(theme.FrameBg);
        var accentAbgr = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.Accent),
            groundAbgr,
            3.0f);
        var rounding = 3f * scale;
        dl.AddRectFilled(origin, end, groundAbgr, rounding);
        dl.AddRect(
            origin,
            end,
            ColourUtil.Lerp(ColourUtil.RgbaToAbgr(theme.Border), accentAbgr, hover),
            rounding,
            ImDrawFlags.None,
            MathF.Max(1, scale));

        float chevronSize = 10f * scale;
        float chevronGap = 4f * scale;
        var chevron = new Vector2(end.X - chevronSize - chevronGap, origin.Y + size.Y * 0.5f);
        var muted = ColourUtil.EnsureContrast(
            ColourUtil.RgbaToAbgr(theme.TextMuted),
            groundAbgr,
            3.0f);
        dl.AddTriangleFilled(
            chevron + new Vector2(-chevronGap, -chevronGap * 0.5f),
            chevron + new Vector2(chevronGap, -chevronGap * 0.5f),
            chevron + new Vector2(0, chevronGap * 0.7f),
            ColourUtil.Lerp(muted, accentAbgr, hover));

        float textMaxX = chevron.X - chevronGap;
        dl.PushClipRect(origin, new Vector2(textMaxX, end.Y), true);
        float textX = origin.X + (10f * scale);
        float textY = origin.Y + MetricsMath.CenterY(size.Y, ImGui.GetTextLineHeight());
        dl.AddText(
            new Vector2(textX, textY),
            ColourUtil.EnsureContrast(
                ColourUtil.RgbaToAbgr(theme.TextPrimary),
                groundAbgr,
                4.5f),
            value);
        dl.PopClipRect();
        return clicked;
    }

    // -- Step 4: Done ---------------------------------------------------------

    private void DrawStepDone()
    {
        ImGui.TextUnformatted(S.Wizard_Step4_Title);
        ImGui.Spacing();

        var glyph = "✓";
        var glyphSize = ImGui.CalcTextSize(glyph);
        ImGui.Dummy(new Vector2((ImGui.GetContentRegionAvail().X - glyphSize.X) * 0.5f, 0));
        ImGui.SameLine();
        using (ImRaii.PushColor(ImGuiCol.Text, AccentVec4()))
            ImGui.TextUnformatted(glyph);

        ImGui.Spacing();
        ImGui.Separator();
        ImGui.Spacing();

        using (var child = ImRaii.Child("##wizard-summary", new Vector2(-1, 130), true))
        {
            if (child.Success)
            {
                ImGui.TextUnformatted(S.Wizard_Step4_SummaryHeading);
                ImGui.Spacing();
                ImGui.Separator();
                ImGui.Spacing();

                var profile = _state.PendingProfile switch
                {
                    PrivacyProfile.PrivacyFirst => S.Wizard_Profile_PrivacyFirst_Heading,
                    PrivacyProfile.Casual => S.Wizard_Profile_Casual_Heading,
                    PrivacyProfile.Roleplay => S.Wizard_Profile_Roleplay_Heading,
                    PrivacyProfile.FullHistory => S.Wizard_Profile_FullHistory_Heading,
                    _ => S.Wizard_Step4_Summary_Unchanged,
                };
                ImGui.TextWrapped(string.Format(S.Wizard_Step4_Summary_Profile, profile));

                var filterIncludePreviousSessions = _state.PendingFilterIncludePreviousSessions switch
                {
                    true => S.Wizard_Step3_FilterIncludePreviousSessions_Label,
                    false => S.Wizard_Step4_Summary_Off,
                    _ => S.Wizard_Step4_Summary_Unchanged,
                };
                ImGui.TextWrapped(string.Format(S.Wizard_Step4_Summary_History, filterIncludePreviousSessions));

                int tellTabsPreload = _state.PendingAutoTellTabsHistoryPreload ?? Plugin.Config.AutoTellTabsHistoryPreload;
                ImGui.TextWrapped(
                    string.Format(S.Wizard_Step4_Summary_TellTabs, tellTabsPreload));

                var compactDensity = _state.PendingUseCompactDensity ?? Plugin.Config.UseCompactDensity;
                var themeSlug = _state.PendingTheme ?? Plugin.Config.Theme;
                var themeName = Plugin.ThemeRegistry.Get(themeSlug).Name;
                var visualParts = new List<string>();
                if (compactDensity) visualParts.Add(S.Wizard_Step3_UseCompactDensity_Label);
                visualParts.Add(themeName);
                ImGui.TextWrapped(string.Format(S.Wizard_Step4_Summary_Visual, string.Join(", ", visualParts)));
            }
        }

        ImGui.Spacing();
        int hintTellTabsPreload = _state.PendingAutoTellTabsHistoryPreload ?? Plugin.Config.AutoTellTabsHistoryPreload;
        using (ImRaii.PushColor(ImGuiCol.Text, AccentVec4()))
            ImGui.TextWrapped(string.Format(S.Wizard_Step4_TestHint, hintTellTabsPreload));
        ImGui.Spacing();
        ImGui.TextDisabled(S.Wizard_Step4_SettingsHint);

        DrawFooter(
            showBack: true,
            showSkip: false,
            primaryLabel: S.Wizard_Nav_Finish,
            onPrimary: () =>
            {
                CommitPending();
                Plugin.Config.FirstRunCompleted = true;
                Plugin.SaveConfig();
                IsOpen = false;
            });
    }

    // -- Commit --------------------------------------------------------------

    /// <summary>
    /// Apply every pending value to Plugin.Config. Only called from the
    /// Finish button on the done step, so picking profiles between steps
    /// never touches live config.
    /// </summary>
    internal void CommitPending()
    {
        switch (_state.PendingProfile)
        {
            case PrivacyProfile.PrivacyFirst: ApplyPrivacyFirst(); break;
            case PrivacyProfile.Casual: ApplyCasual(); break;
            case PrivacyProfile.Roleplay: ApplyRoleplay(); break;
            case PrivacyProfile.FullHistory: ApplyFullHistory(); break;
            default: break; // Skip — leave existing config alone.
        }

        if (_state.PendingFilterIncludePreviousSessions is { } fips)
            Plugin.Config.FilterIncludePreviousSessions = fips;
        if (_state.PendingAutoTellTabsHistoryPreload is { } at)
            Plugin.Config.AutoTellTabsHistoryPreload = at;
        if (_state.PendingUseCompactDensity is { } cd)
            Plugin.Config.UseCompactDensity = cd;
        if (!string.IsNullOrWhiteSpace(_state.PendingTheme))
        {
            Plugin.Config.Theme = _state.PendingTheme!;
            Plugin.ThemeRegistry.Switch(_state.PendingTheme!);
        }
    }

    private void ApplyPrivacyFirst()
    {
        Plugin.Config.PrivacyFilterEnabled = true;
        Plugin.Config.PrivacyPersistChannels = new HashSet<ChatType>(PrivacyDefaults.PrivacyFirstWhitelist);
        Plugin.Config.PrivacyPersistUnknownChannels = false;

        Plugin.Config.RetentionEnabled = true;
        Plugin.Config.RetentionDefaultDays = 30;
        Plugin.Config.RetentionPerChannelDays = PrivacyDefaults.DefaultRetentionDays
            .ToDictionary(p => p.Key, p => p.Value);
    }

    private void ApplyCasual()
    {
        Plugin.Config.PrivacyFilterEnabled = true;
        Plugin.Config.PrivacyPersistChannels = new HashSet<ChatType>(PrivacyDefaults.CasualWhitelist);
        Plugin.Config.PrivacyPersistUnknownChannels = false;

        Plugin.Config.RetentionEnabled = true;
        Plugin.Config.RetentionDefaultDays = 30;

        var retention = PrivacyDefaults.DefaultRetentionDays.ToDictionary(p => p.Key, p => p.Value);
        foreach (var (ct, days) in PrivacyDefaults.CasualRetentionOverrides)
            retention[ct] = days;
        Plugin.Config.RetentionPerChannelDays = retention;
    }

    private void ApplyRoleplay()
    {
        Plugin.Config.PrivacyFilterEnabled = true;
        Plugin.Config.PrivacyPersistChannels = new HashSet<ChatType>(PrivacyDefaults.RoleplayWhitelist);
        Plugin.Config.PrivacyPersistUnknownChannels = false;

        Plugin.Config.RetentionEnabled = true;
        Plugin.Config.RetentionDefaultDays = 30;

        var retention = PrivacyDefaults.DefaultRetentionDays.ToDictionary(p => p.Key, p => p.Value);
        foreach (var (ct, days) in PrivacyDefaults.RoleplayRetentionOverrides)
            retention[ct] = days;
        Plugin.Config.RetentionPerChannelDays = retention;
    }

    private void ApplyFullHistory()
    {
        // Full history: the filter is off, unknown channels are persisted and
        // retention eviction is disabled.
        Plugin.Config.PrivacyFilterEnabled = false;
        Plugin.Config.PrivacyPersistUnknownChannels = true;
        Plugin.Config.RetentionEnabled = false;
        lock (Plugin.ConfigMapsLock)
            Plugin.Config.RetentionPerChannelDays.Clear();
    }

    // -- Internal accessors for unit tests ------------------------------------

    internal void TestOnly_AdvanceTo(int step) => _state.CurrentStep = Math.Clamp(step, 1, TotalSteps);
    internal void TestOnly_SetPendingProfile(PrivacyProfile profile) => _state.PendingProfile = profile;
}
