namespace Caprow.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8" +
        ".0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point DisplayPosition {
            get {
                return ((global::System.Drawing.Point)(this["DisplayPosition"]));
            }
            set {
                this["DisplayPosition"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FileSaveDirPath_iTunes {
            get {
                return ((string)(this["FileSaveDirPath_iTunes"]));
            }
            set {
                this["FileSaveDirPath_iTunes"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string FileSaveDirPath_No_iTunes {
            get {
                return ((string)(this["FileSaveDirPath_No_iTunes"]));
            }
            set {
                this["FileSaveDirPath_No_iTunes"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point DisplayPosition_Capture {
            get {
                return ((global::System.Drawing.Point)(this["DisplayPosition_Capture"]));
            }
            set {
                this["DisplayPosition_Capture"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600, 400")]
        public global::System.Drawing.Size ClientSize_Capture {
            get {
                return ((global::System.Drawing.Size)(this["ClientSize_Capture"]));
            }
            set {
                this["ClientSize_Capture"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VideoCompressorFilterName {
            get {
                return ((string)(this["VideoCompressorFilterName"]));
            }
            set {
                this["VideoCompressorFilterName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPreset {
            get {
                return ((string)(this["SelectedPreset"]));
            }
            set {
                this["SelectedPreset"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("515, 5")]
        public global::System.Drawing.Point btnClose_Position {
            get {
                return ((global::System.Drawing.Point)(this["btnClose_Position"]));
            }
            set {
                this["btnClose_Position"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("477, 6")]
        public global::System.Drawing.Point pbDragClient_Position {
            get {
                return ((global::System.Drawing.Point)(this["pbDragClient_Position"]));
            }
            set {
                this["pbDragClient_Position"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600, 400")]
        public global::System.Drawing.Size Size_Capture {
            get {
                return ((global::System.Drawing.Size)(this["Size_Capture"]));
            }
            set {
                this["Size_Capture"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://melretra.example/info.php?pf=w&sn=Caprow")]
        public string Support_URL {
            get {
                return ((string)(this["Support_URL"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAxRegistered {
            get {
                return ((bool)(this["IsAxRegistered"]));
            }
            set {
                this["IsAxRegistered"] = value;
            }
        }
    }
}
