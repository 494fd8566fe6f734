/*
 * The user settings shared by every screen built on the base forms. ColourScheme is the index of
 * the day/night colour scheme, 0 being the darkest and ApplicationColours.MaxSchemes - 1 the
 * brightest; the base forms and controls listen to PropertyChanged and recolour themselves when it
 * changes. Values are kept per user by the settings provider and written by Save.
 */
using System.Configuration;

namespace Ixmebex.UIControls.Properties
{
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_Default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_Default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("4")]
        public int ColourScheme
        {
            get { return (int)this["ColourScheme"]; }
            set { this["ColourScheme"] = value; }
        }
    }
}
