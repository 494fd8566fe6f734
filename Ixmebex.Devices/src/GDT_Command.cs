/*
 * Base class for transceiver commands. Execute publishes command information, builds the frame
 * through CreateCommand, and sends it with the timeout, holdoff and address-check settings held in
 * the protected fields. When a reply is expected, the received bytes are decoded as text and
 * passed to DecodeReply. Subclasses override those three hooks and adjust the fields in their
 * constructors. The class also offers a reply validity check and a mnemonic-to-channel-type
 * mapping that parsers use.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using System;
using Ixmebex.TCVRs.GDT.FirmwareDownload;

    #region GDT_Command

    [Serializable]
    public partial class GDT_Command : Command
	{
		#region Protected Fields

		/// <summary>
		/// Passed unchanged to TransmitReceive; stays 0 unless a subclass sets it.
		/// </summary>
		protected int m_nHoldoff;
		/// <summary>
		/// Replaced through the out argument on every Execute.
		/// </summary>
		protected DataBuffer m_ReplyBuffer;
		protected Transceiver_GDT m_GDTTransceiver;
		protected DataFormatters m_DataFormatter;
		/// <summary>
		/// These defaults apply to every transmission unless a subclass changes them; for example,
		/// IR_Command lowers the timeout to 1000.
		/// </summary>
		protected bool m_bCheckAddress = true;
		protected bool m_bExpectsReply = true;
		protected int m_nTimeout = 5000;

		#endregion

		#region Constructors

        /// <summary>
        /// Leaves both the transceiver and the formatter null; Execute then returns false without
        /// sending anything.
        /// </summary>
        public GDT_Command()
        {
            m_GDTTransceiver = null;
            m_DataFormatter = null;
        }

		public GDT_Command(Transceiver_GDT GDTTransceiver)
		{
			m_GDTTransceiver = GDTTransceiver;

			m_DataFormatter = new DataFormatters();

		}

		#endregion

		#region Transceiver

		public Transceiver_GDT GetTransceiver()
		{
			return m_GDTTransceiver;
		}

		/// <summary>
		/// The setter keeps the value only if it is a Transceiver_GDT; any other ITransceiver
		/// stores null.
		/// </summary>
		public ITransceiver Transceiver
		{
			get
			{
                return m_GDTTransceiver as ITransceiver;
			}

            set
            {
                m_GDTTransceiver = value as Transceiver_GDT;
            }
        }

		#endregion

		#region Checksum

		public bool ValidChecksum(string sReply, string sChecksum)
		{
			return false;
		}

		#endregion

		#region Command Content

		protected virtual void PublishCommandInformation()
		{

		}

		/// <summary>
		/// Publishes only when the transceiver is also a Device_Base. An empty or null sParams
		/// selects the overload without parameters.
		/// </summary>
		protected void PublishCommandEvent(DeviceEvents eDeviceEvent, string sParams = "")
		{
			if (GetTransceiver() != null)
			{
				Device_Base tcvr = this.GetTransceiver() as Device_Base;
				if (tcvr != null)
				{
					if (string.IsNullOrEmpty(sParams) == false)
					{
						tcvr.PublishEvent(eDeviceEvent, sParams);
					}
					else
					{
						tcvr.PublishEvent(eDeviceEvent);
					}
				}
			}
		}

		#region Command Execution

		/// <summary>
		/// Success needs a transceiver and a successful transmit and receive. When a reply is
		/// expected, it also needs a non-null buffer that DecodeReply accepts.
		/// </summary>
		public override bool Execute()
		{
			bool bSuccess = false;

			Transceiver_GDT GDTTransceiver = GetTransceiver();
			if (GDTTransceiver != null)
			{
				PublishCommandInformation();

				if (GDTTransceiver.TransmitReceive(CreateCommand(), m_nTimeout, 0, out m_ReplyBuffer, m_nHoldoff, m_bCheckAddress, InstrumentTime.MinValue, false) == true)
				{
					if (m_bExpectsReply == true)
					{
						if (m_ReplyBuffer != null)
						{
							// Bytes are turned into text with the system default code page before
							// parsing.
							bSuccess = DecodeReply(System.Text.Encoding.Default.GetString(m_ReplyBuffer.GetDataAsArray()));
						}
					}
					else
					{
						bSuccess = true;
					}
				}
			}

			return bSuccess;
		}

		protected virtual string CreateCommand()
		{
			return string.Empty;
		}

		protected virtual bool DecodeReply(string sReply)
		{
			return true;
		}

        /// <summary>
        /// A reply is valid only if it is non-empty, contains both { and }, and ends in four hex
        /// digits that ChecksumChecker.SUM accepts.
        /// </summary>
        public static bool IsValidGDTReply(string sReply)
        {
            if (string.IsNullOrEmpty(sReply) == true)
                return false;

            if (sReply.Contains("{") == false)
                return false;

            if (sReply.Contains("}") == false)
                return false;

            if (ChecksumChecker.SUM(sReply, @"[A-Fa-f0-9]{4}\z") == false)
                return false;

            return true;
        }

        #endregion

        #endregion

        /// <summary>
        /// The checks run in order and use Contains, so MCR, MCI and MII must be tested before M,
        /// and VR before V. Examples: CMII maps to the individual interrogate type; CB contains no
        /// M and maps to HPRChannel; VR picks the OBC or SST reply type from the flag; anything
        /// unmatched falls back to Channel.
        /// </summary>
        protected static Type GetChannelTypeFromMnemonic(string sMnemonic, bool IsScoutSystem)
        {
            Type type = null;

            // Wideband
            if (sMnemonic.Contains("MCR"))
                type = typeof(WidebandCommonReplyChannel);
            else if (sMnemonic.Contains("MCI"))
                type = typeof(WidebandCommonInterrogateChannel);
            else if (sMnemonic.Contains("MII"))
                type = typeof(WidebandIndividualInterrogateChannel);
            else if (sMnemonic.Contains("M"))
                type = typeof(WidebandIndividualReplyChannel);

            // Narrowband
            else if (sMnemonic.Contains("B"))
            {
                type = typeof(HPRChannel);
            }
            else if (sMnemonic.Contains("VR"))
            {
                if (IsScoutSystem)
                    type = typeof(OBCReplyChannel);
                else
                    type = typeof(SSTReplyChannel);
            }
            else if (sMnemonic.Contains("V"))
            {
                if (IsScoutSystem)
                    type = typeof(OBCInterrogateChannel);
                else
                    type = typeof(SSTInterrogateChannel);
            }
            else
                type = typeof(Channel);

            return type;
        }
    }

	#endregion
