/*
 * Queries a handheld wand either for the list of beacon records it holds or for one beacon's
 * stored data, as chosen by eWandGetMode. CreateCommand appends GIL, or GID or GRD plus the UID,
 * to the mnemonic, and DecodeReply sends the reply to the matching parser. A UID-list reply
 * refills this instance's list of CollectionMode entries. A data reply is run through the static
 * parsers of several other commands to build one LPTBeaconProperties. That record is merged into a
 * static list shared by every instance and read through ImportedBeacons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace TypeIVCommandSet {
    /// <summary>
    /// One entry of a UID-list reply: the beacon UID and two flags taken from the two lowest bits
    /// of its SyncToPC field.
    /// </summary>
    public struct CollectionMode {
        public string Uid;
        public bool SendGid;
        public bool SendGrd;

        public CollectionMode(string sUid, bool bSendGid, bool bSendGrd) {
            this.Uid = sUid;
            this.SendGid = bSendGid;
            this.SendGrd = bSendGrd;
        }
    }

    public class GWD_Command : _TypeIV_Command {
        private eWandGetMode m_eWandGetmode;
        private readonly List<CollectionMode> m_collectionInformation = new List<CollectionMode>();
        /// <summary>
        /// Each entry is 16 word characters: 8 for the UID, 4 for SyncFromPC and 4 for SyncToPC.
        /// Entries may sit back to back, because Matches resumes scanning at the end of the
        /// previous match.
        /// </summary>
        public static Regex GWDUIDListRegex = new Regex(@"(?<UID>\w{8})(?<SyncFromPC>\w{4})(?<SyncToPC>\w{4})", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.Multiline);
        /// <summary>
        /// Stays empty with the list constructor, so a GID or GRD command built from that instance
        /// carries no UID.
        /// </summary>
        private readonly string m_sUid = string.Empty;

        public GWD_Command(ITransceiver iTransceiver, string sUID, eWandGetMode eMode)
            : base(iTransceiver, null, true, CommandMode.Direct, 0) {
            m_eWandGetmode = eMode;
            m_bCheckAddress = false;
            m_sUid = sUID;
        }

        public GWD_Command(ITransceiver iTransceiver)
            : base(iTransceiver, null, true, CommandMode.Direct, 0) {
            // Clears the shared imported-beacon list, so beacons from earlier data imports are
            // dropped whenever a list-mode command is created.
            s__BeaconProperties.Clear();
            m_eWandGetmode = eWandGetMode.UIDList;
            m_bCheckAddress = false;
        }

        public eWandGetMode DataMode {
            get { return m_eWandGetmode; }
            set { m_eWandGetmode = value; }
        }

        protected override string GetCommandMnemonic() {
            return "<GWD:";
        }


        public override string CreateCommand() {
            string command = GetCommandMnemonic();

            switch (m_eWandGetmode) {
                case eWandGetMode.UIDList:
                    command += string.Format("GIL");
                    break;

                case eWandGetMode.DataFromiWAND:
                    command += string.Format("GID" + m_sUid);
                    break;

                case eWandGetMode.DataFromBeacon:
                    command += string.Format("GRD" + m_sUid);
                    break;
            }

            return command;
        }

        /// <summary>
        /// Always returns true. UID-list mode first clears the previous entries, and data mode
        /// ignores empty or FILENOT replies, so an unusable reply leaves empty or unchanged results
        /// rather than a failure.
        /// </summary>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp) {
            switch (this.m_eWandGetmode) {
                case eWandGetMode.UIDList:
                    this.ParseUIDList(sReply);
                    break;

                case eWandGetMode.DataFromBeacon:
                case eWandGetMode.DataFromiWAND:
                    ParseDataReply(sReply);
                    break;
            }
            return true;
        }

        protected void ParseUIDList(string sReply) {
            this.m_collectionInformation.Clear();
            if (GWDUIDListRegex.IsMatch(sReply)) {
                MatchCollection matches = GWDUIDListRegex.Matches(sReply);

                for (int nMatch = 0; nMatch < matches.Count; nMatch++) {
                    try {
                        string sUid = matches[nMatch].Groups["UID"].Value;
                        // SyncToPC is read as hex and split into bits, lowest bit first on
                        // little-endian hardware. For "0003" the value 3 sets bits 0 and 1, so
                        // SendGid and SendGrd are both true; "0002" sets only SendGrd. A non-hex
                        // field throws, is logged, and only that entry is skipped.
                        BitArray bitArray = new BitArray(BitConverter.GetBytes(ushort.Parse(matches[nMatch].Groups["SyncToPC"].Value, NumberStyles.HexNumber)));

                        if (!string.IsNullOrEmpty(sUid) && bitArray.Count > 0) {
                            this.m_collectionInformation.Add(new CollectionMode(sUid, bitArray[0], bitArray[1]));
                        }
                    }
                    catch (Exception exception) {
                        WindowsEvent.Log(exception);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by every GWD_Command and filled only by ParseDataReply. It survives across
        /// instances until the list constructor clears it.
        /// </summary>
        private static readonly List<LPTBeaconProperties> s__BeaconProperties = new List<LPTBeaconProperties>();

        public static void ParseDataReply(string sReply) 
        {
            if (string.IsNullOrEmpty(sReply) || sReply.Contains("FILENOT"))
            {
                return;
            }
            
            // Each static parser below reads its own part of the same reply into this one
            // properties object.
            LPTBeaconProperties newProperties = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(null);

            VS_Command.PopulateBeaconProperties(sReply, ref newProperties);
            FS_Command.PopulateBeaconProperties(sReply, ref newProperties, null);
            GWT_Command.PopulateBeaconProperties(sReply, ref newProperties);
            CS_Command.PopulateBeaconProperties(sReply, ref newProperties, null, false);
            SC_Command.PopulateBeaconProperties(sReply, ref newProperties, null);
            US_Command.PopulateBeaconProperties(sReply, ref newProperties);

            // M Band does not have an LED button. Only actuate with LM and L Band beacons.
            if (newProperties.Address.Value >= 1800 || newProperties.FrequencyBand != Frequency_Band.MF) {
                bool bUpdateExists = false;
                int nIndexUpdated = 0;

                // Finds a stored record with the same BeaconID by ordinal comparison; the scan
                // doesn't stop early, so if there are duplicates the highest index wins.
                for (int i = 0; i < s__BeaconProperties.Count; i++) {
                    if (string.CompareOrdinal(s__BeaconProperties[i].BeaconID, newProperties.BeaconID) == 0) {
                        bUpdateExists = true;
                        nIndexUpdated = i;
                    }
                }

                if (!bUpdateExists) {
                    s__BeaconProperties.Add(newProperties);
                }
                else {
                    // An existing record is replaced only when the new wand timestamp is strictly
                    // later; an equal or older one is discarded.
                    if (s__BeaconProperties[nIndexUpdated].LastUpdateFromIWand < newProperties.LastUpdateFromIWand) {
                        s__BeaconProperties[nIndexUpdated] = newProperties;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a later ParseUIDList changes what callers
        /// already hold.
        /// </summary>
        public List<CollectionMode> GetCollectionModeList() {
            return this.m_collectionInformation;
        }

        public static List<LPTBeaconProperties> ImportedBeacons() {
            return s__BeaconProperties;
        }

        public override string ToString() {
            return string.Format("{0}", "GWD");
        }
    }
}
