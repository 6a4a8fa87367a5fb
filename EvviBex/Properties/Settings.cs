using System.Configuration;
using System.Drawing;

namespace EvviBex.Properties
{
    /// <summary>
    /// User settings, kept between runs in the user's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("1024, 720")]
        public Size FormSize
        {
            get { return (Size)this["FormSize"]; }
            set { this["FormSize"] = value; }
        }

        /// <summary>
        /// The imaging portal that every request in Internet goes to; set in EvviBex.exe.config.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(EvviBex.Classes.ServerSide.Website)]
        public string Website
        {
            get { return (string)this["Website"]; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ProxyAddress
        {
            get { return (string)this["ProxyAddress"]; }
            set { this["ProxyAddress"] = value; }
        }
    }
}
