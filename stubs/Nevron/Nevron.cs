/*
 * Stand-in for the chart library's licence registration (not available here). The licence text
 * is kept and nothing is checked: the stand-in charts need no licence.
 */
namespace Nevron
{
    public class NLicense
    {
        public NLicense(string sKey)
        {
            Key = sKey;
        }

        public string Key { get; }
    }

    public class NLicenseManager
    {
        public static NLicenseManager Instance { get; } = new NLicenseManager();

        public NLicense License { get; private set; }
        public bool LockLicense { get; set; }

        public void SetLicense(NLicense license)
        {
            if (!LockLicense) License = license;
        }
    }
}
