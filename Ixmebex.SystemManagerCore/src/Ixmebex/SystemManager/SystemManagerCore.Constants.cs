/*
 * The system manager core's fixed texts: the names of its notification delegates, the resource
 * monitor it starts beside itself (with its control file and arguments), the patches list and the
 * version formats and file patterns it is built from, and its Windows event log messages.
 */
namespace Ixmebex.SystemManager
{
    public partial class SystemManagerCore
    {
        private const string JOB_SAVE_REQUEST_DELEGATE_NAME = "SystemManagerCore.JobSaveRequest";
        private const string AUTHENTICATION_CHANGED_DELEGATE_NAME = "SystemManagerCore.AuthenticationChanged";
        private const string RESERVED_DELEGATE_NAME = "SystemManagerCore.Reserved";

        private const string COMPONENTS_RESOURCE_MONITOR_NAME = "_SN_ResourceMonitor";
        private const string COMPONENTS_RESOURCE_MONITOR_CONTROL_FILE = "Common\\Config\\ResourceMonitorControl.xml";
        private const string SMC_PICKLOG_JACKET_REGEX_COMMAND = "jacket";
        /// <summary>
        /// The monitor's arguments: the product it logs for, and that it starts a new performance log.
        /// </summary>
        private static readonly string SMC_ALERT_XML = " " + ProductSettings.InstallName + " CreateNewPerflog";
        private const string SEMC_PATH_SEPARATOR = "\\";
        private const string SEMC_EXE_EXTENSION = ".exe";

        private const string PATCHES_FILE_NAME = "Patches.txt";
        private const string NO_PATCHES_MESSAGE = "No patches installed";
        private const string PATCH_VERSION_PREFIX = " (";
        private const string PATCH_VERSION_SUFFIX = ")";
        private const string VERSION_SEPARATOR = ".";
        private const string VERSION_PART_FORMAT = "D2";
        private const string COMPANY_NAME = "Ixmebex";
        private const string LIBRARY_SEARCH_PATTERN = "*.dll";
        private const string EXECUTABLE_SEARCH_PATTERN = "*.exe";
        private const string PLUGIN_FOLDER = "\\Plugins";
        private const string PLUGIN_SEARCH_PATTERN = "*.dll";

        private const string SEMC_ENTRY_LOG_MSG = "SystemManagerCore: ";
        private const string SEMC_LOG_MSG_REDUNDANT_STATE = "SystemManagerCore: dual redundant state ";
        private const string SEMC_LOG_MSG_LOAD_JOB = "SystemManagerCore: loading the last job";
        private const string SEMC_ERROR_LOG_MSG_NO_RED_MGR = "SystemManagerCore: no dual redundant manager";
        private const string SEMC_LOG_MSG_NO_REDUNDANCY = "SystemManagerCore: product does not support redundancy";
        private const string SEMC_ERROR_LOG_MSG_NO_JOB_MGR = "SystemManagerCore: no job file manager";
        private const string SEMC_LOG_MSG_START_RESOURCE_MONITOR = "SystemManagerCore: starting the resource monitor system";
        private const string SEMC_LOG_MSG_FAILED_TO_CREATE_SMS = "SystemManagerCore: failed to create the security manager";
        private const string SEMC_LOG_MSG_DO_NOT_LOAD_JOB = "SystemManagerCore: started for a new job, the last job is not loaded";
        private const string SEMC_LOG_MSG_CONTROL_SHIFT_PRESSED = "SystemManagerCore: Control and Shift held, the last job is not loaded";
        private const string SEMC_LOG_MSG_LAST_JOB_FOUND = "SystemManagerCore: last job found";
        private const string SEMC_LOG_MSG_NO_JOB_FOUND = "SystemManagerCore: no last job found";
        private const string SEMC_LOG_MSG_INITIALISE_JOB_FAILED = "SystemManagerCore: initialising the job failed";
        private const string SEMC_LOG_MSG_STARTING = "starting";
        private const string SEMC_LOG_MSG_STARTED = "started";
        private const string SEMC_LOG_MSG_WRITE_CONTROL_FILE_FAILED = "SystemManagerCore: writing the resource monitor control file failed";
        private const string SEMC_LOG_MSG_CONTROL_FILE_DELETED = "SystemManagerCore: resource monitor control file deleted";
        private const string SEMC_LOG_MSG_DELETE_CONTROL_FILE_FAILED = "SystemManagerCore: deleting the resource monitor control file failed";
    }
}
