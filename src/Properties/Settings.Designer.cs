namespace Newsbin.Remote.TestClient.Properties {
    /// <summary>
    /// The user settings of the window: the connection it last used and the "Use async calls" box.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IPAddress {
            get { return ((string)(this["IPAddress"])); }
            set { this["IPAddress"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Port {
            get { return ((string)(this["Port"])); }
            set { this["Port"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get { return ((string)(this["Password"])); }
            set { this["Password"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseAsync {
            get { return ((bool)(this["UseAsync"])); }
            set { this["UseAsync"] = value; }
        }
    }
}
