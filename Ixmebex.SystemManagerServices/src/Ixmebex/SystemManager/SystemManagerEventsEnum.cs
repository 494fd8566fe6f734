/*
 * Gives each supervisor event a fixed numeric code between 10000 and 10999, so codes stay stable
 * when members are reordered or added.
 */
namespace Ixmebex.SystemManager
{
    public enum SystemManagerEventsEnum
    {
        #region events 10000 to 10999 with numbers allocated

        /// <summary>
        /// event raised when all system component have been started; used for automated testing
        /// </summary>
        eAllSysCompStarted = 10000,
        /// <summary>
        /// event raised when a system component has been started; used for automated testing
        /// </summary>
        eComponentStarted = 10001,
        /// <summary>
        /// the indicate failure of the system manager for the specified component to be added
        /// </summary>
        eComponentNotAvail = 10002,
        /// <summary>
        /// Values are set explicitly, so any new member must pick an unused number in this range or
        /// it will share a code with an existing event.
        /// </summary>
        eCtrlShiftDownLoad = 10003,
        eCtrlShiftDownSave = 10004,
        eAutoLoadLastJob = 10005,
        /// <summary>
        /// an exception was raised while saving the job; it will not have been saved; it will be helpful if we ask the user to send us the resulting log
        /// </summary>
        eUnableToSaveJob = 10006,
        /// <summary>
        /// an exception was raised on System Manager Startup while trying to access the security key; the File has been ignored
        /// </summary>
        eUnableToAccessSecurityKey = 10007,
        /// <summary>
        /// template data replaced job data
        /// </summary>
        eCreatedNewJobFromTemplate = 10008,
        eSavedJobTemplateData = 10009,
        eClosedJob = 10010,
        eCreatedNewBlankJob = 10011,
        eUpdatedLoadingJobWithTemplateChanges = 10012,
        /// <summary>
        /// Corrupt-job codes are split by outcome: listing failed, loading fell back to the backup,
        /// no backup existed, or a listed job was replaced by its backup.
        /// </summary>
        eUnableToListCorruptJob = 10013,
        eUnableToLoadCorruptJob_TheBackupWasLoaded = 10014,
        eUnableToLoadCorruptJob_NoBackupAvailable = 10015,
        eCorruptInJobsListReplacedWithBackup = 10016,
        /// <summary>
        /// Numbering jumps from 10016 to 10022, so casting 10017 to 10021 to this enum gives an
        /// unnamed value.
        /// </summary>
        eBecomeMasterSelectedByUser = 10022,
        eMasterReceivedBecomeMasterRequestFromSlave = 10023,
        eRemoteMasterSlaveStateChanged = 10024,
        eLocalMasterSlaveStateChanged = 10025,
        eJobSaveXMLFail = 10026,
        eJobSaveXMLFailSetSecurity = 10027,
        /// <summary>
        /// No member takes 10028.
        /// </summary>
        eJobSavedSuccessfully = 10029,
        eTemplateReplaced = 10030,

        #endregion
    }
}
