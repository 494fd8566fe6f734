/*
 * Relays live sensor readings as $PSONMEAS sentences, one per observation, rather than formatting
 * tracked positions. The position-update handler does nothing, the base data-check timer is
 * stopped, and MRAMS updates are not requested. UpdateSensorSubscriptions keeps
 * m_ObservableDevices in step with the sensors to relay and subscribes OutputObservations to each
 * one. That callback formats attitude, depth or temperature items and transmits each sentence at
 * once. AppendNameSensorType reads the same list to label each sentence with its sensor, so the
 * list is shared under m_ObservableDevicesLock between subscription changes and callbacks.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Reports;
using Ixmebex.UID;
using Ixmebex.Time;


namespace Ixmebex.DeviceManager.Reports
{
    [Serializable()]
    public class Report_PSONMEAS : ReportBase
    {
        /// <summary>
        /// Holds the currently subscribed devices, each at most once, because additions come only
        /// from the set difference against this list.
        /// </summary>
        private List<IDevice> m_ObservableDevices = new List<IDevice>();
        /// <summary>
        /// Guards m_ObservableDevices; it is written in UpdateSensorSubscriptions and read in
        /// AppendNameSensorType.
        /// </summary>
        private LevelledReaderWriterLockSlim m_ObservableDevicesLock = new LevelledReaderWriterLockSlim(3, "m_ObservableDevicesLock");


        public Report_PSONMEAS(Device device, DeviceUID DeviceUID, 
                               ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, 
                               SuperDelegate commandSequenceStateChangedDelegate, 
                               SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Stopped at construction; output comes only from the sensor callbacks.
            base.m_DataCheckTimer.Stop();
        }

        /// <summary>
        /// Nothing to set up; the device list is built later by UpdateSensorSubscriptions.
        /// </summary>
        protected override void InitialiseDevice()
        {
        }

        public override bool Apply()
        {
            return true;        // Works on forced update
        }

        public override bool SupportsMultipleOutputs
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Positions are ignored; sentences come only from OutputObservations.
        /// </summary>
        public override void NewUpdateHandler(ReportPosition oPosition)
        {
        }

        /// <summary>
        /// Together with RequiresMRAMSUpdates returning false, this marks the report as fed by
        /// sensor observations, not by positions.
        /// </summary>
        public override bool IsSensorReport()
        {
            return true;
        }

        public override bool RequiresMRAMSUpdates()
        {
            return false;
        }

        public override void UpdateSensorSubscriptions(List<IDevice> newDevices)
        {
            // The whole diff-and-subscribe pass runs under the write lock, with 33000 passed as
            // the wait limit, so AppendNameSensorType never sees the list mid-change.
            using (m_ObservableDevicesLock.EnterWrite(33000))
            {
                // Except compares devices with default equality and drops duplicates. For example,
                // held {A,B} and new {B,C} add C, remove A and leave B subscribed. A null
                // newDevices throws ArgumentNullException from Except.
                List<IDevice> itemsToAdd = newDevices.Except(m_ObservableDevices).ToList();
                List<IDevice> itemsToRemove = m_ObservableDevices.Except(newDevices).ToList();

                foreach (IDevice observable in itemsToAdd)
                {
                    m_ObservableDevices.Add(observable);
                    // Subscribing passes the OutputObservations delegate, and the same delegate is
                    // passed to UnSubscribeTo_DeviceObservations below, so removal matches it.
                    observable.SubscribeTo_DeviceObservations(OutputObservations, 0L);
                }

                foreach (IDevice observable in itemsToRemove)
                {
                    m_ObservableDevices.Remove(observable);
                    observable.UnSubscribeTo_DeviceObservations(OutputObservations);
                }
            }
        }

        #region Observation Callbacks and Handlers for Synthetic Sensors
        /// <summary>
        /// Callback handler that outputs the observations (Pitch, Roll, Heading, Depth, Temperature) supplied from sensors
        /// </summary>
        protected void OutputObservations(object o, IList<EventArgs> eaList)
        {
                // An event can carry several argument objects. Only DeviceObservationEventArgs are
                // handled, and anything else is skipped.
                foreach (EventArgs ea in eaList)
                {
                    DeviceObservationEventArgs dea = ea as DeviceObservationEventArgs;
                    if (dea != null)
                    {
                        // Each data item gets its own sentence, started here without the $, which
                        // is added only after the checksum is computed.
                        foreach (IDataItem dataItem in dea.DeviceObservations)
                        {
                            bool isValidData = false;
                            string sReport = "PSONMEAS,";
                            // The type tests run in order, and an item takes only the first branch
                            // it matches. Items of any other type leave isValidData false and send
                            // nothing.
                            if (dataItem is IPitchRollHeadingObs)
                            {
                                IPitchRollHeadingObs iObs = (dataItem as IPitchRollHeadingObs);
                                // A valid attitude item from a DeviceUID source writes heading
                                // (normalised, two decimals), then pitch and roll (three
                                // decimals).
                                if (iObs.SourceUID as DeviceUID != null && iObs.PitchRollValid && iObs.HeadingValid)
                                {
                                    isValidData = true;
                                    var time = TimeProvider.ConvertToCommonTime(dataItem.TimeStamp);
                                    // The converted timestamp is formatted HHmmss.ff; for example,
                                    // 14:03:07.25 gives 140307.25.
                                    sReport += String.Format("{0},", time.ToString("HHmmss.ff"));
                                    sReport += AppendNameSensorType(iObs.SourceUID as DeviceUID, dataItem);
                                    sReport += String.Format("{0},{1},{2}",
                                    NormalizeHeading(iObs.Heading, 2).ToString("F2", CultureInfo.InvariantCulture), iObs.Pitch.ToString("F3", CultureInfo.InvariantCulture), iObs.Roll.ToString("F3", CultureInfo.InvariantCulture));
                                }
                                else
                                {
                                    isValidData = true; // "true" flag here as we just want to output what we have, whether there be missing values
                                    var time = TimeProvider.ConvertToCommonTime(dataItem.TimeStamp);
                                    sReport += String.Format("{0},", time.ToString("HHmmss.ff"));
                                    sReport += AppendNameSensorType(iObs.SourceUID as DeviceUID, dataItem);
                                    // This path writes an empty heading field, then pitch and
                                    // roll.
                                    sReport += String.Format("{0:F2},{1},{2}", "", iObs.Pitch.ToString("F3", CultureInfo.InvariantCulture), iObs.Roll.ToString("F3", CultureInfo.InvariantCulture));
                                }
                            }
                            else if (dataItem is IPitchRollObs)
                            {
                                IPitchRollObs iObs = (dataItem as IPitchRollObs);
                                if (iObs.SourceUID as DeviceUID != null && iObs.PitchValid && iObs.RollValid)
                                {
                                    isValidData = true;
                                    var time = TimeProvider.ConvertToCommonTime(dataItem.TimeStamp);
                                    sReport += String.Format("{0},", time.ToString("HHmmss.ff"));
                                    sReport += AppendNameSensorType(iObs.SourceUID as DeviceUID, dataItem);
                                    // Pitch/roll items also leave the heading field empty; the F2
                                    // specifier on an empty string has no effect.
                                    sReport += String.Format("{0:F2},{1},{2}", "", iObs.Pitch.ToString("F3", CultureInfo.InvariantCulture), iObs.Roll.ToString("F3", CultureInfo.InvariantCulture));
                                }
                            }
                            else if (dataItem is IDepthObs)
                            {
                                IDepthObs iObs = (dataItem as IDepthObs);
                                // Invalid depth or temperature items, or ones whose source is not
                                // a DeviceUID, produce no sentence.
                                if (iObs.SourceUID as DeviceUID != null && iObs.Valid)
                                {
                                    isValidData = true;
                                    var time = TimeProvider.ConvertToCommonTime(dataItem.TimeStamp);
                                    sReport += String.Format("{0},", time.ToString("HHmmss.ff"));
                                    sReport += AppendNameSensorType(iObs.SourceUID as DeviceUID, dataItem);
                                    // Depth fills the first value field with one decimal, and the
                                    // other two are the literal 0; for example, a depth of 12.345
                                    // gives 12.3,0,0.
                                    sReport += String.Format(CultureInfo.InvariantCulture, "{0:F1},{1},{2}", iObs.Depth, 0.0, 0.0);
                                }
                            }
                            else if (dataItem is ITemperatureObs)
                            {
                                ITemperatureObs iObs = (dataItem as ITemperatureObs);
                                if (iObs.SourceUID as DeviceUID != null && iObs.Valid)
                                {
                                    isValidData = true;
                                    var time = TimeProvider.ConvertToCommonTime(dataItem.TimeStamp);
                                    sReport += String.Format("{0},", time.ToString("HHmmss.ff"));
                                    sReport += AppendNameSensorType(iObs.SourceUID as DeviceUID, dataItem);
                                    // Temperature uses the same layout, so 8.96 gives 9.0,0,0.
                                    sReport += String.Format(CultureInfo.InvariantCulture, "{0:F1},{1},{2}", iObs.Temperature, 0.0, 0.0);
                                }
                            }

                            if (isValidData)
                            {
                                // The checksum is taken over the text without the $, and then the
                                // $ is prefixed and CRLF appended.
                                sReport = String.Format("${0}{1}", sReport, NMEALibrary.GetNMEAChecksumString(sReport));
                                sReport += "\r\n";
                                // ASCII encoding turns any non-ASCII character, such as one in a
                                // device display name, into '?'.
                                TransmitData(Encoding.ASCII.GetBytes(sReport), InstrumentTime.MinValue);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Builds the type tag, display name and type description fields, each followed by a comma;
        /// for example, a depth item gives DEPTH,&lt;display name&gt;,Depth Sensor,. The device is
        /// found by a linear scan of m_ObservableDevices under the read lock, and the last match
        /// wins.
        /// </summary>
        private string AppendNameSensorType(DeviceUID deviceUID, IDataItem iDataItem)
        {
            string sDeviceType = String.Empty;
            string sDeviceTypeString = String.Empty;
            IDevice iDevice = null;
            using (m_ObservableDevicesLock.EnterRead())
            {
                foreach (IDevice observable in m_ObservableDevices)
                {
                    if (observable.UID == deviceUID)
                    {
                        iDevice = observable;
                    }
                }
            }
            // The display name is read after the lock is released. An empty string comes back when
            // the item is null or no subscribed device has this UID.
            if (iDevice != null && iDataItem != null)
            {
                if (iDataItem is IPitchRollHeadingObs ||
                    iDataItem is IPitchRollObs)
                {
                    sDeviceType = "INCINT";
                    sDeviceTypeString = "Gyro Inc.";
                }
                else if (iDataItem is IDepthObs)
                {
                    sDeviceType = "DEPTH";
                    sDeviceTypeString = "Depth Sensor";
                }
                else if (iDataItem is ITemperatureObs)
                {
                    sDeviceType = "TEMP";
                    sDeviceTypeString = "Temp. Sensor";
                }
                // An item of none of the three types, with a matching device, still yields
                // ",<display name>,,".
                sDeviceType = sDeviceType + "," + iDevice.GetComputedDeviceDisplayName() + "," + sDeviceTypeString + ",";
            }
            return sDeviceType;
        }
        #endregion
    }
}
