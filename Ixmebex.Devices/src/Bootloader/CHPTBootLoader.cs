/*
 * Loads an application image into the transceiver through the bootloader the unit runs after
 * power-up (the caller cycles the power first). The image is a text file of records, one a line
 * (S-records, which carry their own load addresses); empty lines are skipped. Each record goes out
 * as a line ending CR at the download baud rate. With acknowledged records the loader then waits
 * up to the record timeout for the unit's reply: any reply acknowledges the record unless it holds
 * NAK (0x15), and a NAK or a timeout fails it (it is sent once more when retries are allowed).
 * Without acknowledgement the loader only waits out the record's time on the line. Progress goes
 * out in whole percent of records sent and status as text at the start and the end; a cancel
 * stops the download before the next record. Failures are reported as status, never thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ixmebex.Communication;
using Ixmebex.Helpers;

namespace Bootloader
{
    public class CHPTBootLoader : IBootloader
    {
        private const byte NAK = 0x15;

        private readonly bool m_bAcknowledgedRecords;
        private readonly ICommunicationDevice m_iCommsDevice;
        private readonly bool m_bRetryRecords;
        private readonly int m_nRecordTimeoutMs;
        private readonly bool m_bRestoreBaudRate;
        private readonly AutoResetEvent m_ReplyEvent = new AutoResetEvent(false);
        private int m_nDownloadBaud;
        private volatile bool m_bCancelled;
        private volatile bool m_bNak;
        private EventHandler m_Progress;
        private EventHandler m_Status;

        public CHPTBootLoader(bool bAcknowledgedRecords, ICommunicationDevice iCommsDevice, bool bRetryRecords, int nRecordTimeoutMs, bool bRestoreBaudRate)
        {
            m_bAcknowledgedRecords = bAcknowledgedRecords;
            m_iCommsDevice = iCommsDevice;
            m_bRetryRecords = bRetryRecords;
            m_nRecordTimeoutMs = nRecordTimeoutMs;
            m_bRestoreBaudRate = bRestoreBaudRate;
        }

        /// <summary>
        /// Zero or less leaves the line at its present rate.
        /// </summary>
        public void SetDownloadBaudRate(int nBaud)
        {
            m_nDownloadBaud = nBaud;
        }

        public void SubscribeForProgress(EventHandler handler)
        {
            m_Progress += handler;
        }

        public void UnSubscribeForProgress(EventHandler handler)
        {
            m_Progress -= handler;
        }

        public void SubscribeForStatus(EventHandler handler)
        {
            m_Status += handler;
        }

        public void CancelDownloadOperations()
        {
            m_bCancelled = true;
            m_ReplyEvent.Set();
        }

        /// <summary>
        /// Blocks until the image is sent, fails or is cancelled. The given line is used, or the
        /// one the loader was built for when none is given.
        /// </summary>
        public void DownloadApplication(int nApplicationIndex, string sFileName, ICommunicationDevice iCommsDevice)
        {
            ICommunicationDevice comms = iCommsDevice ?? m_iCommsDevice;
            string sOutcome = "Download complete";
            m_bCancelled = false;
            try
            {
                string[] records = File.ReadAllLines(sFileName).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                int nOldBaud = comms.BaudRate;
                if (m_nDownloadBaud > 0)
                    comms.BaudRate = m_nDownloadBaud;
                comms.SubscribeForReception(OnReceive);
                try
                {
                    ReportStatus("Downloading");
                    int nPercent = -1;
                    for (int i = 0; i < records.Length; ++i)
                    {
                        if (!SendRecord(comms, records[i]) && (!m_bRetryRecords || !SendRecord(comms, records[i])))
                        {
                            sOutcome = m_bCancelled ? "Download cancelled" : string.Format("Download failed at record {0} of {1}", i + 1, records.Length);
                            break;
                        }
                        int nNow = (i + 1) * 100 / records.Length;
                        if (nNow != nPercent)
                        {
                            nPercent = nNow;
                            m_Progress?.Invoke(this, new BootloaderProgressEventArgs(nPercent));
                        }
                    }
                }
                finally
                {
                    comms.UnSubscribeForReception(OnReceive);
                    if (m_bRestoreBaudRate && m_nDownloadBaud > 0)
                        comms.BaudRate = nOldBaud;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                sOutcome = "Download failed: " + ex.Message;
            }
            ReportStatus(sOutcome);
        }

        private bool SendRecord(ICommunicationDevice comms, string sRecord)
        {
            if (m_bCancelled)
                return false;
            byte[] data = Encoding.ASCII.GetBytes(sRecord + "\r");
            m_bNak = false;
            m_ReplyEvent.Reset();
            if (!comms.Transmit(data))
                return false;
            if (!m_bAcknowledgedRecords)
            {
                // Ten bits a character on the line: start, eight data and stop.
                Thread.Sleep(data.Length * 10000 / Math.Max(comms.BaudRate, 1) + 1);
                return !m_bCancelled;
            }
            return m_ReplyEvent.WaitOne(m_nRecordTimeoutMs) && !m_bNak && !m_bCancelled;
        }

        private void OnReceive(object sender, ReceivedDataEventArgs e)
        {
            if (e.DataPkt.GetBytes().Contains(NAK))
                m_bNak = true;
            m_ReplyEvent.Set();
        }

        private void ReportStatus(string sStatus)
        {
            m_Status?.Invoke(this, new BootloaderStatusEventArgs(sStatus));
        }
    }
}
