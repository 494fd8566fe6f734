/*
 * Drives a motion sensor over either a serial port or a TCP client. Each operation becomes a
 * command message that is sent, after which the caller blocks until the reply decoder signals that
 * an answer arrived. Bytes from both channels pass through ProcessData. From there they go to an
 * ASCII telegram decoder, to the command-reply decoder and, while field-mapping logging is on, to
 * a capture buffer. Device state read back after each request lives in static members of
 * XSensConfigMsgDecoder: the detected protocol variant, report types, port configuration and
 * stored configuration replies. Most settings need the device in configuration mode first. The
 * field-mapping capture runs as initialise, record, stop or complete, then save, and connection
 * settings persist in an XML job file.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Xml;
using Ixmebex.Helpers;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Linq;
using System.Threading;

namespace XSensMTComms
{
    /// <summary>
    /// Almost every operation catches exceptions, logs them through WindowsEvent.Log and returns
    /// its default (false, null, zero or an empty status) instead of throwing, so callers learn of
    /// failures only from return values and status strings.
    /// </summary>
    public class MTComms
    {
        #region Private Member Variables

        /// <summary>
        /// Created once in the constructor and reused across reconnects; only ConnectToSerial opens
        /// it and Disconnect closes it.
        /// </summary>
        private SerialPort m_serialPort;
        /// <summary>
        /// The name and baud rate fields start with these defaults and are replaced either by
        /// LoadJob or by a ConnectToSerial call whose Open succeeded; SaveJob writes whatever they
        /// hold.
        /// </summary>
        private string m_sSerialPortName = "COM1";
        private int m_nBaudRate = 115200;
        /// <summary>
        /// Receives every incoming chunk; SendMtCommandMsg resets and waits on its reply signal,
        /// and decoded results are then read from static members of its class rather than from this
        /// instance.
        /// </summary>
        XSensConfigMsgDecoder m_MTReplyDecoder = new XSensConfigMsgDecoder();
        /// <summary>
        /// Fed the identical chunks as the reply decoder, from both the serial and the Ethernet
        /// path.
        /// </summary>
        AsciiTelegramDecoder m_AsciiTelegramBuffer = new AsciiTelegramDecoder();
        /// <summary>
        /// Holds raw received bytes during a field-mapping session; cleared only when a new session
        /// starts and written after the two configuration replies by GetAllRequiredLoggedData.
        /// </summary>
        DataBuffer m_MFMBuffer = new DataBuffer();
        /// <summary>
        /// Gates the copy into m_MFMBuffer in ProcessData; changed only through
        /// MagFieldMapperLoggingInProgress.
        /// </summary>
        private bool m_bIsMagFieldMapperLoggingInProgress = false;
        /// <summary>
        /// A stored preference for the job file: Write, Disconnect and IsConnected do not consult
        /// it and act on whichever channel objects exist.
        /// </summary>
        private bool m_bUsingEthernetConnection = false;
        /// <summary>
        /// Target used by the parameterless ConnectToEthernet until LoadJob, the property setters
        /// or the two-argument overload replace it.
        /// </summary>
        string m_sIPAddress = "192.168.179.150";
        int m_nEthernetPort = 4004;
        /// <summary>
        /// Null until ConnectToEthernet runs and again after Uninitialise; Disconnect closes it but
        /// keeps the reference, and Write checks only that it is non-null.
        /// </summary>
        private AsynchronousEthernetClient m_AsynchronousEthernetClient;

        #endregion

       
        #region Public Member Functions

        /// <summary>
        /// Only the port object is built and the receive handler attached; nothing is opened, so a
        /// connect call must follow before any command can get a reply.
        /// </summary>
        public MTComms()
        {
            try
            {
                m_serialPort = new SerialPort();
                m_serialPort.DataReceived += new SerialDataReceivedEventHandler(m_serialPort_DataReceived);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The Ethernet client is closed and dropped before Disconnect runs, so afterwards
        /// IsConnected returns false and the next ConnectToEthernet builds a fresh client.
        /// </summary>
        public void Uninitialise()
        {
            try
            {
                if(m_AsynchronousEthernetClient != null)
                {
                    m_AsynchronousEthernetClient.Close();
                    m_AsynchronousEthernetClient = null;
                }
                Disconnect();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary> This processes received data from either the serial port or ethernet channel
        /// It decodes the ascii telegram <see cref="AsciiTelegramDecoder"/> and the binary config messages data <see cref="XSensConfigMsgDecoder"/>
        /// 
        /// New Update  1.1.0.0 - If logging the Mag Field Mapper data then also add to be data buffer <see cref="DataBuffer "/>
        /// </summary>
        /// <param name="data"></param>
        void ProcessData(byte[] data)
        {
            try
            {
                // Every chunk reaches both decoders unchanged; neither sees a filtered stream,
                // whichever channel it came from.
                m_AsciiTelegramBuffer.AddToDataBuffer(data);
                m_MTReplyDecoder.AddToDataBuffer(data);

                // Bytes received before Initialise_MFM_DataCollection sets the flag, or after
                // StopRecordingMagFieldMapperData or MagFieldMapperCalibrationComplete clears it,
                // never reach the capture buffer.
                if (m_bIsMagFieldMapperLoggingInProgress && m_MFMBuffer != null)
                {
                    m_MFMBuffer.AddToDataBuffer(data);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so decoding happens off the
        /// caller's thread; that is what lets SendMtCommandMsg block while the reply arrives and is
        /// decoded.
        /// </summary>
        void m_serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort port = (SerialPort)sender;
                // Only the bytes available when the event fires are taken; anything arriving later
                // raises a further event and is handled as a separate chunk.
                int bytesToRead = port.BytesToRead;
                byte[] data = new byte[bytesToRead];
                port.Read(data,  0, bytesToRead);

                ProcessData(data);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Assigned as the client's ReceivedData callback, so Ethernet bytes follow exactly the
        /// same ProcessData path as serial bytes.
        /// </summary>
        private void EthernetDataReceived(byte[] data)
        {
            ProcessData(data);
        }

        /// <summary> Connects to specified ip address and port
        /// </summary>
        /// <param name="sIPAddress"></param>
        /// <param name="nPort"></param>
        /// <returns></returns>
        public bool ConnectToEthernet(string sIPAddress, int nPort)
        {
            bool bConnected = false;

            try
            {
                // The fields change before the address is parsed, so an unparsable string such as
                // "abc" still replaces the stored address; IPAddress.Parse then throws
                // FormatException, which is logged, and false is returned.
                m_sIPAddress = sIPAddress;
                m_nEthernetPort = nPort;
                IPEndPoint ip = new IPEndPoint(IPAddress.Parse(sIPAddress), nPort);

                if (m_AsynchronousEthernetClient != null)
                {
                    m_AsynchronousEthernetClient.Close();
                }

                m_AsynchronousEthernetClient = 
                    new AsynchronousEthernetClient(ip.Address, ip.Port);
                m_AsynchronousEthernetClient.ReceivedData = new Action<byte[]>(EthernetDataReceived);

                // Success is judged from the client's status read straight after construction and
                // assignment of the receive callback.
                bConnected = (m_AsynchronousEthernetClient.Connected == AsynchronousEthernetClient.ConnectionStatus.Connected);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bConnected;
        }

        /// <summary> Connect using the ip and port values that are loaded into the user preferences
        /// </summary>
        /// <returns></returns>
        public bool ConnectToEthernet()
        {
            bool bConnected = false;

            try
            {
                // Same steps as the two-argument overload, but using the stored address and port,
                // for example those read by LoadJob.
                IPEndPoint ip = new IPEndPoint(IPAddress.Parse(m_sIPAddress), m_nEthernetPort);

                if (m_AsynchronousEthernetClient != null)
                {
                    m_AsynchronousEthernetClient.Close();
                }

                m_AsynchronousEthernetClient =
                    new AsynchronousEthernetClient(ip.Address, ip.Port);
                m_AsynchronousEthernetClient.ReceivedData = new Action<byte[]>(EthernetDataReceived);

                bConnected = (m_AsynchronousEthernetClient.Connected == AsynchronousEthernetClient.ConnectionStatus.Connected);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bConnected;
        }

        /// <summary>
        /// Reflects only the Ethernet client; with just a serial port open this still returns
        /// false.
        /// </summary>
        public bool IsConnected()
        {
            bool bConnected = false;
            try
            {
                if (m_AsynchronousEthernetClient != null)
                {
                    bConnected = (m_AsynchronousEthernetClient.Connected == AsynchronousEthernetClient.ConnectionStatus.Connected);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bConnected;
        }

        /// <summary> Connect using the specified serial port/com port and baud rate values
        /// </summary>
        /// <param name="sPort"></param>
        /// <param name="nBaudRate"></param>
        /// <returns></returns>
        public bool ConnectToSerial(string sPort, int nBaudRate)
        {
            bool bConnected = false;
            try
            {
                // Close comes first because SerialPort rejects a PortName change while open;
                // closing an already closed port does nothing.
                if (m_serialPort != null)
                {
                    m_serialPort.Close();
                    m_serialPort.PortName = sPort;
                    m_serialPort.BaudRate = nBaudRate;
                    m_serialPort.Open();

                    // The stored name and baud rate change only after Open succeeds, so a failed
                    // open (port missing or in use) leaves the previous values in place for
                    // SaveJob and returns false.
                    m_nBaudRate = nBaudRate;
                    m_sSerialPortName = sPort;

                    bConnected = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bConnected;
        }

        /// <summary> Disconnect from serial port or ethernet connection
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (m_serialPort != null)
                {
                    m_serialPort.Close();
                }

                if (m_AsynchronousEthernetClient != null)
                {
                    // The Ethernet client is closed only when it reports Connected, and its
                    // reference is kept.
                    if (m_AsynchronousEthernetClient.Connected == AsynchronousEthernetClient.ConnectionStatus.Connected)
                    {
                        m_AsynchronousEthernetClient.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary> Return true if the logged Mag Field Mapper data is does exist
        /// </summary>
        /// <returns> true/false</returns>
        public bool IsMagFieldMapperDataPresent()
        {
            bool bDataPresent = false;
            try
            {
                // True as soon as any byte was captured; since the buffer is cleared only by
                // Initialise_MFM_DataCollection, data from a finished session still counts until
                // the next one starts.
                if (m_MFMBuffer != null && m_MFMBuffer.GetBufferLength() > 0)
                {
                    bDataPresent = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bDataPresent;
        }

        /// <summary>
        /// Setting true starts copying every received chunk into the capture buffer; setting false
        /// stops copying without clearing what was captured.
        /// </summary>
        public bool MagFieldMapperLoggingInProgress
        {
            get
            {
                return m_bIsMagFieldMapperLoggingInProgress;
            }
            set
            {
                m_bIsMagFieldMapperLoggingInProgress = value;
            }
        }

       /// <summary>
       /// Switches the device to configuration mode and leaves it there, then reads the report
       /// bitfield and frequency from static decoder members filled by the reply; the pair has the
       /// same form MagFieldMapperCalibrationComplete takes to restore them. On any failure the
       /// outputs stay zero and false is returned.
       /// </summary>
       public bool GetDeviceCurrentReportTypes(out UInt32 nReportTpes, out ushort frequencyHz, out String sStatusMsg)
       {
            nReportTpes = 0;
            sStatusMsg = String.Empty;
            frequencyHz = 0;

            bool bSuccess = false;

            try
            {
                bSuccess = GoToConfigMode(out sStatusMsg);

                if (bSuccess)
                {
                    bSuccess = ReqReportTypeAndFrequency(out sStatusMsg);
                    if(bSuccess)
                    {
                        nReportTpes = XSensConfigMsgDecoder.m_ReportsType;
                        frequencyHz = XSensConfigMsgDecoder.m_FrequencyHz;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Runs the start of a field-mapping session: configuration mode, reports set to 0 at 10
        /// Hz, XBUS output mode with the baud rate kept, mapping configuration, then both
        /// configuration replies requested before the device returns to measurement mode with
        /// logging on.
        /// </summary>
        public bool Initialise_MFM_DataCollection()
        {
            bool bOK = false;
            try
            {
                // Cleared first so the saved file holds only this session's bytes after the
                // configuration replies.
                m_MFMBuffer.ClearDataBuffer();

                string sStatus;

                bOK = GoToConfigMode(out sStatus);

                // Configuration Mode...
                // Set device to specific settings...
                SetReportsOutputTypeAndFrequency(0, 10, out sStatus);
                // A baud rate of 0 keeps the port's baud codes and only switches output mode to
                // XBUS; on the Original protocol nothing is sent, because that branch needs a
                // positive baud rate.
                SetDeviceBaudRate(0, out sStatus, OutputMode.XBUS);
                bOK &= SetConfigurationForMagFieldMapping(out sStatus);

                // Get the Config, store as apriority for Ethernet Mode later
                bOK &= GetXSensConfiguration(out sStatus);
                // GetAllRequiredLoggedData later writes XSensConfigMsgDecoder.ConfigReply and
                // ProprietaryMessageReply ahead of the captured bytes, so these two requests
                // supply the head of the saved file.
                bOK &= GetXSensProprietaryInfo(out sStatus);

                // Logging starts only when configuration mode, the mapping configuration and both
                // requests all succeeded.
                if (bOK)
                {
                    GoToMeasurementMode(out sStatus);
                    // The flag is set after the measurement-mode command, so that exchange is not
                    // captured; on Series600 the reset below runs with logging already on, so
                    // bytes received during it go into the buffer.
                    MagFieldMapperLoggingInProgress = true;

                    if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Series600)
                    {
                        ResetDevice(out sStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bOK;
        }

        /// <summary>
        /// Reads the static variant held by XSensConfigMsgDecoder, shared by every instance; the
        /// Original and Series600 branches throughout this class choose on the same value.
        /// </summary>
        public XSensConfigMsgDecoder.XSensProtocol Protocol
        {
            get
            {
                return XSensConfigMsgDecoder.Protocol;
            }
        }

        public bool StopRecordingMagFieldMapperData()
        {
            bool bOK = false;
            try
            {
                // Cleared first so the configuration-mode replies below are not appended to the
                // capture buffer.
                MagFieldMapperLoggingInProgress = false;

                int nSafetyCounter = 0;
                // Tries at most three times (counter values 1, 2, 3) and stops at the first
                // success; the device is left in configuration mode and the buffer stays intact
                // for SaveMagFieldMapperData.
                do
                {
                    nSafetyCounter++;
                    String sStatus;
                    // Send Config Mode Command
                    bOK = GoToConfigMode(out sStatus);
                } while (bOK == false && nSafetyCounter < 3);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bOK;
        }

        /// <summary>
        /// Ends a session by switching to configuration mode, restoring the given report bitfield
        /// and frequency, setting NMEA output mode with the baud codes kept, then returning to
        /// measurement mode.
        /// </summary>
        public bool MagFieldMapperCalibrationComplete( UInt32 nReportTpes, ushort frequencyHz)
        {
            bool bOK = false;
            try
            {
                MagFieldMapperLoggingInProgress = false;

                String sStatus;
                // Send Config Mode Command
                bOK = GoToConfigMode(out sStatus);
                if (bOK)
                {
                    // Restore Mode...
                    bOK = SetReportsOutputTypeAndFrequency(nReportTpes, frequencyHz, out sStatus);
                    // The &= means true needs both restore steps to succeed; the measurement-mode
                    // and reset results are not folded into the return value.
                    bOK &= SetDeviceBaudRate(0, out sStatus, OutputMode.NMEA);

                    GoToMeasurementMode(out sStatus);

                    if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Series600)
                    {
                        ResetDevice(out sStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bOK;
        }

        /// <summary>
        /// File.WriteAllBytes overwrites any existing file; with an empty capture buffer the file
        /// still receives the two configuration replies.
        /// </summary>
        public void SaveMagFieldMapperData(String sFilePath)
        {
            try
            {
                if (m_MFMBuffer != null)
                {
                    byte[] dataToSave = GetAllRequiredLoggedData();

                    // Save the configuration messages and logged data to file for analysis...
                    System.IO.File.WriteAllBytes(sFilePath, dataToSave);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        byte[] GetAllRequiredLoggedData()
        {
            // The result is ConfigReply, then ProprietaryMessageReply, then the captured bytes;
            // e.g. replies of 100 and 40 bytes with 5000 captured give 5140 bytes, with the second
            // reply at offset 100 and the capture at offset 140.
            byte[] dataToSave = new byte[XSensConfigMsgDecoder.ConfigReply.Length + XSensConfigMsgDecoder.ProprietaryMessageReply.Length + m_MFMBuffer.GetBufferLength()];
            Buffer.BlockCopy(XSensConfigMsgDecoder.ConfigReply, 0, dataToSave, 0, XSensConfigMsgDecoder.ConfigReply.Length);
            Buffer.BlockCopy(XSensConfigMsgDecoder.ProprietaryMessageReply, 0, dataToSave, XSensConfigMsgDecoder.ConfigReply.Length, XSensConfigMsgDecoder.ProprietaryMessageReply.Length);
            // Only GetBufferLength() bytes are copied from Data, matching the length used to size
            // the array.
            Buffer.BlockCopy(m_MFMBuffer.Data, 0, dataToSave, XSensConfigMsgDecoder.ConfigReply.Length + XSensConfigMsgDecoder.ProprietaryMessageReply.Length, m_MFMBuffer.GetBufferLength());
            return dataToSave;
        }

        /// <summary> Load the config messages file and send the set of msgs to the device
        /// </summary>
        /// <param name="sFilePath"></param>
        public void LoadBinaryConfigDataAndSendToDevice(String sFilePath)
        {
            try
            {
                // A missing or unreadable file makes ReadAllBytes throw, which is logged; an empty
                // file sends nothing.
                byte[] data = System.IO.File.ReadAllBytes(sFilePath);

                if (data != null && data.Length > 0)
                {
                    // The whole file goes out in one Write with no reply awaited, so any device
                    // replies reach the decoders without SendMtCommandMsg waiting on them.
                    Write(data);

                    DataBuffer.XPFormatForHEXDisplay(data);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary> Returns a list of available serial ports on user pc
        /// </summary>
        /// <returns> list of serial ports</returns>
        public List<string> GetAvailablePorts()
        {
            List<string> availablePorts = null;
            try
            {
                // Returns the names the system reports, possibly an empty list; on an exception
                // the method returns null.
                availablePorts = System.IO.Ports.SerialPort.GetPortNames().ToList();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return availablePorts;
        }

        /// <summary> Returns a list of possible serial baud rates that the device can export
        /// </summary>
        /// <returns> list of baud rate</returns>
        public object[] GetBaudRates()
        {
            // The same five rates that GetByteCodeFromBaudRate maps to their own codes.
            object[] baudRatesForSensor = {9600, 
                                             19200, 
                                             38400, 
                                             57600, 
                                             115200};
            return baudRatesForSensor;
        }

        /// <summary> Send data to the serial port or ethernet connection
        /// </summary>
        /// <param name="data"></param>
        public void Write(byte[] data)
        {
            try
            {
                // The two checks are independent: with the serial port open and an Ethernet client
                // present, the same bytes go to both channels.
                if (m_serialPort != null && m_serialPort.IsOpen)
                {
                    m_serialPort.Write(data, 0, data.Length);
                }

                // A null data array throws at data.Length or inside Transmit; the exception is
                // logged and nothing further is sent.
                if (m_AsynchronousEthernetClient != null)
                {
                    m_AsynchronousEthernetClient.Transmit(data);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
 
        #endregion

        #region Public Properties

        public string SerialPortName
        {
            get
            {
                return m_sSerialPortName;
            }
            set
            {
                m_sSerialPortName = value;
            }
        }

        public int BaudRate
        {
            get
            {
                return m_nBaudRate;
            }
            set
            {
                m_nBaudRate = value;
            }
        }

        public bool UsingEthernetConnection
        {
            get
            {
                return m_bUsingEthernetConnection;
            }
            set
            {
                m_bUsingEthernetConnection = value;
            }
        }

        public string IPAddressString
        {
            get
            {
                return m_sIPAddress;
            }
            set
            {
                m_sIPAddress = value;
            }
        }

        public int EthernetPort
        {
            get
            {
                return m_nEthernetPort;
            }
            set
            {
                m_nEthernetPort = value;
            }
        }
 
        #endregion

        #region Public Static Functions

        public static string GetJobFilePath()
        {
            // The folder path already ends with a backslash, so the file name is appended
            // directly.
            return MTComms.GetJoFolderPath() + MTComms.m_sApplicationName + ".xml";
        }

        public static string GetJoFolderPath()
        {
            // Built from the public folder, a fixed subfolder and the application name field,
            // ending in a backslash.
            return FolderHelper.GetPublicFolderPath() + @"\Ixmebex\" + MTComms.m_sApplicationName + @"\Jobs\";
        }

        public static string GetCalibrationFolderPath()
        {
            return FolderHelper.GetPublicFolderPath() + @"\Ixmebex\" + MTComms.m_sApplicationName + @"\CalibrationData\";
        }

        #endregion
              
        #region Private Member Functions

        /// <summary> Load Job settings from file
        /// </summary>
        public void LoadJob()
        {
            try
            {
                string sJobFile = GetJobFilePath();
                // A missing job file leaves every property at its current value.
                if (System.IO.File.Exists(sJobFile))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(sJobFile);

                    // Load the Settings
                    if (xmlDocument.GetElementsByTagName("Job")[0] is XmlElement)
                    {
                        // Settings elements are looked up across the whole document, not only
                        // inside Job; the Job check itself fails when GetElementsByTagName returns
                        // no element, because a null indexer result is not an XmlElement.
                        XmlElement ethernetSettingsXmlElement = xmlDocument.GetElementsByTagName("EthernetSettings")[0] as XmlElement;
                        if (ethernetSettingsXmlElement != null)
                        {
                            // LastConnectedViaEthernet gets true as its third argument, whereas
                            // the other attributes get the property's current value.
                            UsingEthernetConnection = XMLHelper.LoadAttribute(ethernetSettingsXmlElement, "LastConnectedViaEthernet", true);
                            IPAddressString = XMLHelper.LoadAttribute(ethernetSettingsXmlElement, "IPAddress", IPAddressString);
                            EthernetPort = XMLHelper.LoadAttribute(ethernetSettingsXmlElement, "Port", EthernetPort);
                        }

                        XmlElement commsSettingsXmlElement = xmlDocument.GetElementsByTagName("SerialCommsSettings")[0] as XmlElement;
                        if (commsSettingsXmlElement != null)
                        {
                            // LastConnectedViaSerialPort, which SaveJob writes, is not read back;
                            // UsingEthernetConnection alone carries the channel choice.
                            SerialPortName = XMLHelper.LoadAttribute(commsSettingsXmlElement, "SerialPort", SerialPortName);
                            BaudRate = XMLHelper.LoadAttribute(commsSettingsXmlElement, "BaudRate", BaudRate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary> Save Job settings to file
        /// </summary>
        public void SaveJob()
        {
            try
            {
                // Create an XML Document that will store our job settings...
                XmlDocument xmlDocument = new XmlDocument();

                // Create a xml node for our application name
                XmlElement xmlApp = xmlDocument.CreateElement(m_sApplicationName);
                // The root element is named after the application name field; LoadJob finds
                // elements by tag name and never checks the root's name.
                xmlDocument.AppendChild(xmlApp);

                // Add in version details to the app element
                String sVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Records the version of the executing assembly on the root element.
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlApp,"Version", sVersion);

                // Create a xml node for the job
                XmlElement xmlJob = xmlDocument.CreateElement("Job");
                xmlApp.AppendChild(xmlJob);

                // Create a sub xml node for Ethernet settings
                XmlElement xmlSettings = xmlDocument.CreateElement("EthernetSettings");
                xmlJob.AppendChild(xmlSettings);

                // Add in our Ethernet settings
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlSettings, "LastConnectedViaEthernet", UsingEthernetConnection);
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlSettings, "IPAddress", IPAddressString);
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlSettings, "Port", EthernetPort);

                // Create a sub xml node for Comm settings
                XmlElement xmlCommSettings = xmlDocument.CreateElement("SerialCommsSettings");
                xmlJob.AppendChild(xmlCommSettings);

                // Add in our Comm settings
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlCommSettings, "LastConnectedViaSerialPort",  !UsingEthernetConnection);
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlCommSettings, "SerialPort", SerialPortName);
                XMLHelper.SaveAttribute(ref xmlDocument, ref xmlCommSettings, "BaudRate", BaudRate);

                // Save our config!
                if(!System.IO.Directory.Exists(MTComms.GetJoFolderPath()))
                {
                    // XmlDocument.Save throws when the directory is missing, so the jobs folder is
                    // created first.
                    System.IO.Directory.CreateDirectory(MTComms.GetJoFolderPath());
                }

                xmlDocument.Save(MTComms.GetJobFilePath());
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

    

        /// <summary> Send mt command message to the MT and wait for a reply
        /// </summary>
        /// <param name="data">array of bytes to be sent</param>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns>true if received expected reply message type</returns>
        public bool SendMtCommandMsg(byte[] data, out string sStatusMsg)
        {
            bool bSuccessfulReceive = false;
            sStatusMsg = String.Empty;
            try
            {
                // Resetting before writing means a reply signal left from an earlier command
                // cannot satisfy this wait, and a fast reply arriving just after Write is not
                // wiped by a later reset.
                m_MTReplyDecoder.ResetXSensCommandEvent();
                // Preset so that, unless reply handling replaces it, a failed wait reports the
                // time-out text.
                XSensConfigMsgDecoder.ReplyStatusString = "Timed-out waiting for reply";

                Write(data);

                // Blocks the calling thread until the decoder signals or its own wait ends; the
                // reply is decoded on the serial or Ethernet receive path.
                bSuccessfulReceive = m_MTReplyDecoder.WaitForXSensCommandReply();
                sStatusMsg = XSensConfigMsgDecoder.ReplyStatusString;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccessfulReceive;
        }

        /// <summary> Send mt command message to the MT and wait for a reply
        /// </summary>
        /// <param name="data">array of bytes to be sent</param>
        /// <returns>true if received expected reply message type</returns>
        public bool SendMtCommandMsg(byte[] data)
        {
            // Unlike the other overload, this one leaves ReplyStatusString untouched, so it still
            // holds the status of an earlier command.
            bool bSuccessfulReceive = false;
            try
            {
                m_MTReplyDecoder.ResetXSensCommandEvent();

                Write(data);

                bSuccessfulReceive = m_MTReplyDecoder.WaitForXSensCommandReply();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccessfulReceive;
        }
        #endregion

        #region Public MTi Device Functions
 
        /// <summary> Request device id, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.DeviceID
        /// </summary>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool ReqDID(out string sStatusMsg)
        {
            // Like the other request methods here, this only sends and waits; the decoded value is
            // read afterwards from the static decoder member.
            return SendMtCommandMsg(Mtimessages.ConstructReqDIDMsg(), out sStatusMsg);
        }

        /// <summary> Request product code, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.ProductCode
        /// </summary>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool ReqProductCode(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructReqProductCodeMsg(), out sStatusMsg);
        }

        /// <summary> Request firmware revision, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.FirmwareRevision
        /// </summary>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool ReqFWRev(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructReqFWRevMsg(), out sStatusMsg);
        }

        /// <summary> Request Report Type, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.ReportsType
        /// </summary>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool ReqReportTypeAndFrequency(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructReqReportTypeMsg(), out sStatusMsg);
        }

        /// <summary> Request Baud Rate, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.BaudRate
        /// </summary>
        /// <param name="nValue"></param>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool GetXSensBaudRate(out int nValue, out string sStatusMsg)
        {
            // Does not switch to configuration mode itself.
            bool bDataDeviceReadOk = false;
            sStatusMsg = string.Empty;
            nValue = 0;
            try
            {
                bDataDeviceReadOk = ReqBaudRate(out sStatusMsg);
                // BaudRateValue is read whether or not the request succeeded.
                nValue = XSensConfigMsgDecoder.BaudRateValue;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bDataDeviceReadOk;
        }

        /// <summary> Request Baud Rate, the reply is decoded and stored in the public variable XSensConfigMsgDecoder.BaudRate
        /// </summary>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool ReqBaudRate(out string sStatusMsg)
        {
            bool bSuccessfulReceive = false;

            // Every variant other than Original, including one not yet determined, uses the
            // port-configuration request.
            if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Original)
            {
                bSuccessfulReceive = SendMtCommandMsg(Mtimessages.ConstructReqBaudRateMsg(), out sStatusMsg);
            }
            else
            {
                bSuccessfulReceive = SendMtCommandMsg(Mtimessages.ConstructReqPortConfigMsg(), out sStatusMsg);
            }

            return bSuccessfulReceive;
        }

        public void SendWakeUpAck()
        {
            // Sent with Write rather than SendMtCommandMsg, so no reply is awaited and the reply
            // signal is not reset.
            Write(Mtimessages.ConstructWakeUpAckMsg());
        }


        /// <summary> Set Reports Output type
        /// </summary>
        /// <param name="reportsBitfield"> see MTiReports enumeration for bits</param>
        /// <param name="sStatusMsg"></param>
        /// <returns>true if received expected reply message type</returns>
        public bool SetReportsOutputTypeAndFrequency(UInt32 reportsBitfield, ushort frequencyHz, out string sStatusMsg)
        {
            sStatusMsg = "";
            bool bSuccess = false;
            if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Original)
            {
                // the output skip setting is now at 0x2024, instead of being a bitfield at the end
                // so we need to send a second command...
                bSuccess = SendMtCommandMsg(Mtimessages.ConstructSetReportTypeMsgOriginalFormat((byte)reportsBitfield), out sStatusMsg);

                try
                {
                    // The skip-factor command is sent only for a positive frequency; its status is
                    // appended after a newline, and &= makes success need both commands.
                    if (frequencyHz > 0)
                    {
                        int baudRate = 1152;
                        // CalcSkipFactor receives the requested frequency together with the fixed
                        // value in baudRate, not m_nBaudRate.
                        int skipFactor = XSensConfigMsgDecoder.CalcSkipFactor(frequencyHz, baudRate);

                        string status;
                        bSuccess &= SendMtCommandMsg(Mtimessages.ConstructSetOutputSkipFactorMsg(skipFactor), out status);
                        sStatusMsg += "\n" + status;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            else if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Series600)
            {
                // Series600 carries bitfield and frequency in one message, so a single reply
                // decides success.
                bSuccess = SendMtCommandMsg(Mtimessages.ConstructSetReportTypeMsgSeries600Format(reportsBitfield,frequencyHz), out sStatusMsg);
            }
            else
            {
                // With the variant undetermined nothing is sent and false is returned together
                // with this explanation.
                sStatusMsg = "Could not configure Output Type and Frequency, as XSens protocol variant has not been determined";
            }

            return bSuccess;
        }

        /// <summary> Returns the byte equivalent for the specified baud rate
        /// </summary>
        /// <param name="iBaudRate"></param>
        /// <returns></returns>
        public static byte GetByteCodeFromBaudRate(int iBaudRate)
        {
            // Set default index to 2 (115200)
            byte selectedBaudRate = 2;
            try
            {
                // Rates not listed, including 0, fall through to the default and keep code 2, the
                // same as 115200; e.g. 4800 gives 2. The codes are device values, not positions in
                // GetBaudRates.
                switch (iBaudRate)
                {
                    case 115200:
                        selectedBaudRate = 2;
                        break;
                    case 57600:
                        selectedBaudRate = 4;
                        break;
                    case 38400:
                        selectedBaudRate = 5;
                        break;
                    case 19200:
                        selectedBaudRate = 7;
                        break;
                    case 9600:
                        selectedBaudRate = 9;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return selectedBaudRate;
        }

        /// <summary>
        /// A baud rate of 0 means keep the current rate and mode UNCHANGED means keep the output
        /// mode; on Original only the baud rate can be set and mode is ignored.
        /// </summary>
        public bool SetDeviceBaudRate(int nBaudRate, out string sStatusMsg, OutputMode mode = OutputMode.UNCHANGED)
        {
            bool bSuccess = false;

            sStatusMsg = string.Empty;

            try
            {
                //  First convert this into behum byte code
                byte bByteCode = GetByteCodeFromBaudRate(nBaudRate);

                // The Original branch needs a positive rate, so a call with 0 on that protocol
                // sends nothing and returns false.
                if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Original && nBaudRate > 0)
                {
                    //  Send 
                    bSuccess = SendMtCommandMsg(Mtimessages.ConstructSetBaudRateMsg(bByteCode), out sStatusMsg);
                }
                else if (XSensConfigMsgDecoder.Protocol == XSensConfigMsgDecoder.XSensProtocol.Series600 && XSensConfigMsgDecoder.LastPortConfig != null)
                {
                    // Series600 needs LastPortConfig from an earlier port-configuration reply;
                    // when it is null nothing is sent and false is returned.
                    byte[] ports = XSensConfigMsgDecoder.LastPortConfig.ToArray();

                    // only update the baud rate field if a specific one isn't specified
                    // it seems until recently, the XSens Tools would send a value of 0 as a wildcard to indicate no change (or use the boolean field for it)
                    // however, now it seems to just match up to the four byte fields, only setting the ones required based on the boolean field (so when calibrating, it'll use custom)
                    // however when sending a set output mode command, for example, it'll preserve the baud rates
                    if (nBaudRate > 0)
                    {
                        // Bytes 3 and 7 both receive the same code, so both are set together when
                        // a rate is given.
                        ports[3] = bByteCode;
                        ports[7] = bByteCode;
                    }

                    // Do the same with output mode...
                    if (mode != OutputMode.UNCHANGED)
                    {
                        // Only the low nibble of bytes 1 and 5 changes and the high nibble is
                        // kept; e.g. 0x23 with NMEA (5) becomes 0x25, with XBUS (1) 0x21. The
                        // UNCHANGED guard keeps -1 from being written as 0x0F.
                        ports[1] = (byte)((ports[1] & 0xF0) | (((byte)mode) & 0x0F));
                        ports[5] = (byte)((ports[5] & 0xF0) | (((byte)mode) & 0x0F));
                    }

                    // The edited bytes are sent back as the payload of a SET_PORT_CONFIGURATION
                    // message.
                    byte[] msg = Mtimessages.ConstructMsg((byte)MtDeviceActions.SET_PORT_CONFIGURATION, ports);
                    bSuccess = SendMtCommandMsg(msg, out sStatusMsg);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary> Set LatLong
        /// </summary>
        /// <param name="latitudeDegrees">expressed in degrees</param>
        /// <param name="longitudeDegrees">expressed in degrees</param>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        public bool SetLatLong(double latitudeDegrees, double longitudeDegrees, out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructSetLatLonMsg(latitudeDegrees, longitudeDegrees, 0), out sStatusMsg);
        }

        /// <summary> Request LatLong
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        public bool ReqLatLong(out string sStatusMsg)
        {
            // The request carries only the action id and no payload.
            return SendMtCommandMsg(Mtimessages.ConstructMsg((byte) MtDeviceActions.REQ_LAT_LON), out sStatusMsg);
        }

        /// <summary> Send msg to device to configure it for Mag Field Mapper data capture.
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        private bool SetConfigurationForMagFieldMapping(out string sStatusMsg)
        {
            // Used only by Initialise_MFM_DataCollection, after the device is already in
            // configuration mode.
            return SendMtCommandMsg(Mtimessages.ConstructSetConfigurationMsg(), out sStatusMsg);
        }

        /// <summary> Send msg to device to change to Claibration mode, eg used when during a mag field mapper cal
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        public bool GoToConfigMode(out string sStatusMsg)
        {
            // Nearly every settings change in this class is preceded by this call, because the
            // device must be in configuration mode to accept it.
            return SendMtCommandMsg(Mtimessages.ConstructGoToConfigMsg(), out sStatusMsg);
        }

        /// <summary> Send msg to device to change to Normal/Measurement mode
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        public void GoToMeasurementMode(out string sStatusMsg)
        {
            // The send result is discarded; only the status text reaches the caller.
            SendMtCommandMsg(Mtimessages.ConstructGoToMeasurementMsg(), out sStatusMsg);
        }

        /// <summary> Send mt command msg to MT device to restore factory settings
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if restored</returns>
        public bool RestoreFactorySettings(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructRestoreFactorySettingsMsg(), out sStatusMsg);
        }

        /// <summary> Send mt command msg to MT device to reset
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if rest command sent</returns>
        public bool ResetDevice(out string sStatusMsg)
        {
            // Add a delay of 100 ms before and after... see http://publicapps.xsens.com/images/0/0a/MT33_VC.jpg
            Thread.Sleep(100);

            // The pauses before and after make every reset block the caller for at least 200 ms on
            // top of the reply wait.
            bool bSent = SendMtCommandMsg(Mtimessages.ConstructResetMsg(), out sStatusMsg);

            Thread.Sleep(100);
            return bSent;
        }

        /// <summary> Send single command to device eg reset
        /// </summary>
        /// <param name="ID">command ID</param>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        public void SendManualCommand(byte ID, out string sStatusMsg)
        {
            // Builds a message from the id alone with no payload; the send result is discarded and
            // only the status is returned.
            SendMtCommandMsg(Mtimessages.ConstructMsg(ID), out sStatusMsg);
        }

        /// <summary> Request the Config (current settings data), this is used to get a copy that can be saved/compared etc
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if reply received</returns>
        public bool GetXSensConfiguration(out string sStatusMsg)
        {
            bool bOK = false;
            sStatusMsg = string.Empty;

            try
            {
                // Adds only exception logging around ReqConfig; the reply itself is kept by the
                // decoder.
                bOK = ReqConfig(out sStatusMsg);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bOK;
        }

        /// <summary> Request the Proprietary Info, this is what the XSens MT Control is analysing
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if reply received</returns>
        public bool GetXSensProprietaryInfo(out string sStatusMsg)
        {
            bool bOK = false;
            sStatusMsg = string.Empty;

            try
            {
                // Adds only exception logging around ReqProprietaryInfo.
                bOK = ReqProprietaryInfo(out sStatusMsg);

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bOK;
        }


        /// <summary> Request the Proprietary Info, this is what the XSens MT Control is analysing
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if reply received</returns>
        bool ReqProprietaryInfo(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructProprietaryMsgForLogging(), out sStatusMsg);
        }


        /// <summary> Request the Config (current settings data), this is used to get a copy that can be saved/compared etc
        /// </summary>
        /// <param name="sStatusMsg">The result of the received msg is reported as an XSenseMTComms.Result text string. If the reply Message contains a result code this is reporting here, and this return value conveys the result of the received message</param>
        /// <returns> true if reply received</returns>
        bool ReqConfig(out string sStatusMsg)
        {
            return SendMtCommandMsg(Mtimessages.ConstructConfigurationMsg(), out sStatusMsg);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Static, so every instance shares the same job and calibration paths and the same XML
        /// root element name.
        /// </summary>
        static string m_sApplicationName = "Radian2Tool";

        /// <summary>
        /// The value is cast to byte and written into the low nibble of the port bytes; UNCHANGED
        /// (-1) is never written because SetDeviceBaudRate skips the edit for it.
        /// </summary>
        public enum OutputMode
        {
            UNCHANGED = -1,
            XBUS = 1,
            NMEA = 5,
            eBaudRate = UNCHANGED
        }

        #endregion
    }
}
