/*
 * Holds one beacon's details read through the wand dongle for display and import: type, unique ID,
 * address, channels, turn-around time, frequency band, handle, last update, support status and
 * error states. The constructor fixes everything except the import mode, which callers may change
 * afterwards.
 */
namespace Jalderen.DeviceInterfaces.IWand.Data
{
    using Ixmebex.Acoustics.Interfaces;
    using Ixmebex.DeviceInterfaces.IWand.Enumerates;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.Helpers;

    using System.Collections.Generic;

    /// <summary>
    /// Provides assistance in displaying property details for an imported beacon.
    /// </summary>
    public class iWandBeaconPropertyContainer
    {
        /// <summary>
        /// Describes how this container was imported into iTools.
        /// </summary>
        private iWandImportMode m_eImportType = iWandImportMode.New;

        /// <summary>
        /// The type of beacon we're trying to manipulate.
        /// </summary>
        private readonly string m_sBeaconType = string.Empty;

        /// <summary>
        /// The unique identifier of the beacon.
        /// </summary>
        private readonly string m_sBeaconUID = string.Empty;

        private readonly string m_sBeaconAddress = string.Empty;

        private readonly string m_sBeaconIntChan = string.Empty;

        private readonly string m_sBeaconRepChan = string.Empty;

        private readonly string m_sBeaconTAT = string.Empty;

        private readonly Frequency_Band m_eFrequencyBand;

        private readonly long m_nHandle;

        private CommonTime m_LastUpdate = CommonTime.MinValue;

        private readonly Supported m_eSupported = Supported.YesConfigOK;

        /// <summary>
        /// Created here so the constructor's AddRange always has a list to fill.
        /// </summary>
        private List<ErrorStates> m_ErrorStatelist =
            new List<ErrorStates>();

        /// <summary>
        /// Initializes new instance of the class.
        /// </summary>
        public iWandBeaconPropertyContainer(
            iWandImportMode eiWandImportType,
            string sType, string sBeaconUID,
            string sAddress,
            string sinterogateChannel,
            string sReplyChannel,
            string sTAT,
            CommonTime lastUpdateTime,
            List<ErrorStates> errorStates,
            Supported eSupported,
            Frequency_Band eFrequencyBand,
            long nHandle)
        {
            // Assignments run in order, so a failure part-way leaves earlier fields set and later
            // ones at their initial values. For example, a null sAddress sets the type and unique
            // ID but leaves the address, channels and turn-around time empty, the update time at
            // MinValue and the support status at YesConfigOK.
            try
            {
                m_eImportType = eiWandImportType;
                m_sBeaconType = string.Copy(sType);
                m_sBeaconUID = string.Copy(sBeaconUID);
                m_sBeaconAddress = string.Copy(sAddress);
                m_sBeaconIntChan = string.Copy(sinterogateChannel);
                m_sBeaconRepChan = string.Copy(sReplyChannel);
                m_sBeaconTAT = string.Copy(sTAT);
                m_LastUpdate = lastUpdateTime;
                m_eSupported = eSupported;
                m_eFrequencyBand = eFrequencyBand;
                m_nHandle = nHandle;
                // AddRange copies the caller's entries, so later changes to errorStates do not
                // reach this container; a null list throws here.
                m_ErrorStatelist.AddRange(errorStates);
            }
            catch (System.Exception ex)
            {
                // The exception is logged and rethrown, so the caller never receives a partly
                // filled container.
                WindowsEvent.Log(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reflects how the beacon was imported into iTools.
        /// </summary>
        public iWandImportMode ImportType
        {
            get
            {
                return m_eImportType;
            }
            // The only member that can change after construction, letting a New entry be marked as
            // Update.
            set
            {
                m_eImportType = value;
            }
        }

        public string Type => m_sBeaconType;

        public string UniqueID => this.m_sBeaconUID;

        public string BeaconAddress => m_sBeaconAddress;

        public string InterrogateChannel => m_sBeaconIntChan;

        public string ReplyChannel => m_sBeaconRepChan;

        public string TurnAroundTime => m_sBeaconTAT;

        public Supported IsSupported => m_eSupported;

        public CommonTime LastUpdateTime => m_LastUpdate;

        /// <summary>
        /// Returns the internal list itself, so changes made through this property alter the
        /// container's error states.
        /// </summary>
        public List<ErrorStates> ErrorStates => m_ErrorStatelist;

        public Frequency_Band FrequencyBand => m_eFrequencyBand;

        public long Handle => m_nHandle;
    }
}
