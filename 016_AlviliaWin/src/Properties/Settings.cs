/*
 * Gives typed access to per-user settings through ApplicationSettingsBase. Each property reads or
 * writes the base indexer under its own name and casts the stored value to its type. Values not
 * yet set come from the DefaultSettingValue attributes, so the bool casts get a parsed False
 * rather than null.
 */
namespace Alvilia.Win.Properties
{
    /// <summary>
    /// The desktop application's user settings (kept per user by the .NET settings store): the user library's
    /// name, the Skype-like window modes and the ids of the cached serializations.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// SettingsBase.Synchronized wraps the one shared instance so that access from several
        /// threads is synchronized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.SettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Knihovna
        {
            // The indexer key must match the property name, or the base class throws for an
            // unknown setting.
            get { return ((string)(this["Knihovna"])); }
            set { this["Knihovna"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AsSkypeFast
        {
            get { return ((bool)(this["AsSkypeFast"])); }
            set { this["AsSkypeFast"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AsSkypeSmall
        {
            get { return ((bool)(this["AsSkypeSmall"])); }
            set { this["AsSkypeSmall"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SerializaceCache
        {
            get { return ((string)(this["SerializaceCache"])); }
            set { this["SerializaceCache"] = value; }
        }
    }
}
