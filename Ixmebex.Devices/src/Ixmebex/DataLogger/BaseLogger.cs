/*
 * Base for log sinks: a subclass opens BaseStream and supplies InternalClose, while this class
 * formats records and writes them. The record overload of Write turns one timestamped payload into
 * a single text line and hands it to Write(byte[]), which does the actual synchronous stream
 * write. TimeProvider must be set before formatted writes, because each record carries both the
 * instrument time and its converted common time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.DataLogger
{
    public abstract class BaseLogger : ILoggerStream
    {

        string m_sBaseFileName = string.Empty;
        Stream m_BaseStream;
        AsyncCallback m_AsyncWriteCallback = null;
        ITimeProvider m_iTimeprovider;

        public BaseLogger(string sfilename, ITimeProvider iTimeProvider)
        {
            BaseFileName = sfilename;
            TimeProvider = iTimeProvider;
            m_AsyncWriteCallback = new AsyncCallback(OnCompleteWrite);
        }

        protected Stream BaseStream
        {
            get { return m_BaseStream; }
            set { m_BaseStream = value; }
        }

        protected string BaseFileName
        {
            get { return m_sBaseFileName; }
            set { m_sBaseFileName = value; }
        }

        /// <summary>
        /// Reads the open stream's length, so a subclass that never sets BaseStream makes this
        /// dereference null.
        /// </summary>
        public long CurrentSize()
        {
            return m_BaseStream.Length;
        }

        public ITimeProvider TimeProvider
        {
            get { return m_iTimeprovider; }
            set { m_iTimeprovider = value; }
        }

        #region ILoggerStream Members

        public void Close()
        {
            InternalClose();
        }

        /// <summary>
        /// Record layout is the instrument time, the common time to microseconds, the optional
        /// extra field and then the payload, each followed by a space, with CRLF at the end. Any
        /// failure, including a null TimeProvider or payload, is logged and returns false.
        /// </summary>
        public bool Write(InstrumentTime logTime, byte[] dataToLog, bool bLogDataInHexadecimal, string sExtraField)
        {

            bool ok = false;
            try
            {
                InstrumentTime time = logTime;
                CommonTime approxTime = TimeProvider.ConvertToCommonTime(time);
                List<byte> list = new List<byte>();
                if (list != null)
                {
                    // Encoding.Default is the machine's ANSI code page on .NET Framework, so the
                    // text fields are written in that encoding.
                    list.AddRange(System.Text.Encoding.Default.GetBytes(time.ToString() + " "));
                    list.AddRange(System.Text.Encoding.Default.GetBytes(approxTime.ToString(@"HH:mm:ss.ffffff") + " "));
                    if (!string.IsNullOrEmpty(sExtraField))
                    {
                        list.AddRange(System.Text.Encoding.Default.GetBytes(sExtraField + " "));
                    }

                    if (bLogDataInHexadecimal)
                    {
                        List<string> asciiData = new List<string>();
                        foreach (byte bData in dataToLog)
                        {
                            // Hex mode turns each byte into two upper-case digits plus a space,
                            // e.g. bytes 0x0D 0x41 become "0D 41 ".
                            asciiData.Add(String.Format("{0:X2}", bData));
                        }
                        foreach (string sAscii in asciiData)
                        {
                            list.AddRange(System.Text.Encoding.Default.GetBytes(sAscii + " "));
                        }
                    }
                    else
                    {
                        list.AddRange(dataToLog);
                    }
                    // Scans backwards so RemoveAt does not shift entries still to be visited.
                    // Removing every CR and LF keeps one record per line: a raw payload ending in
                    // CRLF loses it and gets only the single terminator added below.
                    for (int nIndex = list.Count - 1; nIndex >= 0; nIndex--)
                    {
                        if (list[nIndex] == 13 || list[nIndex] == 10)
                        {
                            list.RemoveAt(nIndex);
                        }
                    }
                    list.AddRange(System.Text.Encoding.Default.GetBytes("\r\n"));


                    ok = Write(list.ToArray());
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.Message);
            }

            return ok;
        }

        /// <summary>
        /// Returns true when a null stream, null data or a read-only stream passes silently; a
        /// write exception is sent to Trace and returns false.
        /// </summary>
        public bool Write(byte[] DataToWrite)
        {
            bool bRetVal = true;
            try
            {
                // Check stream is valid and we have some data to write
                if ((BaseStream != null) && (DataToWrite != null))
                {
                    // Write data
                    if (BaseStream.CanWrite)
                    {
                        BaseStream.Write(DataToWrite, 0, DataToWrite.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                // Log exception
                Trace.WriteLine(ex.ToString());
                bRetVal = false;
            }

            return bRetVal;
        }
        #endregion

        #region ASynchronous Write Members
        /// <summary>
        /// Expects the stream as the async state; failures ending the write are traced rather than
        /// thrown.
        /// </summary>
        void OnCompleteWrite(IAsyncResult asyncResult)
        {
            Stream theStream = asyncResult.AsyncState as Stream;
            // Possible exception if commswindow closes whilst writing
            try
            {
                // Terminate the write action
                if (theStream != null)
                {
                    theStream.EndWrite(asyncResult);
                }
            }
            catch (Exception ex)
            {
                // Log exception
                Trace.WriteLine(ex.ToString());
            }
        }

        protected abstract void InternalClose();
        #endregion
    }
}
