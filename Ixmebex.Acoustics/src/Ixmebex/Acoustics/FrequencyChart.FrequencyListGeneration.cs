/*
 * Part of the static FrequencyChart class: GenerateFrequencyList fills m_ChannelList once, from the
 * static constructor. Reply channels go in before the interrogate channels of their family, in
 * frequency-list order. OBC (LF) and SST (MF) interrogate IDs up to 23 and 32 send two pulses,
 * higher IDs three, the third on frequency 1 in the lower enhanced half and on frequency 3 in the
 * upper. Wideband channels are built in MF and again in LMF: common interrogates for the 0, 1600
 * and 4800 blocks, and per family a common reply and, for codes 1 to 14, an individual interrogate
 * and reply. Then come the pinger locator's wideband scan interrogate, the NAV100 navigation
 * channels, the responder ports and the invalid and null placeholders.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Acoustics
{
    public static partial class FrequencyChart
    {
        private const int VLCT_PULSE_LENGTH_MS = 2;
        private const int VLCT_BANDWIDTH_HZ = 1000;

        private static void GenerateFrequencyList()
        {
            int[] obcReplies = { OBCFrequencyList.ReplyFrequency1, OBCFrequencyList.ReplyFrequency2, OBCFrequencyList.ReplyFrequency3,
                                 OBCFrequencyList.ReplyFrequency4, OBCFrequencyList.ReplyFrequency5, OBCFrequencyList.ReplyFrequency6,
                                 OBCFrequencyList.ReplyFrequency7, OBCFrequencyList.ReplyFrequency8, OBCFrequencyList.ReplyFrequency9 };
            for (int i = 0; i < obcReplies.Length; ++i)
            {
                m_ChannelList.Add(new OBCReplyChannel(Named("OBC_R" + (i + 1)), i + 1, obcReplies[i], VLCT_PULSE_LENGTH_MS, VLCT_BANDWIDTH_HZ));
            }
            for (int nID = 1; nID <= 401; ++nID)
            {
                List<int> pulses = VLCTPulses(nID, 23, 212, OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2, OBCFrequencyList.InterrogateF3);
                m_ChannelList.Add(new OBCInterrogateChannel(Named("OBC_I" + nID), nID, pulses, VLCT_PULSE_LENGTH_MS, VLCT_BANDWIDTH_HZ));
            }

            int[] sstReplies = { SSTFrequencyList.ReplyFrequency1, SSTFrequencyList.ReplyFrequency2, SSTFrequencyList.ReplyFrequency3,
                                 SSTFrequencyList.ReplyFrequency4, SSTFrequencyList.ReplyFrequency5, SSTFrequencyList.ReplyFrequency6,
                                 SSTFrequencyList.ReplyFrequency7, SSTFrequencyList.ReplyFrequency8, SSTFrequencyList.ReplyFrequency9,
                                 SSTFrequencyList.ReplyFrequency10, SSTFrequencyList.ReplyFrequency11, SSTFrequencyList.ReplyFrequency12,
                                 SSTFrequencyList.ReplyFrequency13, SSTFrequencyList.ReplyFrequency14, SSTFrequencyList.ReplyFrequency15,
                                 SSTFrequencyList.ReplyFrequency16 };
            for (int i = 0; i < sstReplies.Length; ++i)
            {
                m_ChannelList.Add(new SSTReplyChannel(Named("SST_R" + (i + 1)), i + 1, sstReplies[i], VLCT_PULSE_LENGTH_MS, VLCT_BANDWIDTH_HZ));
            }
            for (int nID = 1; nID <= 410; ++nID)
            {
                List<int> pulses = VLCTPulses(nID, 32, 221, SSTFrequencyList.InterrogateF1, SSTFrequencyList.InterrogateF2, SSTFrequencyList.InterrogateF3);
                m_ChannelList.Add(new SSTInterrogateChannel(Named("SST_I" + nID), nID, pulses, VLCT_PULSE_LENGTH_MS, VLCT_BANDWIDTH_HZ));
            }

            foreach (Frequency_Band band in new[] { Frequency_Band.MF, Frequency_Band.LMF })
            {
                // The LMF common interrogate lookup reads codes 0 to 3 in the first block and 0 to
                // 10 in the others; MF reads 0 to 14.
                foreach (int nFamily in new[] { 0, 16, 48 })
                {
                    int nCodes = band == Frequency_Band.LMF ? (nFamily == 0 ? 4 : 11) : 15;
                    for (int nCode = 0; nCode < nCodes; ++nCode)
                    {
                        m_ChannelList.Add(new WidebandCommonInterrogateChannel(Named(WidebandName("CIS", nFamily, nCode)), nCode, nFamily, band));
                    }
                }

                for (int nFamily = 0; nFamily < 64; ++nFamily)
                {
                    if (nFamily == 16 || (nFamily >= 32 && nFamily <= 48))
                    {
                        continue;
                    }
                    m_ChannelList.Add(new WidebandCommonReplyChannel(Named(WidebandName("CRS", nFamily, 0)), 0, nFamily, band));
                    for (int nCode = 1; nCode <= 14; ++nCode)
                    {
                        m_ChannelList.Add(new WidebandIndividualReplyChannel(Named(WidebandName("IRS", nFamily, nCode)), nCode, nFamily, band));
                        m_ChannelList.Add(new WidebandIndividualInterrogateChannel(Named(WidebandName("IIS", nFamily, nCode)), nCode, nFamily, band));
                    }
                }
            }

            // The pinger locator starts on the wideband scan: family 0 code 0, the 26.5 kHz interrogate
            // (an 8 ms wideband pulse) that the individual interrogate class keeps for it, in band 2.
            m_ChannelList.Add(new WidebandIndividualInterrogateChannel(ChannelEnumerate.eAMUInterrogateWBScan, 0, 0, Frequency_Band.Band2));

            // Channel numbers 0 to 127 are the reply groups P1 to P16, eight to a 1 kHz step;
            // interrogate Ik is channel 128 + 8(k - 1), so it sits on the step of group Pk.
            for (int nGroup = 1; nGroup <= 16; ++nGroup)
            {
                for (int nReply = 0; nReply < 8; ++nReply)
                {
                    m_ChannelList.Add(new WidebandNavigationChannel(Named("NAV100_P" + nGroup + "_R" + nReply), (nGroup - 1) * 8 + nReply));
                }
            }
            for (int nInterrogate = 1; nInterrogate <= 16; ++nInterrogate)
            {
                m_ChannelList.Add(new WidebandNavigationChannel(Named("NAV100_I" + nInterrogate), 128 + (nInterrogate - 1) * 8));
            }

            for (int nPort = 1; nPort <= 5; ++nPort)
            {
                m_ChannelList.Add(new Responder(Named("RESPONDER_COM" + nPort), "COM" + nPort));
            }

            // The placeholders a new beacon's address and channels take before real ones are set.
            foreach (ChannelEnumerate ePlaceholder in new[] { ChannelEnumerate.e_INVALID_CHANNEL, ChannelEnumerate.NULL, ChannelEnumerate.NonDescript })
            {
                m_ChannelList.Add(new Channel_Invalid(ePlaceholder, 0, 0, 0, 0));
            }
        }

        private static List<int> VLCTPulses(int nID, int nLastNormalID, int nLastLowerEnhancedID, int nF1, int nF2, int nF3)
        {
            List<int> pulses = new List<int> { nF1, nF2 };
            if (nID > nLastNormalID)
            {
                pulses.Add(nID <= nLastLowerEnhancedID ? nF1 : nF3);
            }
            return pulses;
        }

        private static string WidebandName(string sType, int nFamily, int nCode)
        {
            return string.Format("IXMEBEX_{0}{1:00}{2:00}", sType, nFamily, nCode);
        }

        private static ChannelEnumerate Named(string sName)
        {
            return (ChannelEnumerate)Enum.Parse(typeof(ChannelEnumerate), sName);
        }
    }
}
