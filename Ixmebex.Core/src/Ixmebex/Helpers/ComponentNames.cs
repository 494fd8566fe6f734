/*
 * The names the suite's components are archived under in a job file, and the element and
 * attribute names the job file shares between them.
 */
namespace Ixmebex.Helpers
{
    public static class ComponentNames
    {
        public const string SystemManagerCoreName = "SystemManagerCore";
        public const string TrackerCoreName = "TrackerCore";
        public const string DeviceManagerCoreName = "DeviceManagerCore";
        public const string SchedulerCoreName = "SchedulerCore";
        public const string LoggerCoreName = "Ixmebex.NLogger.LoggerCore";
        public const string LoggerAdminName = "Ixmebex.NLogger.Admin.LoggerAdmin";
        public const string EnvironmentalManagerName = "EnvironmentalManager";
        public const string FilterManagerName = "FilterManager";
        public const string ObservationManagerName = "ObservationManager";
        public const string ReferenceFrameManagerName = "ReferenceFrameManager";

        public const string JOBDETAILS_ELEMENT = "JobDetails";
        public const string JOBUID_ELEMENT = "UID";
        public const string s_sUISettingsXMLElementName = "UISettings";
        public const string VERSION_ATTRIBUTE = "Version";
        public const string sCONFIGNAME_ATTRIBUTE = "Name";
        public const string s_sDESCRIPTION_ATTRIBUTE = "Description";
        public const string sCreatedFromTemplateAttributeName = "CreatedFromTemplate";
    }
}
