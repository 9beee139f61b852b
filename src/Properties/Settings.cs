/*
 * Keeps the user's choices in per-user settings: layout, grid or HTML list, sort, search index,
 * splitter positions and tab set. Three read-only service addresses live in application settings.
 * Callers reach them through the one shared Default instance, and changes last only after Save.
 */
using System.Configuration;

namespace torteNia.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from several threads are
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono's Save writes an empty value for each user setting that was not set: set them all first.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
            {
                // Reading a property that was never set loads its default, and writing that value
                // back marks it as set, so base.Save writes the default. Application-scoped
                // properties are skipped because they are read-only.
                if (property.Attributes[typeof(UserScopedSettingAttribute)] != null)
                    this[property.Name] = this[property.Name];
            }
            base.Save();
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UseGrid
        {
            get { return (bool)this["UseGrid"]; }
            set { this["UseGrid"] = value; }
        }

        /// <summary>
        /// SortedDataGridView stores 0 here after a column header click; the default is 1.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int SortType
        {
            get { return (int)this["SortType"]; }
            set { this["SortType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FirstUse
        {
            get { return (bool)this["FirstUse"]; }
            set { this["FirstUse"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsLayoutVertical
        {
            get { return (bool)this["IsLayoutVertical"]; }
            set { this["IsLayoutVertical"] = value; }
        }

        /// <summary>
        /// Defaults to 0.5 and is stored as a float, like the other two splitter settings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public float Splitter1DistanceH
        {
            get { return (float)this["Splitter1DistanceH"]; }
            set { this["Splitter1DistanceH"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public float Splitter2DistanceH
        {
            get { return (float)this["Splitter2DistanceH"]; }
            set { this["Splitter2DistanceH"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0.5")]
        public float Splitter2DistanceV
        {
            get { return (float)this["Splitter2DistanceV"]; }
            set { this["Splitter2DistanceV"] = value; }
        }

        /// <summary>
        /// Holds the name of a MedsListType member. SearchPanel and SettingsForm turn it back with
        /// Enum.Parse, which throws if the text names no member.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("UNI")]
        public string FindIn
        {
            get { return (string)this["FindIn"]; }
            set { this["FindIn"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowDescriptionInNewWindow
        {
            get { return (bool)this["ShowDescriptionInNewWindow"]; }
            set { this["ShowDescriptionInNewWindow"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("63")]
        public int MedsTabsVisible
        {
            get { return (int)this["MedsTabsVisible"]; }
            set { this["MedsTabsVisible"] = value; }
        }

        /// <summary>
        /// Application-scoped settings have only getters here, so the code can read them but never
        /// change them.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://updates.example/webService1/updateService")]
        public string LicenceServiceUrl
        {
            get { return (string)this["LicenceServiceUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://update2.vendor.example/webService1/updateService")]
        public string UpdateServiceUrl
        {
            get { return (string)this["UpdateServiceUrl"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("http://ads.example/s/rennemex/")]
        public string InstallerUrl
        {
            get { return (string)this["InstallerUrl"]; }
        }
    }
}
