/*
 * Builds and decodes the AD command. In its plain form it asks the unit for its serial number; in
 * its addressed form it assigns the unit an address. A successful reply writes the serial number
 * into TransceiverID, and for the addressed form also writes the head size and Address into the
 * transceiver's current settings, which later commands read. The first constructor gives the plain
 * form and the second the addressed form, and an m_nAddress of -1 is what tells them apart in
 * every method below.
 */
using System;
using System.Text.RegularExpressions;

using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.TCVRs.GDT.FirmwareDownload;

namespace Devices
{
    /// <summary>
    /// Command to set the address of a ROV 5.
    /// </summary>
    [Serializable]
    public class AD_Command : GDT_Command, IDisposable
    {
        /// <summary>
        /// Address to set, or -1 to request the serial number.
        /// </summary>
        private int m_nAddress;

        /// <summary>
        /// Address command constructor.
        /// </summary>
        /// <param name="GDTTransceiver">TCM5 Transceiver with which to execute the command.</param>
        public AD_Command(Transceiver_GDT GDTTransceiver)
            : base(GDTTransceiver)
        {
            // -1 selects the plain query form in CreateCommand, PublishCommandInformation and
            // DecodeReply.
            m_nAddress = -1;
            m_bCheckAddress = false;
        }

        /// <summary>
        /// Address command constructor.
        /// </summary>
        /// <param name="GDTTransceiver">TCM5 Transceiver with which to execute the command.</param>
        /// <param name="nAddress">Address to set on the TCM5.</param>
        public AD_Command(Transceiver_GDT GDTTransceiver, int nAddress)
            : base(GDTTransceiver)
        {
            m_nAddress = -1;

            if( m_nAddress != 65535 )
                m_nAddress = nAddress;

            m_bCheckAddress = false;
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }


        #endregion


        /// <summary>
        /// Set-up to publish summary of command.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            if (m_nAddress == -1)
                PublishCommandEvent(DeviceEvents.RequestingSerialNumberEvent, string.Empty);
            else
                PublishCommandEvent(DeviceEvents.SettingAddress, m_nAddress.ToString());            
        }

        /// <summary>
        /// Create an Address command.
        /// </summary>
        /// <returns>Address command appropriate to this instance</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            // ROVNAV5 transceivers get a longer addressed form that repeats the address. For
            // TransceiverID "1234" and address 3 it reads <AD;S1234A3P1A3B2> before byte stuffing,
            // while other transceivers get <AD;S1234A3>; the plain form is the same for both.
            if (this.GetTransceiver() is Transceiver_ROVNAV5)
            {
                if (m_nAddress == -1)
                {
                    sCommand = m_DataFormatter.ByteStuff(string.Format("<AD;>"), true);
                }
                else
                {
                    sCommand = m_DataFormatter.ByteStuff(string.Format("<AD;S{0}A{1}P1A{1}B2>", GetTransceiver().GetCurrentSettings().TransceiverID,m_nAddress), true);  
                }
            }
            else
            {
                if (m_nAddress == -1)
                {
                    sCommand = m_DataFormatter.ByteStuff(string.Format("<AD;>"), true);
                }
                else
                {
                    sCommand = m_DataFormatter.ByteStuff(string.Format("<AD;S{0}A{1}>", GetTransceiver().GetCurrentSettings().TransceiverID, m_nAddress), true);
                }
            }
            
            return sCommand;
        }

        /// <summary>
        /// Decode the response to this command.
        /// </summary>
        /// <param name="sReply">Reply to this command.</param>
        /// <returns>True or False indicating command successfully executed.</returns>
        protected override bool DecodeReply(string sReply)
        {
            bool IsMatched = false;

            // A null or empty reply fails without touching any settings.
            if ((sReply != null) && (sReply != string.Empty))
            {
                if (ADReplyParser.IsMatch(sReply))
                {
                    Match match = ADReplyParser.Match(sReply);

                    if (match != null)
                    {
                        Transceiver_GDT GDTTransceiver = this.GetTransceiver();

                        if (GDTTransceiver != null)
                        {
                            int nAddress = -1;
                            int nSerialNumber = -1;
                            string sModel = string.Empty;

                            // Both the serial number (one to five digits) and the address must
                            // parse; an empty address field makes TryParse fail and the reply is
                            // rejected.
                            if (int.TryParse(match.Groups["DeviceSerialNumber"].Value, out nSerialNumber) && int.TryParse(match.Groups["Address"].Value, out nAddress))
                            {
                                // Stored for both forms, even when the checks below then reject
                                // the reply, so the plain query is how TransceiverID gets its
                                // value before an addressed AD is built.
                                GDTTransceiver.GetCurrentSettings().TransceiverID = nSerialNumber.ToString();
                                
                                // The addressed form accepts only a reply whose address is above
                                // 0; for <AD;S1234A3> the head size for serial 1234 and address 3
                                // are stored.
                                if (nAddress > 0 && m_nAddress != -1)
                                {
                                    // A serial number of 65535 raises the high-priority address
                                    // alarm and the command fails; any other serial clears that
                                    // alarm.
                                    if (nSerialNumber != 65535)
                                    {
                                        GDTTransceiver.GetCurrentSettings().HeadSize = GDTTransceiverConstants.GetTransceiverHeadSize(nSerialNumber);
                                        GDTTransceiver.GetCurrentSettings().Address = nAddress;
                                        GDTTransceiver.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TransceiverAddressAlarm, Ixmebex.Communication.DeviceAlarmState.Off);
                                        IsMatched = true;
                                    }
                                    else
                                    {
                                        GDTTransceiver.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TransceiverAddressAlarm, Ixmebex.Communication.DeviceAlarmState.OnHighPriority);
                                    }
                                }
                                else if(nAddress >= 0 && m_nAddress == -1)
                                {
                                    IsMatched = true;
                                }
                                else
                                {
                                    IsMatched = false;
                                }
                            }
                        }
                    }
                }
            }

            return IsMatched;
        }

        /// <summary>
        /// The bracket classes accept '&lt;', '{' or '|' at either end and matching ignores case;
        /// AdditionalInfo takes whatever lies between the address digits and the closing bracket,
        /// such as P1A3B2.
        /// </summary>
        private static Regex ADReplyParser = new Regex(@"[<|{](?<Command>AD;)S(?<DeviceSerialNumber>[\d]{1,5})A(?<Address>\d*)(?<AdditionalInfo>.*)[>|}]",
             RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline);
    }
}
