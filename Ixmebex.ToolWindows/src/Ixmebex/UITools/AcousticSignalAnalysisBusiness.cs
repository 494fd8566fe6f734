/*
 * Forwards range-reply observations from the transceiver to the screen's RangeReplyObs event once
 * a beacon is selected, toggles transceiver and beacon multifix settings, and turns the Jx and Jy
 * terms of a USBL observation into direction cosines. Transceiver must be set before
 * SubscribeToObservations, because that method registers RangeReplyReceived with the transceiver
 * and then updates the beacon's settings. The beacon UID it stores is shared state that gates
 * forwarding. Both LMN methods predict the last node's grid position at the observation time and
 * look up the sound speed at that depth. They then scale Jx and Jy (for multifix, each sample's
 * Kx and Ky over the frequency) by it and derive Z so the vector has unit length.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.UID;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.UITools
{
    /// <summary>
    /// This class is the business layer.  It performs the primary tasks on behalf 
    /// of the calling form.  It is set to "Public" in case the screen ever needs
    /// to be instanted from another location.  There should be one business class
    /// assigned to each sceen object created.
    /// </summary>
    public class AcousticSignalAnalysisBusiness : MarshalByRefObject
    {
        /// <summary>
        /// Must be set through Transceiver before SubscribeToObservations, which calls into it
        /// without a null check.
        /// </summary>
        private ITransceiver m_Transceiver;
        private IScheduler m_Scheduler;
        private IDeviceProvider m_DeviceProvider;
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IEnvironmentalManager m_EnvironmentalManager;
        private IFilterManager m_FilterManager;
        /// <summary>
        /// Null until SubscribeToObservations stores a beacon; while it is null, RangeReplyReceived
        /// forwards nothing.
        /// </summary>
        private ReferenceFrameUID m_BeaconUID;

        /// <summary>
        /// Set to null to allow for infinate lifetime across the lifetime of the application
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Read/write the Transceiver object
        /// </summary>
        public ITransceiver Transceiver
        {
            get { return m_Transceiver; }
            set { m_Transceiver = value; }
        }

        /// <summary>
        /// Read/Write access to the Beacon UID
        /// </summary>
        public ReferenceFrameUID BeaconUID
        {
            get { return m_BeaconUID; }
            set { m_BeaconUID = value; }
        }

        /// <summary>
        /// Constructor.  Passes in needed parameters and prepares internal variables.
        /// </summary>
        /// <param name="iScheduler">IScheduler interface object.</param>
        /// <param name="iDeviceProvider">IDeviceProvider interface object.</param>
        /// <param name="iReferenceFrameManager">IReferenceFrameManager interface object.</param>
        /// <param name="iTracker">ITracker interface object.</param>
        public AcousticSignalAnalysisBusiness(IScheduler iScheduler, 
            IDeviceProvider iDeviceProvider,
            IReferenceFrameManager iReferenceFrameManager,
            ITracker iTracker)
        {
            m_Scheduler = iScheduler;
            m_DeviceProvider = iDeviceProvider;
            m_ReferenceFrameManager = iReferenceFrameManager;
            // iTracker must not be null; only its environmental and filter managers are kept, for
            // sound-speed lookup and position prediction.
            m_EnvironmentalManager = iTracker.EnvironmentalManagerInterface;
            m_FilterManager = iTracker.FilterManagerInterface;
        }

        /// <summary>
        /// Event for USBL and Multifix range reply observations
        /// </summary>
        public event RangeReplyObsHandler RangeReplyObs;
        public delegate void RangeReplyObsHandler(DeviceObservationEventArgs ea);

        /// <summary>
        /// Used for subscribing to the RangeReply Observation event for a Transceiver.  The 
        /// range reply observations are pass back up to the Transceiver form
        /// </summary>
        /// <param name="sender">Object from which the call orginated</param>
        /// <param name="eaList">A list of EventArgs</param>
        public void RangeReplyReceived(
            object sender, IList<EventArgs> eaList)
        {
            // Loop through list of events
            foreach (EventArgs ea in eaList)
            {
                // Exact type comparison, so subclasses of these two types are skipped; an
                // AcousticObservationEventArgs passes this test but is forwarded only if the cast
                // below yields a DeviceObservationEventArgs.
                if (ea.GetType() == typeof(DeviceObservationEventArgs) ||
                    ea.GetType() == typeof(AcousticObservationEventArgs))
                {
                    if (RangeReplyObs != null && m_BeaconUID != null)  // only capture beacon observations
                    {
                        // pass the range reply to the main form
                        try
                        {
                            // Exceptions thrown by the screen's handler are caught and dropped, so
                            // one failing observation does not stop the rest of the list from
                            // being delivered.
                            DeviceObservationEventArgs eaAOEA = ea as DeviceObservationEventArgs;

                            if ( eaAOEA != null )
                            {
                                RangeReplyObs( eaAOEA );
                            }
                        } catch ( Exception )
                        {

                        }
                    }
                }
            }
        }

        public void SubscribeToObservations(ReferenceFrameUID beaconRFUID)
        {
            // Stored first because SetBeaconMultifixMode below and the forwarding check in
            // RangeReplyReceived both read it.
            m_BeaconUID = beaconRFUID;

            // Note: Don't specify a sample sequence number for any of these subscriptions
            // as you don't want call backs on datasets which have been previously
            // generated by the system.

            // Need to subscribe to transceiver observations in order to recieve seapath and USBL observations (range reply)
            ((IDevice)m_Transceiver).SubscribeTo_DeviceObservations(new Generic.DataTypes.Primitives.BaseSuperDelegate(RangeReplyReceived), 0);

            // Turns on spatial correlation in the selected beacon's current settings.
            SetBeaconMultifixMode(true);
        }

        public void UnSubscribeToObservations()
        {
            // Check for an unhandled transceiver
            if ( m_Transceiver != null )
            {
                // Removal passes a fresh delegate over the same method and target as the one given
                // in SubscribeToObservations; the stored beacon UID is left unchanged.
                ((IDevice)m_Transceiver).UnSubscribeTo_DeviceObservations(new Generic.DataTypes.Primitives.BaseSuperDelegate(RangeReplyReceived));
            }
        }

        // Set the transceiver configuration for multifix mode
        public void SetTcvrMultifixMode(bool bSet, bool bEnableDiagnosticOverride)
        {
            if (m_Transceiver != null)
            {
                // bSet true passes false to UseInternalMultifix, so the transceiver's internal
                // multifix is turned off when this mode is set and turned on when it is cleared.
                if (bSet == true)
                {
                    m_Transceiver.UseInternalMultifix(false, bEnableDiagnosticOverride);
                }
                else
                {
                    m_Transceiver.UseInternalMultifix(true, bEnableDiagnosticOverride);

                }
            }
        }

        // Set the beacon configuration for multifix mode
        public void SetBeaconMultifixMode(bool bSet)
        {
            // If m_BeaconUID is not a DeviceUID the cast gives null; only a device implementing
            // IBeacon is changed, and any other device is ignored.
            IDevice beaconDevice = m_DeviceProvider.GetDevice(m_BeaconUID as DeviceUID);
            if (beaconDevice != null && beaconDevice is IBeacon)
            {
                IBeacon beacon = ((IBeacon)beaconDevice);
                BeaconProperties acSettings = beacon.GetCurrentSettings();
                acSettings.RequiresSpatialCorrelation = bSet;
            }

        }

        /// <summary>
        /// Given a range reply observation, compute the "lmn" angles and pass back
        /// using reference parameters.  Return "true" if successful,
        /// "false" if not.
        /// </summary>
        /// <param name="usblObs">USBLRangeObs object</param>
        /// <param name="oLMN">PositionXYZ object</param>
        /// <returns>true if successful, false if not</returns>
        public bool CalculateLMN(USBLRangeObs usblObs, out PositionXYZ oLMN)
        {
            // Stays false with oLMN null when the observation is null, invalid, or lacks valid Jx
            // and Jy.
            bool bSuccess = false;
            oLMN = null;

            // Only support for valid USBL Observations with valid LMN
            if (usblObs != null && usblObs.Valid && usblObs.JxJyValid)
            {
                // Fallback sound speed, kept if the prediction or lookup below throws.
                double sv = 1485.0;
                DeviceUID llNodeUID = null;
                // Created with all axes invalid, so a failure in the second try block still
                // returns a non-null object alongside false.
                oLMN = new PositionXYZ();
                oLMN.X = 0.0;
                oLMN.Y = 0.0;
                oLMN.Z = 0.0;
                oLMN.XValid = false;
                oLMN.YValid = false;
                oLMN.ZValid = false;

                try
                {
                    // Get LL node
                    llNodeUID = usblObs.Nodes[usblObs.Nodes.Count - 1].NodeID as DeviceUID;

                    // Get 3D AR
                    // But, to do this, we need a Grid Pos obs
                    GridPositionObs gp = new GridPositionObs();
                    // The source is the last entry of usblObs.Nodes; an empty list throws, is
                    // logged, and leaves sv at its fallback.
                    gp.SourceUID = llNodeUID;
                    gp.TimeStamp = usblObs.TimeStamp;
                    // Predicts the node's grid position at the observation's time; when no valid
                    // depth results, sound speed is taken at depth 0.0.
                    GridPositionObs gpo = m_FilterManager.Predict( gp ) as GridPositionObs;
                    if (gpo != null && gpo.ZValid)
                    {
                        sv = m_EnvironmentalManager.GetSV(gpo.Z);
                    }
                    else
                    {
                        sv = m_EnvironmentalManager.GetSV(0.0);
                    }
                }
                catch( Exception ex )
                {
                    WindowsEvent.Log( ex );
                }
            
                // Get the Lxyz values
                try
                {
                    double dX, dY, dZ;
                    JxJyToLMN(usblObs.Jx, usblObs.Jy, sv, out dX, out dY, out dZ);

                    oLMN.X = dX;
                    oLMN.Y = dY;
                    oLMN.Z = dZ;
                    oLMN.XValid = true;
                    oLMN.YValid = true;
                    oLMN.ZValid = true;

                    // Reached only after all three components and their valid flags are set.
                    bSuccess = true;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Given a range reply observation, compute the "lmn" angles and pass back
        /// using reference parameters.  Return "true" if successful,
        /// "false" if not.
        /// </summary>
        /// <param name="usblObs">USBLRangeObs object</param>
        /// <param name="oLMN">PositionXYZ object</param>
        /// <returns>true if successful, false if not</returns>
        public bool CalculateMultifixLMN(USBLRangeObs usblObs, out PositionXYZ[] oLMN)
        {
            // Requires at least one good sample rather than valid Jx and Jy; otherwise false is
            // returned with oLMN null.
            bool bSuccess = false;
            oLMN = null;

            // Only support for valid Multifix Observations with valid LMN
            if (usblObs != null && usblObs.Valid && usblObs.GoodSamples > 0)
            {
                // Same sound-speed lookup as CalculateLMN, with the same fallback value and the
                // last node as source.
                double sv = 1485.0;
                DeviceUID llNodeUID = null;
               
                try
                {
                    // Get LL node
                    llNodeUID = usblObs.Nodes[usblObs.Nodes.Count - 1].NodeID as DeviceUID;

                    // Get 3D AR
                    // But, to do this, we need a Grid Pos obs
                    GridPositionObs gp = new GridPositionObs();
                    gp.SourceUID = llNodeUID;
                    gp.TimeStamp = usblObs.TimeStamp;
                    GridPositionObs gpo = m_FilterManager.Predict(gp) as GridPositionObs;
                    if (gpo != null && gpo.ZValid)
                    {
                        sv = m_EnvironmentalManager.GetSV(gpo.Z);
                    }
                    else
                    {
                        sv = m_EnvironmentalManager.GetSV(0.0);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                // compute a LMN for each sample in multifix dataset
                oLMN = new PositionXYZ[usblObs.PhaseDataSamplesNum];

                // The array holds PhaseDataSamplesNum entries; with zero samples it stays empty
                // and the method returns false. Each entry is computed from that sample's Kx and
                // Ky over the frequency, as the mean Jx and Jy are from the mean Kx and Ky.
                for (int iSampleNum = 0; iSampleNum < usblObs.PhaseDataSamplesNum; iSampleNum++)
                {
                    // Get the Lxyz values
                    try
                    {
                        double dX, dY, dZ;
                        JxJyToLMN(usblObs.KxMultiFixData[iSampleNum] / usblObs.FrequencyHz, usblObs.KyMultiFixData[iSampleNum] / usblObs.FrequencyHz, sv, out dX, out dY, out dZ);

                        oLMN[iSampleNum] = new PositionXYZ();
                        oLMN[iSampleNum].X = dX;
                        oLMN[iSampleNum].Y = dY;
                        oLMN[iSampleNum].Z = dZ;
                        oLMN[iSampleNum].XValid = true;
                        oLMN[iSampleNum].YValid = true;
                        oLMN[iSampleNum].ZValid = true;

                        // Set by any sample that completes, so true can be returned even when
                        // other entries threw and were left null.
                        bSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Jx and Jy times sound speed give the X and Y cosines. Example: Jx 0.0004, Jy 0.0002 and
        /// sv 1500 give X 0.6 and Y 0.3, so the sum is 0.45 and Z = -sqrt(0.55) ≈ -0.742, a unit
        /// vector with negative Z.
        /// </summary>
        private static void JxJyToLMN(double jx, double jy, double sv, out double dX, out double dY, out double dZ)
        {
            dX = jx * sv;
            dY = jy * sv;
            double dSum = Math.Pow(dX, 2.0) + Math.Pow(dY, 2.0);

            dZ = 1 - dSum;
            // When the sum exceeds one, Z is clamped to zero and X and Y are divided by
            // sqrt(sum) to restore unit length. Example: X 0.9 and Y 0.6 give a sum of
            // 1.17, so X ≈ 0.832 and Y ≈ 0.555.
            if (dZ < 0 )
            {
                dZ = 0.0;
                double dLength = Math.Sqrt(dSum);
                dX /= dLength;
                dY /= dLength;
            }
            else
                dZ = -1.0 * Math.Sqrt(dZ);
        }
    }
}
