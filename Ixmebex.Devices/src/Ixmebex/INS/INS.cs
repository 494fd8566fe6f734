/*
 * Presents an inertial navigation unit to the device framework as one device that also serves as a
 * communication port, an attitude source and a target for manual commands. INSImpl holds the
 * concrete device in m_INS, which SetDeviceType creates. Almost every member forwards to m_INS
 * through the matching interface and falls back to a fixed default while no device exists. Port
 * settings that the wrapped device does not handle are fixed values or no-ops. LodestarSetupHelper
 * supplies the list of setup command lines, taken either from a built-in default or from a text
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.INS
{
    /// <summary>
    /// Each interface member is a thin pass-through, so what each call does depends on the class
    /// that SetDeviceType created. Calls made before SetDeviceType mostly return false, null, empty
    /// or -1.
    /// </summary>
    internal class INSImpl : global::Device, IINS, IAttitude, ICommunicationDevice, IManualCommand
    {
        /// <summary>
        /// Null until SetDeviceType succeeds. Every forwarding call casts this one object to the
        /// interface it needs.
        /// </summary>
        private global::Device_Communicable m_INS;

        public INSImpl()
        {
        }

        public INSImpl(DeviceUID InstanceUID) : base(InstanceUID)
        {
        }

        /// <summary>
        /// Reads m_INS with no null check, so the device must already exist.
        /// </summary>
        public long TimestampOriginatorUID
        {
            get { return m_INS.TimestampOriginatorUID; }
        }

        public ITimeSync TimeSync
        {
            // No time-sync object is exposed, and SyncToTimeMessageNow below does nothing.
            get { return null; }
        }

        public void SyncToTimeMessageNow()
        {
        }

        public override bool HighPriorityComms
        {
            get { return true; }
        }

        /// <summary>
        /// Settings passed before the inner device exists are not kept anywhere.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProps)
        {
            if (m_INS != null)
            {
                m_INS.SetProperties(deviceProps);
            }
        }

        /// <summary>
        /// Returns a fixed host:port text, whatever inner device is in use.
        /// </summary>
        public override string GetDefaultDataPort()
        {
            return string.Format("192.168.179.50:5005");
        }

        public override T GetDefaultProperties<T>()
        {
            if (m_INS == null)
            {
                return default(T);
            }
            return m_INS.GetDefaultProperties<T>();
        }

        public override bool Apply()
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                bReturn = m_INS.Apply();
            }

            return bReturn;
        }

        /// <summary>
        /// Ignore, Retry and Fail only pass the outcome to the inner device and do nothing when
        /// there is none.
        /// </summary>
        public override void Ignore()
        {
            if (m_INS != null)
            {
                m_INS.Ignore();
            }
        }

        public override void Retry()
        {
            if (m_INS != null)
            {
                m_INS.Retry();
            }
        }

        public override void Fail()
        {
            if (m_INS != null)
            {
                m_INS.Fail();
            }
        }

        public override DeviceProperties Reset()
        {
            DeviceProperties properties = null;

            if (m_INS != null)
            {
                // The cast through IINS selects the inner device's IINS Reset, which returns the
                // properties. It returns null while no device exists.
                properties = (m_INS as IINS).Reset();
            }

            return properties;
        }

        public override DeviceUID CreateUID()
        {
            // The UID is built from the default UIDType value, not from this instance's own UID.
            return new INSDeviceUID(default(UIDType));
        }

        protected override Type GetDeviceType()
        {
            Type deviceType = null;

            if (m_INS != null)
            {
                // Reports the runtime type of the inner device, so the type chosen in
                // SetDeviceType can be read back. It is null before then.
                deviceType = m_INS.GetType();
            }

            return deviceType;
        }

        public override bool SetDeviceType(Type t)
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                m_INS.ShutDown();
                m_INS = null;
            }

            // The return value is true only when the creation succeeds. The "as" cast gives null
            // if the created object is not a Device_Communicable. In that case false is returned
            // and no ready event fires.
            m_INS = CreateDevice(t) as global::Device_Communicable;

            if (m_INS != null)
            {
                bReturn = true;

                // Listeners learn that the device is ready only after the inner device exists.
                // They receive this instance's UID, a copy of its properties and its
                // observables.
                m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
            }

            return bReturn;
        }

        /// <summary>
        /// Empty text while no inner device exists.
        /// </summary>
        public string LodestarFirmwareVersion
        {
            get
            {
                string sVersion = string.Empty;

                if (m_INS != null)
                {
                    sVersion = ((IINS)m_INS).LodestarFirmwareVersion;
                }

                return sVersion;
            }
        }

        /// <summary>
        /// Acoustic observations and the beacon list are handed straight to the inner device;
        /// nothing is buffered here.
        /// </summary>
        public void PublishAcousticObservations(IReadOnlyCollection<IDataItem> iAcousticObservations)
        {
            if (m_INS != null)
            {
                ((IINS)m_INS).PublishAcousticObservations(iAcousticObservations);
            }
        }

        public void SetAvailableBeacons(List<IBeacon> iBeaconList)
        {
            if (m_INS != null)
            {
                ((IINS)m_INS).SetAvailableBeacons(iBeaconList);
            }
        }

        public void Flush()
        {
        }

        /// <summary>
        /// The display name comes from the inner device; it is empty before one is created.
        /// </summary>
        public string GetName()
        {
            if (m_INS != null)
            {
                return m_INS.GetComputedDeviceDisplayName();
            }

            return string.Empty;
        }

        /// <summary>
        /// A fixed port-type label, independent of the inner device.
        /// </summary>
        public string GetPortType()
        {
            return string.Format("Lodestar");
        }

        /// <summary>
        /// Break signalling is not passed through: SendBreak reports false and SetBreakState does
        /// nothing.
        /// </summary>
        public bool SendBreak(int nBreakLengthMs)
        {
            return false;
        }

        public void SetBreakState(bool bOn)
        {
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID, InstrumentTime ValidityTime)
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // All four arguments go through unchanged, so scheduling and validity handling
                // belong to the inner device.
                bReturn = ((ICommunicationDevice)m_INS).Transmit(bData, TransmitTime, nMessageID, ValidityTime);
            }
            else
            {
                bReturn = false;
            }

            return bReturn;
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime, int nMessageID)
        {
            // Passing InstrumentTime.MinValue as the validity time sends the three-argument form
            // down the four-argument path.
            return Transmit(bData, TransmitTime, nMessageID, InstrumentTime.MinValue);
        }

        public bool Transmit(byte[] bData, InstrumentTime TransmitTime)
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // The two shorter overloads call the inner device's own overloads of the same
                // shape rather than the four-argument one.
                bReturn = ((ICommunicationDevice)m_INS).Transmit(bData, TransmitTime);
            }
            else
            {
                bReturn = false;
            }

            return bReturn;
        }

        public bool Transmit(byte[] bData)
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                bReturn = ((ICommunicationDevice)m_INS).Transmit(bData);
            }
            else
            {
                bReturn = false;
            }

            return bReturn;
        }

        public bool SubscribeForReception(ReceiveData RXDataHandler)
        {
            // Short-circuit evaluation keeps the cast from running while no device exists, and the
            // call then reports false.
            return m_INS != null && ((ICommunicationDevice)m_INS).SubscribeForReception(RXDataHandler);
        }

        public bool UnSubscribeForReception(ReceiveData RXDataHandler)
        {
            return false;
        }

        public bool Close()
        {
            if (m_INS != null)
            {
                m_INS.ShutDown();
            }

            // Returns true whether or not there was a device to shut down.
            return true;
        }

        /// <summary>
        /// Port function, trigger type and connection subscriptions are accepted and ignored.
        /// SetTriggerType still reports true.
        /// </summary>
        public void SetPortFunction(PortFunction ePortFunction)
        {
        }

        public bool SetTriggerType(bool bPositive)
        {
            return true;
        }

        public bool SetTriggerLength(int nLengthMicroseconds)
        {
            return false;
        }

        public void SubscribeForIsConnected(Connected ConnectedHandler)
        {
        }

        public void UnSubscribeForIsConnected(Connected ConnectedHandler)
        {
        }

        public bool SetPortVoltage(Voltages eVoltage)
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // The "as" cast allows for an inner device that lacks ICommunicationDevice; the
                // call then reports false.
                ICommunicationDevice commsDevice = m_INS as ICommunicationDevice;
                if (commsDevice != null)
                {
                    bReturn = commsDevice.SetPortVoltage(eVoltage);
                }
            }

            return bReturn;
        }

        public bool SetTriggerPortAssociation(string sName)
        {
            return false;
        }

        /// <summary>
        /// Always reads 0, and values written are discarded.
        /// </summary>
        public int ReferenceCount
        {
            get { return 0; }
            set { }
        }

        public int BaudRate
        {
            get
            {
                // -1 marks "no device" so that callers can tell it apart from a real baud rate.
                int nBaudRate = -1;

                if (m_INS != null)
                {
                    ICommunicationDevice commsDevice = m_INS as ICommunicationDevice;
                    if (commsDevice != null)
                    {
                        nBaudRate = commsDevice.BaudRate;
                    }
                }

                return nBaudRate;
            }
            // A write made before the device exists is dropped and not remembered for later.
            set
            {
                if (m_INS != null)
                {
                    ICommunicationDevice commsDevice = m_INS as ICommunicationDevice;
                    if (commsDevice != null)
                    {
                        commsDevice.BaudRate = value;
                    }
                }
            }
        }

        /// <summary>
        /// Data bits, parity and stop bits are fixed values that ignore writes. The serial framing
        /// of the inner device is not reflected here.
        /// </summary>
        public int Databits
        {
            get { return 0; }
            set { }
        }

        public Parity Parity
        {
            get { return Parity.None; }
            set { }
        }

        public StopBits Stopbits
        {
            get { return StopBits.One; }
            set { }
        }

        /// <summary>
        /// The command text, send time and timeout go to the inner device unchanged.
        /// </summary>
        public void SendCommand(string sCommand, PCInstrumentTime oSendAtTime, int nTimeOut)
        {
            if (m_INS != null)
            {
                ((IManualCommand)m_INS).SendCommand(sCommand, oSendAtTime, nTimeOut);
            }
        }

        public void TransmitData(byte[] bytesToTransmit)
        {
            if (m_INS != null)
            {
                ((IManualCommand)m_INS).TransmitData(bytesToTransmit);
            }
        }

        /// <summary>
        /// Reply subscriptions are registered on the inner device. A handler registered before
        /// SetDeviceType is lost, because nothing is queued here.
        /// </summary>
        public void SubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler, long nRate)
        {
            if (m_INS != null)
            {
                ((IManualCommand)m_INS).SubscribeTo_ManualCommandReply(ManualCommandReplyhandler, nRate);
            }
        }

        public void UnSubscribeTo_ManualCommandReply(BaseSuperDelegate ManualCommandReplyhandler)
        {
            if (m_INS != null)
            {
                ((IManualCommand)m_INS).UnSubscribeTo_ManualCommandReply(ManualCommandReplyhandler);
            }
        }

        public void ShutdownINS()
        {
            if (m_INS != null)
            {
                ((IINS)m_INS).ShutdownINS();
            }
        }

        public bool ResetSystem()
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // The results of ResetSystem and ResetINS come from the inner device; they are
                // false with no device.
                bReturn = ((IINS)m_INS).ResetSystem();
            }

            return bReturn;
        }

        public bool ResetINS()
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                bReturn = ((IINS)m_INS).ResetINS();
            }

            return bReturn;
        }

        public bool CheckTimeSyncStatus()
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // Time-sync status is false while no device exists, even though TimeSync itself
                // always returns null.
                bReturn = (m_INS as IINS).CheckTimeSyncStatus();
            }

            return bReturn;
        }

        /// <summary>
        /// The stream is passed through as it is. Whether it is read, written or closed is up to
        /// the inner device.
        /// </summary>
        public void DownloadConfiguration(Stream configurationFile)
        {
            if (m_INS != null)
            {
                ((IINS)m_INS).DownloadConfiguration(configurationFile);
            }
        }

        public void UploadConfiguration(Stream ConfigurationFile)
        {
            if (m_INS != null)
            {
                ((IINS)m_INS).UploadConfiguration(ConfigurationFile);
            }
        }

        /// <summary>
        /// Casts m_INS without a null check, so it needs SetDeviceType to have succeeded first.
        /// </summary>
        public bool IsStandalone
        {
            get { return ((IINS)m_INS).IsStandalone; }
            set { ((IINS)m_INS).IsStandalone = value; }
        }

        public void Reconnect()
        {
        }

        public void SetHandshaking(Handshake eHandShake)
        {
        }

        /// <summary>
        /// Handshaking is fixed at none, and SetHandshaking and the setter ignore their input.
        /// </summary>
        public Handshake FlowControl
        {
            get { return Handshake.None; }
            set { }
        }

        public string LodestarConfiguration
        {
            get
            {
                string sConfiguration = string.Empty;

                if (m_INS != null)
                {
                    // Empty text while no device exists.
                    sConfiguration = (m_INS as IINS).LodestarConfiguration;
                }

                return sConfiguration;
            }
        }

        public void StartINS()
        {
            if (m_INS != null)
            {
                (m_INS as IINS).StartINS();
            }
        }

        public bool CanSchedule()
        {
            bool bReturn = false;

            if (m_INS != null)
            {
                // Returns false when no device exists to schedule on.
                bReturn = (m_INS as ICommunicationDevice).CanSchedule();
            }

            return bReturn;
        }

        public DataParityStop DataParityStop
        {
            get { return default(DataParityStop); }
            set { }
        }

        /// <summary>
        /// The IP address and MAC address are kept on this wrapper and are not passed to the inner
        /// device.
        /// </summary>
        public IPAddress IpAddress { get; set; }

        public long MacAddress { get; set; }

        /// <summary>
        /// Like the other attitude members below, this casts m_INS directly. It needs the inner
        /// device to exist and to implement IAttitude.
        /// </summary>
        public double AttitudeSD
        {
            get { return ((IAttitude)m_INS).AttitudeSD; }
            set { ((IAttitude)m_INS).AttitudeSD = value; }
        }

        public double HeadingSD
        {
            get { return ((IAttitude)m_INS).HeadingSD; }
            set { ((IAttitude)m_INS).HeadingSD = value; }
        }

        public bool HasHeading
        {
            get { return ((IAttitude)m_INS).HasHeading; }
        }

        public bool UseHeading
        {
            get { return ((IAttitude)m_INS).UseHeading; }
            set { ((IAttitude)m_INS).UseHeading = value; }
        }

        public bool UseHeadingFlag
        {
            get { return ((IAttitude)m_INS).UseHeadingFlag; }
            set { ((IAttitude)m_INS).UseHeadingFlag = value; }
        }

        public bool UseMessageTime
        {
            get { return ((IAttitude)m_INS).UseMessageTime; }
            set { ((IAttitude)m_INS).UseMessageTime = value; }
        }

        public bool MessageContainsUtcTime
        {
            get { return ((IAttitude)m_INS).MessageContainsUtcTime; }
            set { ((IAttitude)m_INS).MessageContainsUtcTime = value; }
        }
    }

    /// <summary>
    /// Provides the device setup commands as separate lines, one command per array entry, in the
    /// order they are to be sent.
    /// </summary>
    internal class LodestarSetupHelper
    { 
        public static string[] GetDefaultSetupStrings()
        {
            // Splitting on '\n' with RemoveEmptyEntries drops the trailing empty entry left by the
            // final newline. Each command line becomes one entry, in order.
            return m_DefaultSetup.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A null stream gives an empty array.
        /// </summary>
        public static string[] GetSetupStringsFromFile(Stream fileStream)
        {
            List<string> setupStrings = new List<string>();

            try
            {
                if (fileStream != null)
                {
                    TextReader reader = new StreamReader(fileStream);
                    string sLine = string.Empty;
                    // ReadLine strips the line endings, so entries match the form of
                    // GetDefaultSetupStrings. Blank lines are kept as empty entries.
                    while ((sLine = reader.ReadLine()) != null)
                    {
                        setupStrings.Add(sLine);
                    }
                    // The stream is closed only after every line has been read. If reading throws,
                    // the stream is not closed here.
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // After a failure the method still returns the lines read before the exception.
                WindowsEvent.Log(ex);
            }

            return setupStrings.ToArray();
        }

        public static bool LodestarConfigFileExists(string sFilename)
        {
            return File.Exists(sFilename);
        }

        /// <summary>
        /// string.Format is given no arguments and the text contains no braces, so the text is used
        /// as written. The split above turns each "\n"-ended command into one entry, and the save
        /// command comes last.
        /// </summary>
        private static string m_DefaultSetup = string.Format(
             "OP 0 MSG 0\n" +               // We don't need any messages on OPn 0 at present.
             "OP 1 MSG 0\n" +               // We don't need any messages on OPn 1 at present.
             "OP 2 MSG 0\n" +               // We don't need any messages on OPn 2 at present.
             "OP 3 MSG 0\n" +               // We don't need any messages on OPn 3 at present.
             "OP 4 MSG 0\n" +               // Clear everything off of OPn 4

             "LOG 1 MSG 0\n" +              // We don't want log not to include message headers
             "LOG 2 MSG 0\n" +              // We don't want to log not to include message headers
             "LOG 3 MSG 0\n" +              // We don't want to log not to include message headers
             "LOG 4 MSG 0\n" +              // We don't want to log not to include message headers

             "IN 0 MSG 0\n" +               // We don't need any messages on IN0 at present
             "IN 1 MSG 0\n" +               // We don't need any messages on IN1 at present
             "IN 2 MSG 0\n" +               // We don't need any messages on IN2 at present
             "IN 3 MSG 0\n" +               // Accept RAW, USBL and GPS data
             "IN 4 MSG 0\n" +               // We don't need data on IN4 at present

             "INS USE 0\n" +                // Turn INS off until ZMD or USBL are sent.

             "INS RST\n" +                  // We shouldn't have to do this but the Lodestar keeps showing 'PSONPOS,2' alarms

             "OP 0 SER 9600 8 N 1\n" +      // OPn 0 (serial port 0) is: Use 9600, 8 data bits, NO parity, 1 stop bit
             "OP 0 EN 1\n" +                // OPn 0 focuses on baud rate changes
             "OP 0 MULTIPLEX 0\n" +

             "OP 1 SER 460800 8 N 1\n" +    // OPn 1 (RS485 fibre optic) is: Use 460800 (460.8kbps), 8 data bits, NO parity, 1 stop bit
             "OP 1 PROT 485F\n" +           // OPn 1 uses fibre optic RS485 protocol
             "OP 1 EN 1\n" +                // OPn 1 focuses on RS485F mode & baudrate
             "OP 1 MULTIPLEX 1\n" +         // OPn 1 is multiplexed output speed sharing with OPn 4
             "OP 1 POWER 1\n" +             // OPn 1 turn Medusa RS485 port off when not used
             "OP 1 MSG SON2 15 SID 0 SRC 0\n" +
             "OP 1 MSG + PSONTMS 1 SID 0 SRC 0\n" +
             "OP 1 MSG + NAV 5 SID 0 SRC 1\n" +


             "OP 2 SER 9600 8 N 1\n" +      // OPn 2 (serial port 2) is: Use 9600, 8 data bits, NO parity, 1 stop bit
             "OP 2 PROT 232\n" +            // OPn 2 uses standard RS232 protocol
             "OP 2 EN 1\n" +                // OPn 2 focuses on RS232 mode & baudrate
             "OP 2 MULTIPLEX 0\n" +			// OPn 2 is NOT multiplexed
             "OP 2 POWER 0\n" +				// OPn 2 Turn off RS232 protect/power as it's not used

             "OP 3 SER 9600 8 N 1\n" +      // OPn 3 (serial port 3) is: Use 9600, 8 data bits, NO parity, 1 stop bit
             "OP 3 PROT 485H\n" +           // OPn 3 uses half duplex RS422/485 protocol
             "OP 3 EN 1\n" +                // OPn 3 focuses on RS485H mode & baudrate
             "OP 3 MULTIPLEX 0\n" +			// OPn 3 is NOT multiplexed
             "OP 3 POWER 1\n" +				// OPn 3 Turn on RS485 protect/power

             "OP 4 SER 921600 8 N 1\n" +    // OPn 4 (SDLC link) is: Use 921600 (921.6kbps), 8 data bits, NO parity, 1 stop bit
             "OP 4 PROT 485H\n" +           // OPn 4 uses RS485 half duplex protocol
             "OP 4 EN 1\n" +                // OPn 4 focuses on RS485H mode & baudrate
             "OP 4 MULTIPLEX 1\n" +         // OPn 4 is multiplexed output speed across ports 4 and 1 (SON2,15 PSONTMS)
             "OP 4 POWER 1\n" +             // OPn 4 turn Medusa RS485 port off when not used
             
             "TRIG 0 ACTIVE 1\n" +          // Configure the trigger input Source 0 to use the rising edge for PPS
             "TSYS PPS 0\n" +               // Configure internal time source to use trigger input 0 as the source of PPS
             "TSYS ZDA 1\n" +               // Configure the ZDA source to be from input 1
             "TSYS SOURCE ZDA_1PPS\n" +     // use ZDA on input 1 and PPS from input 0
             "TSYS UPDATE 300\n" +          // Try sync to time every 5 mins (300 sec)
             
             "GPS QUALITY 1 7\n" +          // Assumptions: Offset estimated: 1 sec ... "guestimate"
                                            //              Drift estimated: 7us/sec ... "same as a Lodestar"
                
             "USBL QUALITY 0.0003 26.0 122.0\n" +
             "IN 1 MSG + USBL SID 2\n" +       // Input to IN1
             "IN 1 MSG + GPS SID 3\n" +
             "IN 1 MSG + PSONBCN SID 2\n" +
             // Input to IN3: messages from Medusa using 485
             "IN 3 MSG USBL SID 2\n" +

             "IMU GYRO 1\n" +
             "GC SID 1\n" +

             "GC RHC 0 SID 14\n" +
             "GC RHC 1 SID 15\n" +

             "GC LAT -22.9\n" +
           


             "LOG 0 MSG TXT DBG\n" +			// Channel 0 logs TXT and DBG
             "LOG 1 MSG IMU TMS CMD TXTP DBGP ALARMP ACKP\n" + // Channel 1 logs ...
             "LOG 1 MSG + PSONBCNP USBLP GPSP TRGP NAVCAL PMAT DXMAT\n" + // Channel 1 logs ...
             "LOG 1 MSG + NavQual\n" +
            

             "SYS TCVR1 1\n" +				// Charge tcvr 1 

             "SYS TCVR2 0\n" +				// DO NOT Charge tcvr 2 

             "INS START 300\n" +        // Start INS

             "INS USE ZMD SID 0\n" +            // Sensor 0, 
             "INS USE + USBL SID 0\n" +


             "INS SIGLEV 0\n" +           // INS uses signal level with some messages
             "DVL TRIG -\n" +

             "SYS SAVE FLASH\n");         // Save to the Lodestar Flash
    }
}
