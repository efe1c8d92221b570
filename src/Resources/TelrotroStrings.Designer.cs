namespace IxroTra.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class TelrotroStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TelrotroStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IxroTra.Resources.TelrotroStrings", typeof(TelrotroStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Returns the value of a single resource, or the key itself if no
        ///   translation exists for that key.
        /// </summary>
        private static string Get(string key) {
            string value = ResourceManager.GetString(key, resourceCulture);
            return value != null ? value : key;
        }
        
        internal static string Privacy_FilterEnabled_Name {
            get {
                return Get("Privacy_FilterEnabled_Name");
            }
        }
        
        internal static string Privacy_FilterEnabled_Description {
            get {
                return Get("Privacy_FilterEnabled_Description");
            }
        }
        
        internal static string Privacy_FilterEnabled_StorageOnly_Help {
            get {
                return Get("Privacy_FilterEnabled_StorageOnly_Help");
            }
        }
        
        internal static string Privacy_Whitelist_Help {
            get {
                return Get("Privacy_Whitelist_Help");
            }
        }
        
        internal static string Privacy_Preset_PrivacyFirst {
            get {
                return Get("Privacy_Preset_PrivacyFirst");
            }
        }
        
        internal static string Privacy_Preset_ClearAll {
            get {
                return Get("Privacy_Preset_ClearAll");
            }
        }
        
        internal static string Privacy_Preset_SelectAll {
            get {
                return Get("Privacy_Preset_SelectAll");
            }
        }
        
        internal static string Privacy_Group_DirectMessages {
            get {
                return Get("Privacy_Group_DirectMessages");
            }
        }
        
        internal static string Privacy_Group_PartyAlliance {
            get {
                return Get("Privacy_Group_PartyAlliance");
            }
        }
        
        internal static string Privacy_Group_FreeCompany {
            get {
                return Get("Privacy_Group_FreeCompany");
            }
        }
        
        internal static string Privacy_Group_Linkshells {
            get {
                return Get("Privacy_Group_Linkshells");
            }
        }
        
        internal static string Privacy_Group_CrossLinkshells {
            get {
                return Get("Privacy_Group_CrossLinkshells");
            }
        }
        
        internal static string Privacy_Group_ExtraChat {
            get {
                return Get("Privacy_Group_ExtraChat");
            }
        }
        
        internal static string Privacy_Group_PublicChat {
            get {
                return Get("Privacy_Group_PublicChat");
            }
        }
        
        internal static string Privacy_Group_SystemLogs {
            get {
                return Get("Privacy_Group_SystemLogs");
            }
        }
        
        internal static string Privacy_PersistUnknown_Name {
            get {
                return Get("Privacy_PersistUnknown_Name");
            }
        }
        
        internal static string Privacy_PersistUnknown_Description {
            get {
                return Get("Privacy_PersistUnknown_Description");
            }
        }
        
        internal static string Cleanup_Unavailable_FilterOff {
            get {
                return Get("Cleanup_Unavailable_FilterOff");
            }
        }
        
        internal static string Cleanup_Unavailable_NothingListed {
            get {
                return Get("Cleanup_Unavailable_NothingListed");
            }
        }
        
        internal static string Cleanup_Help_Intro {
            get {
                return Get("Cleanup_Help_Intro");
            }
        }
        
        internal static string Cleanup_Preview_Stale {
            get {
                return Get("Cleanup_Preview_Stale");
            }
        }
        
        internal static string Cleanup_RefreshPreview {
            get {
                return Get("Cleanup_RefreshPreview");
            }
        }
        
        internal static string Cleanup_NoPreview {
            get {
                return Get("Cleanup_NoPreview");
            }
        }
        
        internal static string Cleanup_TotalStored {
            get {
                return Get("Cleanup_TotalStored");
            }
        }
        
        internal static string Cleanup_WillKeep {
            get {
                return Get("Cleanup_WillKeep");
            }
        }
        
        internal static string Cleanup_WillDelete {
            get {
                return Get("Cleanup_WillDelete");
            }
        }
        
        internal static string Cleanup_Breakdown {
            get {
                return Get("Cleanup_Breakdown");
            }
        }
        
        internal static string Cleanup_Marker_Keep {
            get {
                return Get("Cleanup_Marker_Keep");
            }
        }
        
        internal static string Cleanup_Marker_Delete {
            get {
                return Get("Cleanup_Marker_Delete");
            }
        }
        
        internal static string Cleanup_Apply_Label {
            get {
                return Get("Cleanup_Apply_Label");
            }
        }
        
        internal static string Cleanup_Apply_Tooltip {
            get {
                return Get("Cleanup_Apply_Tooltip");
            }
        }
        
        internal static string Cleanup_Running {
            get {
                return Get("Cleanup_Running");
            }
        }
        
        internal static string Cleanup_PreviewError {
            get {
                return Get("Cleanup_PreviewError");
            }
        }
        
        internal static string Cleanup_Success {
            get {
                return Get("Cleanup_Success");
            }
        }
        
        internal static string Cleanup_Error {
            get {
                return Get("Cleanup_Error");
            }
        }
        
        internal static string Retention_Heading {
            get {
                return Get("Retention_Heading");
            }
        }
        
        internal static string Retention_Enabled_Name {
            get {
                return Get("Retention_Enabled_Name");
            }
        }
        
        internal static string Retention_Enabled_Description {
            get {
                return Get("Retention_Enabled_Description");
            }
        }
        
        internal static string Retention_Default_Label {
            get {
                return Get("Retention_Default_Label");
            }
        }
        
        internal static string Retention_Default_Help {
            get {
                return Get("Retention_Default_Help");
            }
        }
        
        internal static string Retention_Reset_Spec {
            get {
                return Get("Retention_Reset_Spec");
            }
        }
        
        internal static string Retention_Clear_Overrides {
            get {
                return Get("Retention_Clear_Overrides");
            }
        }
        
        internal static string Retention_Tree_Heading {
            get {
                return Get("Retention_Tree_Heading");
            }
        }
        
        internal static string Retention_Tag_Override {
            get {
                return Get("Retention_Tag_Override");
            }
        }
        
        internal static string Retention_Tag_Spec {
            get {
                return Get("Retention_Tag_Spec");
            }
        }
        
        internal static string Retention_Tag_Global {
            get {
                return Get("Retention_Tag_Global");
            }
        }
        
        internal static string Retention_Reset_Button {
            get {
                return Get("Retention_Reset_Button");
            }
        }
        
        internal static string Retention_Apply_Label {
            get {
                return Get("Retention_Apply_Label");
            }
        }
        
        internal static string Retention_Running {
            get {
                return Get("Retention_Running");
            }
        }
        
        internal static string Retention_RunNow_Tooltip {
            get {
                return Get("Retention_RunNow_Tooltip");
            }
        }
        
        internal static string Retention_LastRun_Never {
            get {
                return Get("Retention_LastRun_Never");
            }
        }
        
        internal static string Retention_LastRun_At {
            get {
                return Get("Retention_LastRun_At");
            }
        }
        
        internal static string Retention_Success {
            get {
                return Get("Retention_Success");
            }
        }
        
        internal static string Retention_Error {
            get {
                return Get("Retention_Error");
            }
        }
        
        internal static string Wizard_Title {
            get {
                return Get("Wizard_Title");
            }
        }
        
        internal static string Wizard_Intro {
            get {
                return Get("Wizard_Intro");
            }
        }
        
        internal static string Wizard_Profile_PrivacyFirst_Heading {
            get {
                return Get("Wizard_Profile_PrivacyFirst_Heading");
            }
        }
        
        internal static string Wizard_Profile_PrivacyFirst_Description {
            get {
                return Get("Wizard_Profile_PrivacyFirst_Description");
            }
        }
        
        internal static string Wizard_Profile_PrivacyFirst_Apply {
            get {
                return Get("Wizard_Profile_PrivacyFirst_Apply");
            }
        }
        
        internal static string Wizard_Profile_Casual_Heading {
            get {
                return Get("Wizard_Profile_Casual_Heading");
            }
        }
        
        internal static string Wizard_Profile_Casual_Description {
            get {
                return Get("Wizard_Profile_Casual_Description");
            }
        }
        
        internal static string Wizard_Profile_Casual_Apply {
            get {
                return Get("Wizard_Profile_Casual_Apply");
            }
        }
        
        internal static string Wizard_Profile_FullHistory_Heading {
            get {
                return Get("Wizard_Profile_FullHistory_Heading");
            }
        }
        
        internal static string Wizard_Profile_FullHistory_Description {
            get {
                return Get("Wizard_Profile_FullHistory_Description");
            }
        }
        
        internal static string Wizard_Profile_FullHistory_GdprWarning {
            get {
                return Get("Wizard_Profile_FullHistory_GdprWarning");
            }
        }
        
        internal static string Wizard_Profile_FullHistory_Apply {
            get {
                return Get("Wizard_Profile_FullHistory_Apply");
            }
        }
        
        internal static string Wizard_Reopen_Button {
            get {
                return Get("Wizard_Reopen_Button");
            }
        }
        
        internal static string Wizard_Cancel_Label {
            get {
                return Get("Wizard_Cancel_Label");
            }
        }
        
        internal static string Wizard_Cancel_Tooltip {
            get {
                return Get("Wizard_Cancel_Tooltip");
            }
        }
        
        internal static string Wizard_Step1_Title {
            get {
                return Get("Wizard_Step1_Title");
            }
        }
        
        internal static string Wizard_Step1_Subtitle {
            get {
                return Get("Wizard_Step1_Subtitle");
            }
        }
        
        internal static string Wizard_Step1_Footer_Hint {
            get {
                return Get("Wizard_Step1_Footer_Hint");
            }
        }
        
        internal static string Wizard_Step1_PluginNotice {
            get {
                return Get("Wizard_Step1_PluginNotice");
            }
        }
        
        internal static string Wizard_Step1_Heritage {
            get {
                return Get("Wizard_Step1_Heritage");
            }
        }
        
        internal static string Wizard_Step1_Skip_Label {
            get {
                return Get("Wizard_Step1_Skip_Label");
            }
        }
        
        internal static string Wizard_Step1_Skip_Tooltip {
            get {
                return Get("Wizard_Step1_Skip_Tooltip");
            }
        }
        
        internal static string Wizard_Step2_Title {
            get {
                return Get("Wizard_Step2_Title");
            }
        }
        
        internal static string Wizard_Profile_Recommended_Badge {
            get {
                return Get("Wizard_Profile_Recommended_Badge");
            }
        }
        
        internal static string Wizard_Profile_Roleplay_Heading {
            get {
                return Get("Wizard_Profile_Roleplay_Heading");
            }
        }
        
        internal static string Wizard_Profile_Roleplay_Description {
            get {
                return Get("Wizard_Profile_Roleplay_Description");
            }
        }
        
        internal static string Wizard_Profile_Roleplay_Apply {
            get {
                return Get("Wizard_Profile_Roleplay_Apply");
            }
        }
        
        internal static string Wizard_Nav_Back {
            get {
                return Get("Wizard_Nav_Back");
            }
        }
        
        internal static string Wizard_Nav_Next {
            get {
                return Get("Wizard_Nav_Next");
            }
        }
        
        internal static string Wizard_Nav_Finish {
            get {
                return Get("Wizard_Nav_Finish");
            }
        }
        
        internal static string Wizard_Step3_Title {
            get {
                return Get("Wizard_Step3_Title");
            }
        }
        
        internal static string Wizard_Step3_Section_History {
            get {
                return Get("Wizard_Step3_Section_History");
            }
        }
        
        internal static string Wizard_Step3_Section_TellTabs {
            get {
                return Get("Wizard_Step3_Section_TellTabs");
            }
        }
        
        internal static string Wizard_Step3_Section_Visual {
            get {
                return Get("Wizard_Step3_Section_Visual");
            }
        }
        
        internal static string Wizard_Step3_FilterIncludePreviousSessions_Label {
            get {
                return Get("Wizard_Step3_FilterIncludePreviousSessions_Label");
            }
        }
        
        internal static string Wizard_Step3_AutoTellTabsHistoryPreload_Label {
            get {
                return Get("Wizard_Step3_AutoTellTabsHistoryPreload_Label");
            }
        }
        
        internal static string Wizard_Step3_UseCompactDensity_Label {
            get {
                return Get("Wizard_Step3_UseCompactDensity_Label");
            }
        }
        
        internal static string Wizard_Step3_PrettierTimestamps_Label {
            get {
                return Get("Wizard_Step3_PrettierTimestamps_Label");
            }
        }
        
        internal static string Wizard_Step3_Theme_Label {
            get {
                return Get("Wizard_Step3_Theme_Label");
            }
        }
        
        internal static string Wizard_Step4_Title {
            get {
                return Get("Wizard_Step4_Title");
            }
        }
        
        internal static string Wizard_Step4_SummaryHeading {
            get {
                return Get("Wizard_Step4_SummaryHeading");
            }
        }
        
        internal static string Wizard_Step4_Summary_Profile {
            get {
                return Get("Wizard_Step4_Summary_Profile");
            }
        }
        
        internal static string Wizard_Step4_Summary_History {
            get {
                return Get("Wizard_Step4_Summary_History");
            }
        }
        
        internal static string Wizard_Step4_Summary_TellTabs {
            get {
                return Get("Wizard_Step4_Summary_TellTabs");
            }
        }
        
        internal static string Wizard_Step4_Summary_Visual {
            get {
                return Get("Wizard_Step4_Summary_Visual");
            }
        }
        
        internal static string Wizard_Step4_Summary_Unchanged {
            get {
                return Get("Wizard_Step4_Summary_Unchanged");
            }
        }
        
        internal static string Wizard_Step4_Summary_Off {
            get {
                return Get("Wizard_Step4_Summary_Off");
            }
        }
        
        internal static string Wizard_Step4_TestHint {
            get {
                return Get("Wizard_Step4_TestHint");
            }
        }
        
        internal static string Wizard_Step4_SettingsHint {
            get {
                return Get("Wizard_Step4_SettingsHint");
            }
        }
        
        internal static string Export_Help {
            get {
                return Get("Export_Help");
            }
        }
        
        internal static string Export_Range_Label {
            get {
                return Get("Export_Range_Label");
            }
        }
        
        internal static string Export_Sender_Label {
            get {
                return Get("Export_Sender_Label");
            }
        }
        
        internal static string Export_Channels_Heading {
            get {
                return Get("Export_Channels_Heading");
            }
        }
        
        internal static string Export_Channels_AllOff {
            get {
                return Get("Export_Channels_AllOff");
            }
        }
        
        internal static string Export_Format_Label {
            get {
                return Get("Export_Format_Label");
            }
        }
        
        internal static string Export_Format_Markdown {
            get {
                return Get("Export_Format_Markdown");
            }
        }
        
        internal static string Export_Format_Json {
            get {
                return Get("Export_Format_Json");
            }
        }
        
        internal static string Export_Format_Csv {
            get {
                return Get("Export_Format_Csv");
            }
        }
        
        internal static string Export_Button {
            get {
                return Get("Export_Button");
            }
        }
        
        internal static string Export_Dialog_Title {
            get {
                return Get("Export_Dialog_Title");
            }
        }
        
        internal static string Export_Running {
            get {
                return Get("Export_Running");
            }
        }
        
        internal static string Export_Success {
            get {
                return Get("Export_Success");
            }
        }
        
        internal static string Export_Empty {
            get {
                return Get("Export_Empty");
            }
        }
        
        internal static string Export_Error {
            get {
                return Get("Export_Error");
            }
        }
        
        internal static string Theme_Enabled_Name {
            get {
                return Get("Theme_Enabled_Name");
            }
        }
        
        internal static string Theme_Enabled_Description {
            get {
                return Get("Theme_Enabled_Description");
            }
        }
        
        internal static string Theme_WindowOpacity_Label {
            get {
                return Get("Theme_WindowOpacity_Label");
            }
        }
        
        internal static string Theme_WindowOpacity_Help {
            get {
                return Get("Theme_WindowOpacity_Help");
            }
        }
        
        internal static string Theme_UseTelrotroFont_Name {
            get {
                return Get("Theme_UseTelrotroFont_Name");
            }
        }
        
        internal static string Theme_UseTelrotroFont_Description {
            get {
                return Get("Theme_UseTelrotroFont_Description");
            }
        }
        
        internal static string About_Maintainer_Heading {
            get {
                return Get("About_Maintainer_Heading");
            }
        }
        
        internal static string About_Maintainer_Body {
            get {
                return Get("About_Maintainer_Body");
            }
        }
        
        internal static string About_Maintainer_Website_Label {
            get {
                return Get("About_Maintainer_Website_Label");
            }
        }
        
        internal static string About_Mission_Heading {
            get {
                return Get("About_Mission_Heading");
            }
        }
        
        internal static string About_Mission_P1 {
            get {
                return Get("About_Mission_P1");
            }
        }
        
        internal static string About_Mission_P2 {
            get {
                return Get("About_Mission_P2");
            }
        }
        
        internal static string About_Mission_P3 {
            get {
                return Get("About_Mission_P3");
            }
        }
        
        internal static string About_BuiltOn_Heading {
            get {
                return Get("About_BuiltOn_Heading");
            }
        }
        
        internal static string About_BuiltOn_P1 {
            get {
                return Get("About_BuiltOn_P1");
            }
        }
        
        internal static string About_BuiltOn_P2 {
            get {
                return Get("About_BuiltOn_P2");
            }
        }
        
        internal static string About_BuiltOn_Upstream_Label {
            get {
                return Get("About_BuiltOn_Upstream_Label");
            }
        }
        
        internal static string About_License_Heading {
            get {
                return Get("About_License_Heading");
            }
        }
        
        internal static string About_License_P1 {
            get {
                return Get("About_License_P1");
            }
        }
        
        internal static string About_License_P2 {
            get {
                return Get("About_License_P2");
            }
        }
        
        internal static string About_License_P3 {
            get {
                return Get("About_License_P3");
            }
        }
        
        internal static string About_SE_Heading {
            get {
                return Get("About_SE_Heading");
            }
        }
        
        internal static string About_SE_P1 {
            get {
                return Get("About_SE_P1");
            }
        }
        
        internal static string About_SE_P2 {
            get {
                return Get("About_SE_P2");
            }
        }
        
        internal static string About_Localization_Heading {
            get {
                return Get("About_Localization_Heading");
            }
        }
        
        internal static string About_Localization_P1 {
            get {
                return Get("About_Localization_P1");
            }
        }
        
        internal static string About_Localization_P2 {
            get {
                return Get("About_Localization_P2");
            }
        }
        
        internal static string About_Translators_TreeNode {
            get {
                return Get("About_Translators_TreeNode");
            }
        }
        
        internal static string AutoTellTabs_SectionHeader {
            get {
                return Get("AutoTellTabs_SectionHeader");
            }
        }
        
        internal static string AutoTellTabs_HistorySeparator {
            get {
                return Get("AutoTellTabs_HistorySeparator");
            }
        }
        
        internal static string AutoTellTabs_HistoryLoadError {
            get {
                return Get("AutoTellTabs_HistoryLoadError");
            }
        }
        
        internal static string AutoTellTabs_GreetedTooltip {
            get {
                return Get("AutoTellTabs_GreetedTooltip");
            }
        }
        
        internal static string AutoTellTabs_UnGreetedTooltip {
            get {
                return Get("AutoTellTabs_UnGreetedTooltip");
            }
        }
        
        internal static string PinTab_MenuPin {
            get {
                return Get("PinTab_MenuPin");
            }
        }
        
        internal static string PinTab_MenuUnpin {
            get {
                return Get("PinTab_MenuUnpin");
            }
        }
        
        internal static string PinTab_LimitReached {
            get {
                return Get("PinTab_LimitReached");
            }
        }
        
        internal static string PinTab_PinnedTooltip {
            get {
                return Get("PinTab_PinnedTooltip");
            }
        }
        
        internal static string PinTab_PinTooltip {
            get {
                return Get("PinTab_PinTooltip");
            }
        }
        
        internal static string PinTab_SectionHeader {
            get {
                return Get("PinTab_SectionHeader");
            }
        }
        
        internal static string Settings_ThemeAndLayout_SidebarWidth_Name {
            get {
                return Get("Settings_ThemeAndLayout_SidebarWidth_Name");
            }
        }
        
        internal static string Settings_ThemeAndLayout_SidebarWidth_Description {
            get {
                return Get("Settings_ThemeAndLayout_SidebarWidth_Description");
            }
        }
        
        internal static string ChatLog_AutoTellTabs_Section_Title {
            get {
                return Get("ChatLog_AutoTellTabs_Section_Title");
            }
        }

        internal static string ChatLog_AutoTellTabs_Enable_Name {
            get {
                return Get("ChatLog_AutoTellTabs_Enable_Name");
            }
        }

        internal static string ChatLog_AutoTellTabs_Enable_Description {
            get {
                return Get("ChatLog_AutoTellTabs_Enable_Description");
            }
        }

        internal static string ChatLog_AutoTellTabs_Limit_Name {
            get {
                return Get("ChatLog_AutoTellTabs_Limit_Name");
            }
        }

        internal static string ChatLog_AutoTellTabs_Limit_Description {
            get {
                return Get("ChatLog_AutoTellTabs_Limit_Description");
            }
        }

        internal static string ChatLog_AutoTellTabs_Compact_Name {
            get {
                return Get("ChatLog_AutoTellTabs_Compact_Name");
            }
        }

        internal static string ChatLog_AutoTellTabs_Compact_Description {
            get {
                return Get("ChatLog_AutoTellTabs_Compact_Description");
            }
        }

        internal static string ChatLog_AutoTellTabs_GreetedToggle_Name {
            get {
                return Get("ChatLog_AutoTellTabs_GreetedToggle_Name");
            }
        }

        internal static string ChatLog_AutoTellTabs_GreetedToggle_Description {
            get {
                return Get("ChatLog_AutoTellTabs_GreetedToggle_Description");
            }
        }

        internal static string ChatLog_AutoTellTabs_PreloadHint {
            get {
                return Get("ChatLog_AutoTellTabs_PreloadHint");
            }
        }

        internal static string ChatLog_AutoTellTabs_ConflictHint {
            get {
                return Get("ChatLog_AutoTellTabs_ConflictHint");
            }
        }

        internal static string Privacy_AutoTellTabs_Section_Title {
            get {
                return Get("Privacy_AutoTellTabs_Section_Title");
            }
        }

        internal static string Privacy_AutoTellTabs_Preload_Name {
            get {
                return Get("Privacy_AutoTellTabs_Preload_Name");
            }
        }

        internal static string Privacy_AutoTellTabs_Preload_Description {
            get {
                return Get("Privacy_AutoTellTabs_Preload_Description");
            }
        }

        internal static string Privacy_AutoTellTabs_Preload_Hint {
            get {
                return Get("Privacy_AutoTellTabs_Preload_Hint");
            }
        }

        internal static string Settings_Tab_General {
            get {
                return Get("Settings_Tab_General");
            }
        }
        
        internal static string Settings_Tab_Appearance {
            get {
                return Get("Settings_Tab_Appearance");
            }
        }
        
        internal static string Settings_Tab_Window {
            get {
                return Get("Settings_Tab_Window");
            }
        }
        
        internal static string Settings_Tab_Chat {
            get {
                return Get("Settings_Tab_Chat");
            }
        }
        
        internal static string Settings_Tab_Tabs {
            get {
                return Get("Settings_Tab_Tabs");
            }
        }
        
        internal static string Settings_Tab_Database {
            get {
                return Get("Settings_Tab_Database");
            }
        }
        
        internal static string Settings_Tab_Information {
            get {
                return Get("Settings_Tab_Information");
            }
        }
        
        internal static string Settings_Tab_Themes {
            get {
                return Get("Settings_Tab_Themes");
            }
        }
        
        internal static string Settings_Themes_Active {
            get {
                return Get("Settings_Themes_Active");
            }
        }
        
        internal static string Settings_Themes_BuiltIns {
            get {
                return Get("Settings_Themes_BuiltIns");
            }
        }
        
        internal static string Settings_Themes_Custom {
            get {
                return Get("Settings_Themes_Custom");
            }
        }
        
        internal static string Settings_Themes_OpenFolder {
            get {
                return Get("Settings_Themes_OpenFolder");
            }
        }
        
        internal static string Settings_Themes_ExportActive {
            get {
                return Get("Settings_Themes_ExportActive");
            }
        }
        
        internal static string Settings_Themes_ApplyChatColors_Hint {
            get {
                return Get("Settings_Themes_ApplyChatColors_Hint");
            }
        }
        
        internal static string Settings_Themes_ApplyChatColors_Apply {
            get {
                return Get("Settings_Themes_ApplyChatColors_Apply");
            }
        }
        
        internal static string Settings_Themes_ApplyChatColors_Keep {
            get {
                return Get("Settings_Themes_ApplyChatColors_Keep");
            }
        }
        
        internal static string Settings_Language_FFXIVCoverage_Warning {
            get {
                return Get("Settings_Language_FFXIVCoverage_Warning");
            }
        }
        
        internal static string Settings_Appearance_Theme_Heading {
            get {
                return Get("Settings_Appearance_Theme_Heading");
            }
        }
        
        internal static string Settings_Appearance_Fonts_Heading {
            get {
                return Get("Settings_Appearance_Fonts_Heading");
            }
        }
        
        internal static string Settings_Appearance_Colours_Heading {
            get {
                return Get("Settings_Appearance_Colours_Heading");
            }
        }
        
        internal static string Settings_Appearance_Timestamps_Heading {
            get {
                return Get("Settings_Appearance_Timestamps_Heading");
            }
        }
        
        internal static string Settings_Window_Frame_Heading {
            get {
                return Get("Settings_Window_Frame_Heading");
            }
        }
        
        internal static string Settings_Chat_SymbolPicker_Enable_Name {
            get {
                return Get("Settings_Chat_SymbolPicker_Enable_Name");
            }
        }
        
        internal static string Settings_Chat_SymbolPicker_Enable_Description {
            get {
                return Get("Settings_Chat_SymbolPicker_Enable_Description");
            }
        }
        
        internal static string Settings_Database_Busy {
            get {
                return Get("Settings_Database_Busy");
            }
        }

        internal static string Settings_Database_ClearHint {
            get {
                return Get("Settings_Database_ClearHint");
            }
        }

        internal static string Settings_Database_ClearError {
            get {
                return Get("Settings_Database_ClearError");
            }
        }
        
        internal static string Settings_Database_MaintenanceError {
            get {
                return Get("Settings_Database_MaintenanceError");
            }
        }
        
        internal static string Settings_Database_Op_RetentionSweep {
            get {
                return Get("Settings_Database_Op_RetentionSweep");
            }
        }

        internal static string Settings_Database_Op_Export {
            get {
                return Get("Settings_Database_Op_Export");
            }
        }

        internal static string Settings_Database_Op_Cleanup {
            get {
                return Get("Settings_Database_Op_Cleanup");
            }
        }

        internal static string Settings_Database_Op_Clear {
            get {
                return Get("Settings_Database_Op_Clear");
            }
        }

        internal static string Settings_Database_Op_Preview {
            get {
                return Get("Settings_Database_Op_Preview");
            }
        }

        internal static string Settings_Database_Op_Maintenance {
            get {
                return Get("Settings_Database_Op_Maintenance");
            }
        }

        internal static string Tabs_Presets_System {
            get {
                return Get("Tabs_Presets_System");
            }
        }
        
        internal static string Tabs_Presets_Emote {
            get {
                return Get("Tabs_Presets_Emote");
            }
        }

        internal static string Tabs_Presets_FreeCompany {
            get {
                return Get("Tabs_Presets_FreeCompany");
            }
        }

        internal static string Tabs_Presets_Party {
            get {
                return Get("Tabs_Presets_Party");
            }
        }

        internal static string Tabs_Presets_Beginner {
            get {
                return Get("Tabs_Presets_Beginner");
            }
        }

        internal static string Tabs_Presets_Linkshell {
            get {
                return Get("Tabs_Presets_Linkshell");
            }
        }

        internal static string Tabs_Presets_Linkshell_Hint {
            get {
                return Get("Tabs_Presets_Linkshell_Hint");
            }
        }

        internal static string Tabs_Icon_Label {
            get {
                return Get("Tabs_Icon_Label");
            }
        }

        internal static string Tabs_Icon_HelpMarker {
            get {
                return Get("Tabs_Icon_HelpMarker");
            }
        }

        internal static string Tabs_Icon_DefaultOption {
            get {
                return Get("Tabs_Icon_DefaultOption");
            }
        }

        internal static string ChatColourPresets_Default {
            get {
                return Get("ChatColourPresets_Default");
            }
        }
        
        internal static string ChatColourPresets_HighContrast {
            get {
                return Get("ChatColourPresets_HighContrast");
            }
        }
        
        internal static string ChatColourPresets_Pastell {
            get {
                return Get("ChatColourPresets_Pastell");
            }
        }
        
        internal static string ChatColourPresets_DarkModeTuned {
            get {
                return Get("ChatColourPresets_DarkModeTuned");
            }
        }
        
        internal static string ChatColourPresets_Telrotro {
            get {
                return Get("ChatColourPresets_Telrotro");
            }
        }
        
        internal static string ChatColourPresets_NightBlue {
            get {
                return Get("ChatColourPresets_NightBlue");
            }
        }
        
        internal static string ChatColourPresets_IndigoViolet {
            get {
                return Get("ChatColourPresets_IndigoViolet");
            }
        }
        
        internal static string Settings_Appearance_Colours_PresetsHint {
            get {
                return Get("Settings_Appearance_Colours_PresetsHint");
            }
        }
        
        internal static string Settings_Window_PopOutInputEnabled_Name {
            get {
                return Get("Settings_Window_PopOutInputEnabled_Name");
            }
        }
        
        internal static string Settings_Window_PopOutInputEnabled_Description {
            get {
                return Get("Settings_Window_PopOutInputEnabled_Description");
            }
        }
        
        internal static string Settings_Window_ResetPosition_Name {
            get {
                return Get("Settings_Window_ResetPosition_Name");
            }
        }
        
        internal static string Settings_Window_ResetPosition_Description {
            get {
                return Get("Settings_Window_ResetPosition_Description");
            }
        }
        
        internal static string ChatTwoConflictTitle {
            get {
                return Get("ChatTwoConflictTitle");
            }
        }
        
        internal static string ChatTwoConflictBody {
            get {
                return Get("ChatTwoConflictBody");
            }
        }
        
        internal static string ChatTwoConflictAction {
            get {
                return Get("ChatTwoConflictAction");
            }
        }
        
        internal static string StatusBar_Privacy_Enabled {
            get {
                return Get("StatusBar_Privacy_Enabled");
            }
        }
        
        internal static string StatusBar_Privacy_Open {
            get {
                return Get("StatusBar_Privacy_Open");
            }
        }
        
        internal static string Appearance_UseCompactDensity_Name {
            get {
                return Get("Appearance_UseCompactDensity_Name");
            }
        }
        
        internal static string Appearance_UseCompactDensity_Description {
            get {
                return Get("Appearance_UseCompactDensity_Description");
            }
        }
        
        internal static string Settings_Card_DataManagement_Title {
            get {
                return Get("Settings_Card_DataManagement_Title");
            }
        }
        
        internal static string Settings_ThemeAndLayout_Theme_Heading {
            get {
                return Get("Settings_ThemeAndLayout_Theme_Heading");
            }
        }
        
        internal static string Settings_ThemeAndLayout_WindowStyle_Heading {
            get {
                return Get("Settings_ThemeAndLayout_WindowStyle_Heading");
            }
        }
        
        internal static string Settings_ThemeAndLayout_TimestampStyle_Heading {
            get {
                return Get("Settings_ThemeAndLayout_TimestampStyle_Heading");
            }
        }
        
        internal static string Settings_ThemeAndLayout_WindowOpacity_Name {
            get {
                return Get("Settings_ThemeAndLayout_WindowOpacity_Name");
            }
        }
        
        internal static string Settings_ThemeAndLayout_WindowOpacity_Description {
            get {
                return Get("Settings_ThemeAndLayout_WindowOpacity_Description");
            }
        }
        
        internal static string Settings_DataManagement_Advanced_Heading {
            get {
                return Get("Settings_DataManagement_Advanced_Heading");
            }
        }
        
        internal static string Settings_Section_PrivacyFilter {
            get {
                return Get("Settings_Section_PrivacyFilter");
            }
        }
        
        internal static string Settings_Section_Storage {
            get {
                return Get("Settings_Section_Storage");
            }
        }
        
        internal static string Settings_Section_Retention {
            get {
                return Get("Settings_Section_Retention");
            }
        }
        
        internal static string Settings_Section_Cleanup {
            get {
                return Get("Settings_Section_Cleanup");
            }
        }
        
        internal static string Settings_Section_Export {
            get {
                return Get("Settings_Section_Export");
            }
        }
        
        internal static string Settings_Section_Telemetry {
            get {
                return Get("Settings_Section_Telemetry");
            }
        }
        
        internal static string Settings_Theme_ActiveTheme {
            get {
                return Get("Settings_Theme_ActiveTheme");
            }
        }
        
        internal static string Settings_Theme_ForkAndEdit {
            get {
                return Get("Settings_Theme_ForkAndEdit");
            }
        }
        
        internal static string Settings_Theme_ForkTooltip {
            get {
                return Get("Settings_Theme_ForkTooltip");
            }
        }
        
        internal static string Settings_Theme_EditTheme {
            get {
                return Get("Settings_Theme_EditTheme");
            }
        }
        
        internal static string Settings_Theme_Editing {
            get {
                return Get("Settings_Theme_Editing");
            }
        }
        
        internal static string Settings_Theme_Group_Surfaces {
            get {
                return Get("Settings_Theme_Group_Surfaces");
            }
        }
        
        internal static string Settings_Theme_Group_Borders {
            get {
                return Get("Settings_Theme_Group_Borders");
            }
        }
        
        internal static string Settings_Theme_Group_Text {
            get {
                return Get("Settings_Theme_Group_Text");
            }
        }
        
        internal static string Settings_Theme_Group_Identity {
            get {
                return Get("Settings_Theme_Group_Identity");
            }
        }
        
        internal static string Settings_Theme_Group_Status {
            get {
                return Get("Settings_Theme_Group_Status");
            }
        }
        
        internal static string Settings_Theme_Save {
            get {
                return Get("Settings_Theme_Save");
            }
        }
        
        internal static string Settings_Theme_Cancel {
            get {
                return Get("Settings_Theme_Cancel");
            }
        }
        
        internal static string Settings_Theme_ResetToSource {
            get {
                return Get("Settings_Theme_ResetToSource");
            }
        }
        
        internal static string Settings_Theme_ResetUnavailable {
            get {
                return Get("Settings_Theme_ResetUnavailable");
            }
        }
        
        internal static string Settings_Theme_LockedTooltip {
            get {
                return Get("Settings_Theme_LockedTooltip");
            }
        }
        
        internal static string Settings_Theme_Custom {
            get {
                return Get("Settings_Theme_Custom");
            }
        }
        
        internal static string Settings_Tabs_Duplicate {
            get {
                return Get("Settings_Tabs_Duplicate");
            }
        }
        
        internal static string Settings_Theme_ForkActive {
            get {
                return Get("Settings_Theme_ForkActive");
            }
        }
        
        internal static string Settings_Theme_ImportFile {
            get {
                return Get("Settings_Theme_ImportFile");
            }
        }
        
        internal static string Settings_Theme_ImportPathHint {
            get {
                return Get("Settings_Theme_ImportPathHint");
            }
        }
        
        internal static string Settings_Theme_ExportDialogTitle {
            get {
                return Get("Settings_Theme_ExportDialogTitle");
            }
        }
        
        internal static string Settings_Theme_Category_Cool {
            get {
                return Get("Settings_Theme_Category_Cool");
            }
        }
        
        internal static string Settings_Theme_Category_Natural {
            get {
                return Get("Settings_Theme_Category_Natural");
            }
        }
        
        internal static string Settings_Theme_Category_Classic {
            get {
                return Get("Settings_Theme_Category_Classic");
            }
        }
        
        internal static string Settings_Theme_Category_Retro {
            get {
                return Get("Settings_Theme_Category_Retro");
            }
        }
        
        internal static string Settings_Fonts_Bundled {
            get {
                return Get("Settings_Fonts_Bundled");
            }
        }
        
        internal static string Settings_Fonts_GameFont {
            get {
                return Get("Settings_Fonts_GameFont");
            }
        }
        
        internal static string Settings_Fonts_Global {
            get {
                return Get("Settings_Fonts_Global");
            }
        }
        
        internal static string Settings_Fonts_Active {
            get {
                return Get("Settings_Fonts_Active");
            }
        }
        
        internal static string Settings_Preview_TypeAMessage {
            get {
                return Get("Settings_Preview_TypeAMessage");
            }
        }
        
        internal static string StatusBar_Tabs_One {
            get {
                return Get("StatusBar_Tabs_One");
            }
        }
        
        internal static string StatusBar_Tabs_Other {
            get {
                return Get("StatusBar_Tabs_Other");
            }
        }
        
        internal static string StatusBar_Tells_One {
            get {
                return Get("StatusBar_Tells_One");
            }
        }
        
        internal static string StatusBar_Tells_Other {
            get {
                return Get("StatusBar_Tells_Other");
            }
        }
        
        internal static string StatusBar_Messages {
            get {
                return Get("StatusBar_Messages");
            }
        }
        
        internal static string StatusBar_MessagesThousands {
            get {
                return Get("StatusBar_MessagesThousands");
            }
        }
        
        internal static string Settings_Preview_TitleMock {
            get {
                return Get("Settings_Preview_TitleMock");
            }
        }
        
        internal static string Settings_Preview_StatusOpen {
            get {
                return Get("Settings_Preview_StatusOpen");
            }
        }
        
        internal static string ChannelHeader_NotLoggedIn {
            get {
                return Get("ChannelHeader_NotLoggedIn");
            }
        }
        
        internal static string InputBar_More_Tooltip {
            get {
                return Get("InputBar_More_Tooltip");
            }
        }

        internal static string Settings_Section_Links {
            get {
                return Get("Settings_Section_Links");
            }
        }

        internal static string Settings_Section_LinksTooltips {
            get {
                return Get("Settings_Section_LinksTooltips");
            }
        }

        internal static string Settings_Section_Behaviour {
            get {
                return Get("Settings_Section_Behaviour");
            }
        }

        internal static string Settings_Section_NoviceNetwork {
            get {
                return Get("Settings_Section_NoviceNetwork");
            }
        }

        internal static string Settings_Section_Keybinds {
            get {
                return Get("Settings_Section_Keybinds");
            }
        }

        internal static string Settings_Section_Notifications {
            get {
                return Get("Settings_Section_Notifications");
            }
        }

        internal static string Settings_Section_DisplayModes {
            get {
                return Get("Settings_Section_DisplayModes");
            }
        }

        internal static string Settings_Section_History {
            get {
                return Get("Settings_Section_History");
            }
        }

        internal static string Settings_Section_CommandHelp {
            get {
                return Get("Settings_Section_CommandHelp");
            }
        }

        internal static string Settings_Section_PluginDisclosure {
            get {
                return Get("Settings_Section_PluginDisclosure");
            }
        }

        internal static string Settings_Section_LayoutMode {
            get {
                return Get("Settings_Section_LayoutMode");
            }
        }

        internal static string Settings_Section_Opacity {
            get {
                return Get("Settings_Section_Opacity");
            }
        }

        internal static string Settings_Section_ResizeBehaviour {
            get {
                return Get("Settings_Section_ResizeBehaviour");
            }
        }

        internal static string Settings_Section_TellAutoOpen {
            get {
                return Get("Settings_Section_TellAutoOpen");
            }
        }

        internal static string Settings_Section_Colours {
            get {
                return Get("Settings_Section_Colours");
            }
        }

        internal static string Settings_Section_Sidebar {
            get {
                return Get("Settings_Section_Sidebar");
            }
        }

        internal static string Settings_Section_Brand {
            get {
                return Get("Settings_Section_Brand");
            }
        }

        internal static string Settings_Section_Integrations {
            get {
                return Get("Settings_Section_Integrations");
            }
        }

        internal static string Settings_Section_Credits {
            get {
                return Get("Settings_Section_Credits");
            }
        }

        internal static string Settings_Section_License {
            get {
                return Get("Settings_Section_License");
            }
        }

        internal static string Settings_Keybinds_Hint {
            get {
                return Get("Settings_Keybinds_Hint");
            }
        }

        internal static string Settings_Keybinds_CycleNext {
            get {
                return Get("Settings_Keybinds_CycleNext");
            }
        }

        internal static string Settings_Keybinds_CyclePrevious {
            get {
                return Get("Settings_Keybinds_CyclePrevious");
            }
        }

        internal static string Settings_General_Language_Description {
            get {
                return Get("Settings_General_Language_Description");
            }
        }

        internal static string Settings_Chat_Clock24_Name {
            get {
                return Get("Settings_Chat_Clock24_Name");
            }
        }

        internal static string Settings_Chat_PreviousSessions_Name {
            get {
                return Get("Settings_Chat_PreviousSessions_Name");
            }
        }
        
        internal static string Settings_Chat_PreviousSessions_Description {
            get {
                return Get("Settings_Chat_PreviousSessions_Description");
            }
        }
        
        internal static string Settings_Chat_CommandHelpSide_Name {
            get {
                return Get("Settings_Chat_CommandHelpSide_Name");
            }
        }
        
        internal static string Settings_Chat_CommandHelpSide_Description {
            get {
                return Get("Settings_Chat_CommandHelpSide_Description");
            }
        }

        internal static string Settings_Channels_TellAutoOpenMode_Name {
            get {
                return Get("Settings_Channels_TellAutoOpenMode_Name");
            }
        }
        
        internal static string Settings_Channels_TellAutoOpenMode_Description {
            get {
                return Get("Settings_Channels_TellAutoOpenMode_Description");
            }
        }

        internal static string Settings_Channels_TellAutoOpen_MainWindow {
            get {
                return Get("Settings_Channels_TellAutoOpen_MainWindow");
            }
        }

        internal static string Settings_Channels_TellAutoOpen_Popout {
            get {
                return Get("Settings_Channels_TellAutoOpen_Popout");
            }
        }

        internal static string Settings_Channels_TellAutoOpen_BusyHint {
            get {
                return Get("Settings_Channels_TellAutoOpen_BusyHint");
            }
        }
        
        internal static string Settings_Channels_TellSwitchAlways_Name {
            get {
                return Get("Settings_Channels_TellSwitchAlways_Name");
            }
        }
        
        internal static string Settings_Channels_TellSwitchAlways_Description {
            get {
                return Get("Settings_Channels_TellSwitchAlways_Description");
            }
        }

        internal static string Settings_Window_LayoutSidebar {
            get {
                return Get("Settings_Window_LayoutSidebar");
            }
        }

        internal static string Settings_Window_LayoutTopTabs {
            get {
                return Get("Settings_Window_LayoutTopTabs");
            }
        }

        internal static string Settings_Window_TabPlacement_Name {
            get {
                return Get("Settings_Window_TabPlacement_Name");
            }
        }

        internal static string Settings_Window_TabPlacement_Description {
            get {
                return Get("Settings_Window_TabPlacement_Description");
            }
        }

        internal static string Settings_Window_TitleBar_Name {
            get {
                return Get("Settings_Window_TitleBar_Name");
            }
        }

        internal static string Settings_Window_PopoutTitleBar_Name {
            get {
                return Get("Settings_Window_PopoutTitleBar_Name");
            }
        }

        internal static string Settings_Window_StatusBar_Name {
            get {
                return Get("Settings_Window_StatusBar_Name");
            }
        }

        internal static string Settings_SuggestedBy {
            get {
                return Get("Settings_SuggestedBy");
            }
        }

        internal static string Settings_Window_AllowMove_Name {
            get {
                return Get("Settings_Window_AllowMove_Name");
            }
        }

        internal static string Settings_Window_AllowResize_Name {
            get {
                return Get("Settings_Window_AllowResize_Name");
            }
        }

        internal static string Settings_Window_SidebarThreshold_Name {
            get {
                return Get("Settings_Window_SidebarThreshold_Name");
            }
        }

        internal static string Settings_Window_SidebarThreshold_Description {
            get {
                return Get("Settings_Window_SidebarThreshold_Description");
            }
        }

        internal static string Settings_Window_PreviewPosition_Name {
            get {
                return Get("Settings_Window_PreviewPosition_Name");
            }
        }

        internal static string Settings_Window_PreviewOnlyTyping_Name {
            get {
                return Get("Settings_Window_PreviewOnlyTyping_Name");
            }
        }

        internal static string Settings_About_GiteaRepo {
            get {
                return Get("Settings_About_GiteaRepo");
            }
        }

        internal static string Settings_About_CustomRepo {
            get {
                return Get("Settings_About_CustomRepo");
            }
        }

        internal static string Settings_Section_AutoTranslate {
            get {
                return Get("Settings_Section_AutoTranslate");
            }
        }
        
        internal static string Settings_Telemetry_None {
            get {
                return Get("Settings_Telemetry_None");
            }
        }

        internal static string Settings_Section_Database {
            get {
                return Get("Settings_Section_Database");
            }
        }

        internal static string Settings_Integrations_Intro {
            get {
                return Get("Settings_Integrations_Intro");
            }
        }

        internal static string Settings_Integrations_Honorific_SectionHeader {
            get {
                return Get("Settings_Integrations_Honorific_SectionHeader");
            }
        }

        internal static string Settings_Integrations_Honorific_Status_Detected {
            get {
                return Get("Settings_Integrations_Honorific_Status_Detected");
            }
        }

        internal static string Settings_Integrations_Honorific_Status_NotInstalled {
            get {
                return Get("Settings_Integrations_Honorific_Status_NotInstalled");
            }
        }

        internal static string Settings_Integrations_Honorific_Status_Incompatible {
            get {
                return Get("Settings_Integrations_Honorific_Status_Incompatible");
            }
        }

        internal static string Settings_Integrations_Honorific_Toggle {
            get {
                return Get("Settings_Integrations_Honorific_Toggle");
            }
        }

        internal static string Settings_Integrations_Honorific_ToggleHint {
            get {
                return Get("Settings_Integrations_Honorific_ToggleHint");
            }
        }

        internal static string Settings_Integrations_Honorific_Glow_Toggle {
            get {
                return Get("Settings_Integrations_Honorific_Glow_Toggle");
            }
        }

        internal static string Settings_Integrations_Honorific_Glow_Hint {
            get {
                return Get("Settings_Integrations_Honorific_Glow_Hint");
            }
        }

        internal static string Settings_Integrations_Honorific_LinkRepo {
            get {
                return Get("Settings_Integrations_Honorific_LinkRepo");
            }
        }

        internal static string Settings_Integrations_Honorific_LinkAuthor {
            get {
                return Get("Settings_Integrations_Honorific_LinkAuthor");
            }
        }

        internal static string Settings_Integrations_ComingSoon_SectionHeader {
            get {
                return Get("Settings_Integrations_ComingSoon_SectionHeader");
            }
        }

        internal static string Settings_Integrations_ComingSoon_Intro {
            get {
                return Get("Settings_Integrations_ComingSoon_Intro");
            }
        }

        internal static string Settings_Integrations_ComingSoon_ContextMenu_Title {
            get {
                return Get("Settings_Integrations_ComingSoon_ContextMenu_Title");
            }
        }

        internal static string Settings_Integrations_ComingSoon_ContextMenu_Description {
            get {
                return Get("Settings_Integrations_ComingSoon_ContextMenu_Description");
            }
        }

        internal static string Settings_Integrations_ComingSoon_Notifications_Title {
            get {
                return Get("Settings_Integrations_ComingSoon_Notifications_Title");
            }
        }

        internal static string Settings_Integrations_ComingSoon_Notifications_Description {
            get {
                return Get("Settings_Integrations_ComingSoon_Notifications_Description");
            }
        }

        internal static string Settings_Integrations_ComingSoon_RPStatus_Title {
            get {
                return Get("Settings_Integrations_ComingSoon_RPStatus_Title");
            }
        }

        internal static string Settings_Integrations_ComingSoon_RPStatus_Description {
            get {
                return Get("Settings_Integrations_ComingSoon_RPStatus_Description");
            }
        }

        internal static string Settings_Integrations_ComingSoon_ExtraChat_Title {
            get {
                return Get("Settings_Integrations_ComingSoon_ExtraChat_Title");
            }
        }

        internal static string Settings_Integrations_ComingSoon_ExtraChat_Description {
            get {
                return Get("Settings_Integrations_ComingSoon_ExtraChat_Description");
            }
        }

        internal static string Settings_Integrations_ComingSoon_QuickDM_Title {
            get {
                return Get("Settings_Integrations_ComingSoon_QuickDM_Title");
            }
        }

        internal static string Settings_Integrations_ComingSoon_QuickDM_Description {
            get {
                return Get("Settings_Integrations_ComingSoon_QuickDM_Description");
            }
        }

        internal static string Settings_Integrations_GotAnIdea_SectionHeader {
            get {
                return Get("Settings_Integrations_GotAnIdea_SectionHeader");
            }
        }

        internal static string Settings_Integrations_GotAnIdea_Body {
            get {
                return Get("Settings_Integrations_GotAnIdea_Body");
            }
        }

        internal static string Settings_Integrations_GotAnIdea_LinkLabel {
            get {
                return Get("Settings_Integrations_GotAnIdea_LinkLabel");
            }
        }

        internal static string ChatHeader_HonorificTitle_Tooltip {
            get {
                return Get("ChatHeader_HonorificTitle_Tooltip");
            }
        }

        internal static string DbViewer_FullTextToggle {
            get {
                return Get("DbViewer_FullTextToggle");
            }
        }

        internal static string DbViewer_FullTextToggle_Hint_Indexing {
            get {
                return Get("DbViewer_FullTextToggle_Hint_Indexing");
            }
        }

        internal static string DbViewer_FullTextToggle_Hint_PhraseMode {
            get {
                return Get("DbViewer_FullTextToggle_Hint_PhraseMode");
            }
        }

        internal static string Settings_QuickPicker_Tooltip {
            get {
                return Get("Settings_QuickPicker_Tooltip");
            }
        }
        
        internal static string InputBar_InsertSymbol_Tooltip {
            get {
                return Get("InputBar_InsertSymbol_Tooltip");
            }
        }
        
        internal static string InputBar_Settings_Tooltip {
            get {
                return Get("InputBar_Settings_Tooltip");
            }
        }
        
        internal static string InputBar_HideChat_Tooltip {
            get {
                return Get("InputBar_HideChat_Tooltip");
            }
        }
        
        internal static string InputBar_PopIn_Tooltip {
            get {
                return Get("InputBar_PopIn_Tooltip");
            }
        }
        
        internal static string Settings_QuickPicker_Themes_Header {
            get {
                return Get("Settings_QuickPicker_Themes_Header");
            }
        }
        
        internal static string Settings_QuickPicker_Tabs_Header {
            get {
                return Get("Settings_QuickPicker_Tabs_Header");
            }
        }
        
        internal static string Settings_ThemeAndLayout_ReduceMotion_Name {
            get {
                return Get("Settings_ThemeAndLayout_ReduceMotion_Name");
            }
        }
        
        internal static string Settings_ThemeAndLayout_ReduceMotion_Description {
            get {
                return Get("Settings_ThemeAndLayout_ReduceMotion_Description");
            }
        }
        
        internal static string FailedTell_Notification_Generic {
            get {
                return Get("FailedTell_Notification_Generic");
            }
        }
        
        internal static string FailedTell_Notification_Named {
            get {
                return Get("FailedTell_Notification_Named");
            }
        }
        
        internal static string Settings_Chat_NotifyFailedTell_Name {
            get {
                return Get("Settings_Chat_NotifyFailedTell_Name");
            }
        }
        
        internal static string Settings_Chat_NotifyFailedTell_Description {
            get {
                return Get("Settings_Chat_NotifyFailedTell_Description");
            }
        }
        
        internal static string Tabs_NotificationSound_Enable_Name {
            get {
                return Get("Tabs_NotificationSound_Enable_Name");
            }
        }
        
        internal static string Tabs_NotificationSound_Description {
            get {
                return Get("Tabs_NotificationSound_Description");
            }
        }
        
        internal static string Tabs_NotificationSound_Option {
            get {
                return Get("Tabs_NotificationSound_Option");
            }
        }
        
        internal static string Tabs_NotificationSound_Preview {
            get {
                return Get("Tabs_NotificationSound_Preview");
            }
        }
        
        internal static string Tabs_NotificationSound_CustomOption {
            get {
                return Get("Tabs_NotificationSound_CustomOption");
            }
        }
        
        internal static string Tabs_Close_MenuItem {
            get {
                return Get("Tabs_Close_MenuItem");
            }
        }
        
        internal static string Tabs_Close_UnpinFirst {
            get {
                return Get("Tabs_Close_UnpinFirst");
            }
        }
        
        internal static string Tabs_Close_LastTab {
            get {
                return Get("Tabs_Close_LastTab");
            }
        }

        internal static string ChatLog_ScrollToBottom_Tooltip {
            get {
                return Get("ChatLog_ScrollToBottom_Tooltip");
            }
        }

        internal static string ChatLog_Insert_MapFlag {
            get {
                return Get("ChatLog_Insert_MapFlag");
            }
        }

        internal static string ChatLog_Insert_ItemLink {
            get {
                return Get("ChatLog_Insert_ItemLink");
            }
        }

        internal static string Settings_Chat_NotifyPluginDisclosure_Name {
            get {
                return Get("Settings_Chat_NotifyPluginDisclosure_Name");
            }
        }
        
        internal static string Settings_Chat_NotifyPluginDisclosure_Description {
            get {
                return Get("Settings_Chat_NotifyPluginDisclosure_Description");
            }
        }
        
        internal static string ChatInput_PluginDisclosure_Warning {
            get {
                return Get("ChatInput_PluginDisclosure_Warning");
            }
        }
        
        internal static string Settings_Chat_WorldSuffix_Name {
            get {
                return Get("Settings_Chat_WorldSuffix_Name");
            }
        }
        
        internal static string Settings_Chat_WorldSuffix_Description {
            get {
                return Get("Settings_Chat_WorldSuffix_Description");
            }
        }
        
        internal static string Settings_Chat_NameForm_Name {
            get {
                return Get("Settings_Chat_NameForm_Name");
            }
        }
        
        internal static string Settings_Chat_NameForm_Description {
            get {
                return Get("Settings_Chat_NameForm_Description");
            }
        }
        
        internal static string NameDisplay_WorldSuffix_Never {
            get {
                return Get("NameDisplay_WorldSuffix_Never");
            }
        }
        
        internal static string NameDisplay_WorldSuffix_OtherWorldOnly {
            get {
                return Get("NameDisplay_WorldSuffix_OtherWorldOnly");
            }
        }
        
        internal static string NameDisplay_WorldSuffix_Always {
            get {
                return Get("NameDisplay_WorldSuffix_Always");
            }
        }
        
        internal static string NameDisplay_NameForm_Full {
            get {
                return Get("NameDisplay_NameForm_Full");
            }
        }
        
        internal static string NameDisplay_NameForm_FirstNameOnly {
            get {
                return Get("NameDisplay_NameForm_FirstNameOnly");
            }
        }
        
        internal static string NameDisplay_NameForm_Initials {
            get {
                return Get("NameDisplay_NameForm_Initials");
            }
        }
        
        internal static string Settings_ThemeAndLayout_WindowOpacityInactive_Name {
            get {
                return Get("Settings_ThemeAndLayout_WindowOpacityInactive_Name");
            }
        }
        
        internal static string Settings_ThemeAndLayout_WindowOpacityInactive_Description {
            get {
                return Get("Settings_ThemeAndLayout_WindowOpacityInactive_Description");
            }
        }
        
        internal static string Settings_General_CustomSoundVolume_Name {
            get {
                return Get("Settings_General_CustomSoundVolume_Name");
            }
        }

        internal static string Settings_General_CustomSoundVolume_Description {
            get {
                return Get("Settings_General_CustomSoundVolume_Description");
            }
        }

        internal static string Settings_Section_Input {
            get {
                return Get("Settings_Section_Input");
            }
        }

        internal static string Settings_Section_Sound {
            get {
                return Get("Settings_Section_Sound");
            }
        }

        internal static string Settings_Section_Language {
            get {
                return Get("Settings_Section_Language");
            }
        }

        internal static string Settings_Section_Performance {
            get {
                return Get("Settings_Section_Performance");
            }
        }

        internal static string Settings_Section_Sound_TabsHint {
            get {
                return Get("Settings_Section_Sound_TabsHint");
            }
        }

        internal static string Settings_Section_Messages {
            get {
                return Get("Settings_Section_Messages");
            }
        }
        
        internal static string Settings_Section_InputPreview {
            get {
                return Get("Settings_Section_InputPreview");
            }
        }
        
        internal static string Settings_Section_AutoTellTabs {
            get {
                return Get("Settings_Section_AutoTellTabs");
            }
        }
        
        internal static string Settings_Section_Fonts {
            get {
                return Get("Settings_Section_Fonts");
            }
        }
        
        internal static string Settings_Section_Theme {
            get {
                return Get("Settings_Section_Theme");
            }
        }
        
        internal static string Settings_Section_WindowStyle {
            get {
                return Get("Settings_Section_WindowStyle");
            }
        }
        
        internal static string Settings_Section_Timestamps {
            get {
                return Get("Settings_Section_Timestamps");
            }
        }
        
        internal static string Settings_Section_Animations {
            get {
                return Get("Settings_Section_Animations");
            }
        }
        
        internal static string Settings_Section_Hide {
            get {
                return Get("Settings_Section_Hide");
            }
        }
        
        internal static string Settings_Section_InactivityHide {
            get {
                return Get("Settings_Section_InactivityHide");
            }
        }
        
        internal static string Settings_Section_Frame {
            get {
                return Get("Settings_Section_Frame");
            }
        }
        
        internal static string Settings_Section_Tab_Channels {
            get {
                return Get("Settings_Section_Tab_Channels");
            }
        }
        
        internal static string Settings_Section_Tab_Display {
            get {
                return Get("Settings_Section_Tab_Display");
            }
        }
        
        internal static string Settings_Section_Tab_Notification {
            get {
                return Get("Settings_Section_Tab_Notification");
            }
        }
        
        internal static string Settings_Section_Tab_Input {
            get {
                return Get("Settings_Section_Tab_Input");
            }
        }
        
        internal static string Settings_Section_Tab_PopOut {
            get {
                return Get("Settings_Section_Tab_PopOut");
            }
        }
        
        internal static string Settings_Section_Tab_Volume_AllTabsHint {
            get {
                return Get("Settings_Section_Tab_Volume_AllTabsHint");
            }
        }
        
        internal static string Settings_Section_Extensions {
            get {
                return Get("Settings_Section_Extensions");
            }
        }
        
        internal static string Settings_Section_PluginInfo {
            get {
                return Get("Settings_Section_PluginInfo");
            }
        }
        
        internal static string Settings_Section_Project {
            get {
                return Get("Settings_Section_Project");
            }
        }
        
        internal static string Settings_Section_Translators {
            get {
                return Get("Settings_Section_Translators");
            }
        }
        
        internal static string Settings_Section_Changelog {
            get {
                return Get("Settings_Section_Changelog");
            }
        }
    }
}
