/*
 * The tool's user settings, kept between runs in the user's configuration file: the folder last
 * used to open or save calibration files and reports.
 */
using System.Configuration;

namespace CASIUS6.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_Default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_Default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastFilePath
        {
            get { return (string)this["LastFilePath"]; }
            set { this["LastFilePath"] = value; }
        }
    }
}
