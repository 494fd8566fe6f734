/*
 * The navigation signal sets the interrogate/reply grid can show: the Wideband 2 signals (numbered
 * from 1) and the Wideband 2 Plus signals (numbered from 129).
 */
namespace WpfControlGrid
{
    public enum NavSignalType
    {
        NAV_WB2,
        NAV_WB2_Plus
    }
}
