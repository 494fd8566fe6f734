/*
 * Plans the timing for one interrogation cycle along an ordered chain of up to four nodes: the
 * first node transmits, and the reply is listened for at the last non-null node. Construction sets
 * the transmit pulse first and then adds receive windows. Each window is either centred on a
 * travel time predicted by the filter or the caller, or sized from maximum range, turnaround times
 * and reply payload when no prediction exists. Callers may then add extra windows, override or
 * shift timings, and convert both kinds of pulse into device-layer pulses timed in milliseconds
 * from the cycle start. A returned range observation is matched back by channel, band and exact
 * node order, and a valid travel time from the first window is stored in the registers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;

namespace Ixmebex.Scheduler
{
    public class NodeList
    {
        /// <summary>
        /// Set by every constructor through _SetTxPulse.
        /// </summary>
        private TxPulse _TxPulse;
        /// <summary>
        /// Receive windows in the order they were added; index 0 is the main window and is the only
        /// one whose travel time CompleteObservation writes to the registers.
        /// </summary>
        private List<RxPulse> _lstRxPulses = new List<RxPulse>();
        /// <summary>
        /// Node chain in polling order, with empty slots null; the chain properties find its end by
        /// checking the highest slot first.
        /// </summary>
        private DeviceUID _TxNodeUID;
        private DeviceUID _Node1UID;
        private DeviceUID _Node2UID;
        private DeviceUID _Node3UID;
        private ISystemInterface _pISystem;
        /// <summary>
        /// Set only by CompleteObservation when a matching observation has a positive, valid travel
        /// time; Initialise clears it.
        /// </summary>
        private bool _MeasurementValid;

        /// <summary>
        /// Two-node chain, a transmitting node and one polled node; the unused slots are passed on
        /// as null.
        /// </summary>
        public NodeList(DataObjectUID pCycleUID, PCInstrumentTime oCycleStart, ISystemInterface pISystem, IChannel pInterrogateChannel
            , TimeSpan TxLength, IChannel pReplyChannel, DeviceUID pNode0, DeviceUID pNode1, FilterStatus oFilterStatus)
        {
            DeviceUID oNode2 = null;
            DeviceUID oNode3 = null;
            Initialise(pCycleUID, oCycleStart, pISystem, pInterrogateChannel, TxLength, pReplyChannel, pNode0, pNode1, oNode2, oNode3, oFilterStatus);
        }

        /// <summary>
        /// Three-node chain; the fourth slot is passed on as null.
        /// </summary>
        public NodeList(DataObjectUID pCycleUID, PCInstrumentTime oCycleStart, ISystemInterface pISystem, IChannel pInterrogateChannel
            , TimeSpan TxLength, IChannel pReplyChannel, DeviceUID pNode0, DeviceUID pNode1, DeviceUID pNode2, FilterStatus oFilterStatus)
        {
            DeviceUID oNode3 = null;
            Initialise(pCycleUID, oCycleStart, pISystem, pInterrogateChannel, TxLength, pReplyChannel, pNode0, pNode1, pNode2, oNode3, oFilterStatus);
        }

        public NodeList(DataObjectUID pCycleUID, PCInstrumentTime oCycleStart, ISystemInterface pISystem, IChannel pInterrogateChannel
            , TimeSpan TxLength, IChannel pReplyChannel, DeviceUID pNode0, DeviceUID pNode1, DeviceUID pNode2, DeviceUID pNode3, FilterStatus oFilterStatus)
        {
            Initialise(pCycleUID, oCycleStart, pISystem, pInterrogateChannel, TxLength, pReplyChannel, pNode0, pNode1, pNode2, pNode3, oFilterStatus);
        }


        /// <summary>
        /// Live-tracking path: skips the filter and the range-based sizing and places one window
        /// around the caller's predicted travel time. The node fields must be set before
        /// _SetTxPulse and the RxPulse below, because TxPower, thresholds and attenuation are read
        /// through ReplySourceNodeUID.
        /// </summary>
        public NodeList(DataObjectUID pCycleUID, PCInstrumentTime oCycleStart, ISystemInterface pISystem, IChannel pInterrogateChannel
            , TimeSpan TxLength, IChannel pReplyChannel, DeviceUID pNode0, DeviceUID pNode1, DeviceUID pNode2, TimeSpan oPredictedTT)
        {
            _pISystem = pISystem;

            _TxNodeUID = pNode0;
            _Node1UID = pNode1;
            _Node2UID = pNode2;
            _Node3UID = null;

            // Transmission waits the system's minimum delay after the cycle start, except when the
            // transmitting node is a responder, which transmits at the cycle start itself.
            PCInstrumentTime oTxStart = oCycleStart + _pISystem.GetMinimumTxDelay();
            if (_pISystem.IsResponder(pNode0))
            {
                oTxStart = oCycleStart;
            }
            _SetTxPulse(oTxStart, pInterrogateChannel, TxLength, pCycleUID);

            // predicted live tracking
            TimeSpan oRxHalfWindow = _pISystem.GetRxWindow();
            // Centres the window on the predicted arrival: with a travel time of 800 ms and a 20
            // ms half window, it opens 780 ms after transmit, lasts 40 ms and closes at 820 ms.
            // The last argument records that 780 ms offset from the transmit start.
            PCInstrumentTime oRxStart = oTxStart + oPredictedTT - oRxHalfWindow;
            RxPulse oRxPulse = new RxPulse(oRxStart, (oRxHalfWindow + oRxHalfWindow), pReplyChannel, oPredictedTT, pCycleUID,
                RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, (oRxStart - oTxStart));
            _lstRxPulses.Add(oRxPulse);
        }

        /// <summary>
        /// Stays true unless the unpredicted sizing in _AddRxPulses or AddPPMRxPulse runs.
        /// </summary>
        private bool _bPredicted = true;
        public bool Predicted
        {
            get
            {
                return _bPredicted;
            }
        }

        /// <summary>
        /// Falls back to 13 dB when there is no reply source node or the system returns NaN for it.
        /// </summary>
        private double Detection_dB
        {
            get
            {
                double dThreshold = 13.0;
                DeviceUID oTransceiverUID = ReplySourceNodeUID;
                if (oTransceiverUID != null)
                {
                    double dDetThreshold = _pISystem.GetDetection_dB(oTransceiverUID);
                    if (!double.IsNaN(dDetThreshold))
                    {
                        dThreshold = dDetThreshold;
                    }
                }
                return dThreshold;
            }
        }

        /// <summary>
        /// Same fallback rule as Detection_dB, with 15 dB.
        /// </summary>
        private double Validation_dB
        {
            get
            {
                double dThreshold = 15.0;
                DeviceUID oTransceiverUID = ReplySourceNodeUID;
                if (oTransceiverUID != null)
                {
                    double dValThreshold = _pISystem.GetValidation_dB(oTransceiverUID);
                    if (!double.IsNaN(dValThreshold))
                    {
                        dThreshold = dValThreshold;
                    }
                }
                return dThreshold;
            }
        }

        /// <summary>
        /// Default enum value when the chain has only a transmitting node; otherwise the reply
        /// source node's setting.
        /// </summary>
        private Range_Power TxPower
        {
            get
            {
                Range_Power eTxPower = default(Range_Power);
                DeviceUID oTransceiverUID = ReplySourceNodeUID;
                if (oTransceiverUID != null)
                {
                    eTxPower = _pISystem.GetTxPower(oTransceiverUID);
                }
                return eTxPower;
            }
        }

        /// <summary>
        /// Zero when there is no reply source node.
        /// </summary>
        private int GetNodeAttenuation
        {
            get
            {
                int iAttenuation = 0;
                DeviceUID oTransceiverUID = ReplySourceNodeUID;
                if (oTransceiverUID != null)
                {
                    iAttenuation = _pISystem.GetAttenuation(oTransceiverUID);
                }
                return iAttenuation;
            }
        }

        /// <summary>
        /// Shared by three of the constructors. Because it is public, calling it again replaces the
        /// node chain and the transmit pulse but adds to the existing receive windows, since the
        /// list is not cleared here.
        /// </summary>
        public void Initialise(DataObjectUID pCycleUID, PCInstrumentTime oCycleStart, ISystemInterface pISystem, IChannel pInterrogateChannel
            , TimeSpan TxLength, IChannel pReplyChannel, DeviceUID pNode0, DeviceUID pNode1, DeviceUID pNode2, DeviceUID pNode3, FilterStatus oFilterStatus)
        {
            _pISystem = pISystem;
            _MeasurementValid = false;

            // Nodes are stored first because _SetTxPulse and _AddRxPulses read TxPower, the
            // thresholds and NodeCount from them.
            _TxNodeUID = pNode0;
            _Node1UID = pNode1;
            _Node2UID = pNode2;
            _Node3UID = pNode3;

            PCInstrumentTime oTxStart = oCycleStart + _pISystem.GetMinimumTxDelay();
            if (_pISystem.IsResponder(pNode0))
            {
                oTxStart = oCycleStart;
            }
            // The transmit pulse must exist before _AddRxPulses, whose three-way branch adds its
            // duration to the reverberation guard.
            _SetTxPulse(oTxStart, pInterrogateChannel, TxLength, pCycleUID);
            _AddRxPulses(oTxStart, pReplyChannel, pCycleUID, oFilterStatus);
        }

        /// <summary>
        /// Moves absolute start times only; durations and the transmit-relative offsets stored in
        /// each window stay as they were. They remain consistent because every pulse moves by the
        /// same amount.
        /// </summary>
        public void ShiftNodeList(TimeSpan oShift)
        {
            if (_TxPulse != null)
            {
                _TxPulse.Start += oShift;
            }
            foreach (RxPulse oRxPulse in _lstRxPulses)
            {
                oRxPulse.Start += oShift;
            }
        }

        /// <summary>
        /// Converts the transmit pulse into a device-layer pulse timed in milliseconds from
        /// oCycleStartTime; for example, a transmit at cycle start + 50 ms gives 50.0. Power and
        /// band are passed as integer values. Returns the transmitting node, or null with nothing
        /// added when there is no transmit pulse.
        /// </summary>
        public DeviceUID GetDMTransmitPulses(List<ITransmitPulse> pPulseList, PCInstrumentTime oCycleStartTime)
        {
            DeviceUID oTransceiverUID = null;
            if (_TxPulse != null)
            {
                TimeSpan oTxStart = _TxPulse.Start - oCycleStartTime;

                Frequency_Band eFreqBand = _TxPulse.Channel.Band;

                TransmitPulse oInterrogatePulse = new TransmitPulse(_TxPulse.Channel, (int)_TxPulse.Power, oTxStart.TotalMilliseconds, (int)eFreqBand);
                pPulseList.Add(oInterrogatePulse);
                oTransceiverUID = TxNodeUID;
            }
            return oTransceiverUID;
        }

        /// <summary>
        /// Adds one device-layer window per non-null receive window, with start and end in
        /// milliseconds from oCycleStartTime. The return value is RxNodeUID if any window was
        /// added, otherwise null.
        /// </summary>
        public DeviceUID GetDMReceivePulses(List<IReceivePulse> pPulseList, PCInstrumentTime oCycleStartTime)
        {
            DeviceUID oTransceiverUID = null;
            foreach (RxPulse oRxPulse in _lstRxPulses)
            {
                if (oRxPulse != null)
                {
                    oTransceiverUID = RxNodeUID;
                    TimeSpan oStart = oRxPulse.Start - oCycleStartTime;
                    TimeSpan oEnd = oRxPulse.End - oCycleStartTime;

                    // These flags are looked up for the node that sends the reply, not for the
                    // node being listened to, and are the same for every window.
                    bool bPVT = _pISystem.IsPVTTransponder(ReplySourceNodeUID);
                    bool bSpatialCorrelation = _pISystem.RequestSpatialCorrelation(ReplySourceNodeUID);

                    IReceivePulse oReplyPulse = new ReceivePulse(oRxPulse.Channel, oRxPulse.RxAttenuation_dB, oRxPulse.Detection_dB, oRxPulse.Validation_dB, oStart.TotalMilliseconds, oEnd.TotalMilliseconds, 0, bPVT, bSpatialCorrelation);
                    pPulseList.Add(oReplyPulse);
                }
            }
            return oTransceiverUID;
        }

        public DeviceUID TxNodeUID
        {
            get { return _TxNodeUID; }
        }

        /// <summary>
        /// Null when there is no transmit pulse.
        /// </summary>
        public IChannel InterrogateChannel
        {
            get
            {
                IChannel oUserInterrogateChannel = null;
                if (_TxPulse != null)
                {
                    oUserInterrogateChannel = _TxPulse.Channel;
                }
                return oUserInterrogateChannel;
            }
        }

        /// <summary>
        /// Last non-null polled node, where the reply is heard: for the chain A, B, C it is C.
        /// </summary>
        public DeviceUID RxNodeUID
        {
            get
            {
                DeviceUID polledUID = null;
                if (_Node3UID != null)
                {
                    polledUID = _Node3UID;     // last node
                }
                else if (_Node2UID != null)
                {
                    polledUID = _Node2UID;
                }
                else if (_Node1UID != null)
                {
                    polledUID = _Node1UID;     // first node
                }
                return polledUID;
            }
        }

        /// <summary>
        /// The node just before RxNodeUID, the one whose reply reaches it: for A, B, C it is B, and
        /// for A, B it is A. Null when only the transmitting node is set. Thresholds, power and
        /// attenuation are all looked up for this node.
        /// </summary>
        public DeviceUID ReplySourceNodeUID
        {
            get
            {
                DeviceUID polledUID = null;
                if (_Node3UID != null)
                {
                    polledUID = _Node2UID;     // third last node
                }
                else if (_Node2UID != null)
                {
                    polledUID = _Node1UID;     // second last node
                }
                else if (_Node1UID != null)
                {
                    polledUID = _TxNodeUID;     // first node
                }
                return polledUID;
            }
        }

        /// <summary>
        /// Counts up to the highest non-null slot, so it is 0 when even the transmitting node is
        /// null.
        /// </summary>
        public int NodeCount
        {
            get
            {
                int iNodeCount = 0;
                if (_Node3UID != null) iNodeCount = 4;
                else if (_Node2UID != null) iNodeCount = 3;
                else if (_Node1UID != null) iNodeCount = 2;
                else if (_TxNodeUID != null) iNodeCount = 1;
                return iNodeCount;
            }
        }

        /// <summary>
        /// Sum of GetTat over every non-null node, including the transmitting one; for example, 10
        /// + 30 + 30 ms gives 70 ms for a three-node chain.
        /// </summary>
        public TimeSpan TotalTurnAroundTime_ms
        {
            get
            {
                TimeSpan oTotalTAT = TimeSpan.FromSeconds(0);
                if (_TxNodeUID != null)
                {
                    oTotalTAT = oTotalTAT + _pISystem.GetTat(_TxNodeUID);
                }
                if (_Node1UID != null)
                {
                    oTotalTAT = oTotalTAT + _pISystem.GetTat(_Node1UID);
                }
                if (_Node2UID != null)
                {
                    oTotalTAT = oTotalTAT + _pISystem.GetTat(_Node2UID);
                }
                if (_Node3UID != null)
                {
                    oTotalTAT = oTotalTAT + _pISystem.GetTat(_Node3UID);
                }
                return oTotalTAT;
            }
        }

        public TxPulse GetTransmitPulse()
        {
            return _TxPulse;
        }

        /// <summary>
        /// Returns the live list, so changes the caller makes alter this plan.
        /// </summary>
        public List<RxPulse> GetReceivePulses()
        {
            return _lstRxPulses;
        }

        /// <summary>
        /// Returns the window count. bAllPredicted becomes false if any window's predicted travel
        /// time is zero or negative, and stays true for an empty list.
        /// </summary>
        public int GetReceivePulseCount(out bool bAllPredicted)
        {
            bAllPredicted = true;
            foreach (RxPulse oPulse in _lstRxPulses)
            {
                if (oPulse.PredictedTT <= TimeSpan.Zero)
                {
                    bAllPredicted = false;
                }
            }
            return _lstRxPulses.Count;
        }

        public List<DeviceUID> Nodes
        {
            get
            {
                List<DeviceUID> oDeviceUIDs = new List<DeviceUID>();
                return oDeviceUIDs;
            }
        }

        /// <summary>
        /// Builds a text table of the node chain and pulse times in milliseconds relative to
        /// oEarliest, then shortens channel names by text replacement.
        /// </summary>
        public void PrintDebug(PCInstrumentTime oEarliest)
        {
            StringBuilder sb = new StringBuilder("Node list: ", 50);
            if (_TxNodeUID != null)
            {
                sb.Append(_TxNodeUID);
            }
            if (_Node1UID != null)
            {
                sb.Append(", " + _Node1UID);
            }
            if (_Node2UID != null)
            {
                sb.Append(", " + _Node2UID);
            }
            if (_Node3UID != null)
            {
                sb.Append(", " + _Node3UID);
            }
            sb.Append(Environment.NewLine);

            if (_TxPulse != null)
            {
                sb.Append("     Tx: " + _TxPulse.Channel);
                sb.AppendFormat(" {0,8:0.0}-{1,8:0.0} ms",
                    (_TxPulse.Start - oEarliest).TotalMilliseconds,
                    (_TxPulse.End - oEarliest).TotalMilliseconds);
            }
            sb.Append(Environment.NewLine);

            foreach (RxPulse oPulse in _lstRxPulses)
            {
                if (oPulse != null)
                {
                    sb.Append("     Rx: " + oPulse.Channel);
                    sb.AppendFormat(" {0,8:0.0}-{1,8:0.0} ms at {2,8:0.0}ms",
                        (oPulse.Start - oEarliest).TotalMilliseconds,
                        (oPulse.End - oEarliest).TotalMilliseconds,
                        oPulse.PredictedTT.TotalMilliseconds);
                }
            }

            sb.Replace("TypDet", "    ");
            sb.Replace("LowDet", "Low ");
            sb.Replace("Hydrophone ", "");
            sb.Replace("Hydrophone", "");
        }

        // compare the observation we just got with what we theoretically here.
        private bool _MatchNodeIDsToNodeList(List<INode> pNodes)
        {
            // Collects the non-null nodes in chain order. The observation must list exactly the
            // same nodes in the same order, so A, B, C does not match C, B, A or A, B.
            List<DeviceUID> oNodeList = new List<DeviceUID>();
            if (_TxNodeUID != null)
            {
                oNodeList.Add(_TxNodeUID);
            }
            if (_Node1UID != null)
            {
                oNodeList.Add(_Node1UID);
            }
            if (_Node2UID != null)
            {
                oNodeList.Add(_Node2UID);
            }
            if (_Node3UID != null)
            {
                oNodeList.Add(_Node3UID);
            }
            if (oNodeList.Count != pNodes.Count)
            {
                return false;
            }
            for (int i = 0; i < pNodes.Count; i++)
            {
                if (pNodes[i].NodeID != oNodeList[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the first non-null window whose channel ID and integer band equal the
        /// observation's and whose node list matches. A match returns true even when the travel
        /// time is zero or invalid, which tells the caller the observation belonged to this cycle;
        /// only a positive, valid travel time sets MeasurementValid.
        /// </summary>
        public bool CompleteObservation(IRangeObs pRangeObs, Registers pRegisters)
        {
            bool bMatched = false;
            for (int i = 0; i < _lstRxPulses.Count; i++)
            {
                if (_lstRxPulses[i] != null)
                {
                    Frequency_Band oFreqBand = _lstRxPulses[i].Channel.Band;
                    if (_lstRxPulses[i].Channel.ChannelID == pRangeObs.ChannelID)
                    {
                        if ((int)oFreqBand == pRangeObs.FrequencyBand)
                        {
                            // The node match does not depend on i, so if it fails here it fails
                            // for every window; the loop only goes on to check other windows'
                            // channels.
                            if (_MatchNodeIDsToNodeList(pRangeObs.Nodes))
                            {
                                if (pRangeObs.TravelTime.TotalMilliseconds > 0)
                                {
                                    if (pRangeObs.TravelTimeValid)
                                    {
                                        // Only the main window's travel time goes to the
                                        // registers, keyed by the reply source node; a match on an
                                        // extra PPM window validates the measurement without
                                        // storing a time.
                                        if (i == 0)
                                        {
                                            pRegisters.SetTravelTime(ReplySourceNodeUID, pRangeObs.TravelTime);
                                        }
                                        _MeasurementValid = true;
                                    }
                                }
                                bMatched = true;
                                break;
                            }
                        }
                    }
                }
            }
            return bMatched;
        }

        /// <summary>
        /// Latest end among the receive windows, or PCInstrumentTime.MinValue when there are none.
        /// </summary>
        public PCInstrumentTime GetLastReceiveWindowCloseTime()
        {
            PCInstrumentTime oWindowEnd = PCInstrumentTime.MinValue;
            foreach (RxPulse oRxPulse in _lstRxPulses)
            {
                if (oRxPulse != null)
                {
                    if (oRxPulse.End > oWindowEnd)
                    {
                        oWindowEnd = oRxPulse.End;
                    }
                }
            }
            return oWindowEnd;
        }

        /// <summary>
        /// Must run after the node fields are set, because TxPower reads ReplySourceNodeUID.
        /// </summary>
        private void _SetTxPulse(PCInstrumentTime oStart, IChannel pInterrogateChannel, TimeSpan oDuration, DataObjectUID pCycleUID)
        {
            _TxPulse = new TxPulse(oStart, oDuration, pInterrogateChannel, pCycleUID, TxNodeUID, TxPower);
        }

        //
        // The receive pulse - nature of which depends on whether we are two-way or three-way ranging,
        // the predicted range to the logger/dresser and the "fixed" window size and position. This drives the
        // maximum cycle time.
        //

        private void _AddRxPulses(PCInstrumentTime oStart, IChannel pReplyChannel, DataObjectUID pCycleUID, FilterStatus oFilterStatus)
        {
            // The covert branch needs exactly three nodes (Node2 set, Node3 null) with the middle
            // node in covert mode; every other chain takes the prediction path.
            if ((_Node3UID == null) && ((_Node2UID != null) && (_pISystem.GetCovertMode(_Node1UID))))
            {
                // covert mode. i.e. the response is a rather long RFDemand.

                TimeSpan earlyWindow = TimeSpan.FromMilliseconds(10.0);
                // Fixed 10 ms window opening 10 ms after transmit, with a nominal 5 ms travel
                // time; no range or turnaround data are used.
                PCInstrumentTime oRxStart = oStart.AddMilliseconds(10.0);
                
                TimeSpan oRxSize = earlyWindow;
                RxPulse oRxPulse = new RxPulse(oRxStart, oRxSize, pReplyChannel, TimeSpan.FromMilliseconds(5), 
                    pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, oRxStart - oStart);
                _lstRxPulses.Add(oRxPulse);
            }
            else // transponder modes or closed channels - the response is a single packet, but we don't have a prediction
            {
                // The query observation has no travel time yet, only the chain and each node's
                // turnaround time; GetPrediction fills in TravelTime through the ref when it
                // returns true.
                IRangeObs obs_so_far = new RangeObs(TimeSpan.FromMilliseconds(0.0), false, 0,0,0,
                    TimeSpan.FromMilliseconds(4.0), 
                    _TxNodeUID, _pISystem.GetTat(_TxNodeUID),
                    _Node1UID, _pISystem.GetTat(_Node1UID),
                    _Node2UID, _pISystem.GetTat(_Node2UID),
                    _Node3UID, _pISystem.GetTat(_Node3UID),0);
                if (oFilterStatus.GetPrediction(ref obs_so_far))
                {
                    // We can make a prediction
                    TimeSpan oRxSize = _pISystem.GetRxWindow();

                    // A prediction without a positive travel time adds no window and leaves
                    // Predicted true. The list can then stay empty, in which case AddPPMRxPulse
                    // does nothing.
                    if (obs_so_far.TravelTime > TimeSpan.Zero)
                    {
                        // Opens one window length before the predicted arrival.
                        PCInstrumentTime oRxStart = oStart.AddMilliseconds(obs_so_far.TravelTime.TotalMilliseconds) - oRxSize;

                        TimeSpan payload_length = GetDataPayloadLength();

                        // The size becomes twice the window plus the reply payload. Example: a
                        // travel time of 600 ms, a 25 ms window and a 700 ms PVT payload give a
                        // window from 575 ms to 1325 ms after transmit.
                        oRxSize += oRxSize + payload_length;

                        RxPulse oRxPulse = new RxPulse(oRxStart, oRxSize, pReplyChannel, obs_so_far.TravelTime,
                            pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, oRxStart - oStart);
                        _lstRxPulses.Add(oRxPulse);
                    }
                }
                else
                {
                    // we haven't made any range predictions
                    _bPredicted = false;

                    double oAvgSoundSpeed_m_sec = _pISystem.GetAverageSoundSpeed_m_sec();

                    if (NodeCount == 2)
                    {
                        // two way - we need a window big enough to moment-of-reception and then listen for the full reply
                        TimeSpan ae = TimeSpan.Zero - _pISystem.GetRxWindow();
                        // Covers the slowest one-way arrival: 3000 m at 1500 m/s gives 2000 ms,
                        // plus total turnaround. ae is the negative window length, so the window
                        // opens that much before oStart and its size grows by the same amount,
                        // keeping the end at oStart + oRxSize.
                        TimeSpan oRxSize = TimeSpan.FromMilliseconds((_pISystem.GetMaxRange_m() / oAvgSoundSpeed_m_sec) * 1000 ) + TotalTurnAroundTime_ms;
                        // Nominal travel time recorded for the window: 100 ticks (0.01 ms) when
                        // bHPTLockedPlanner is set, otherwise zero.
                        TimeSpan oPingerRe = TimeSpan.FromTicks(100);
                        if (!_pISystem.bHPTLockedPlanner)
                        {
                            oPingerRe = TimeSpan.Zero;
                        }
                        RxPulse oRxPulse = new RxPulse(oStart + ae, oRxSize - ae, pReplyChannel, oPingerRe,
                                pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, ae);
                        _lstRxPulses.Add(oRxPulse);
                    }
                    else if (NodeCount > 2)
                    {
                        // three-way (logger), listen for tAT everywhere
                        
                        TimeSpan tATmsecs = TotalTurnAroundTime_ms;
                        // A known minimum range moves the earliest expected arrival later by the
                        // one-way time at 5% above the average sound speed: 1050 m at 1500 m/s
                        // adds 1050 / 1575 s, about 667 ms.
                        double dMinPredictedRange_m = _pISystem.GetMinRange_m(obs_so_far);
                        if (!double.IsNaN(dMinPredictedRange_m))
                        {
                            double dMinRangeMargin = 1.05;  // 5% margin
                            tATmsecs += TimeSpan.FromMilliseconds(((dMinPredictedRange_m / (dMinRangeMargin * oAvgSoundSpeed_m_sec)) * 1000) );
                        }
                        // Opens one window length before that earliest arrival.
                        TimeSpan ahDiff = tATmsecs - _pISystem.GetRxWindow();
                        // Two-way travel at maximum range plus turnaround, for example 1500 m at
                        // 1500 m/s gives 2000 ms plus total turnaround; the reply payload is added
                        // next.
                        TimeSpan oRxSize2 = TimeSpan.FromMilliseconds((_pISystem.GetMaxRange_m() / oAvgSoundSpeed_m_sec) * 2000 ) + TotalTurnAroundTime_ms;

                        oRxSize2 += GetDataPayloadLength();

                        // Guard against hearing the system's own transmission: the reverb delay
                        // plus the transmit length.
                        TimeSpan oReverbTime = _pISystem.GetReverbDelay();

                        if (_TxPulse != null)
                        {
                            oReverbTime += _TxPulse.Duration;
                        }

                        if (pReplyChannel is OBCReplyChannel)
                        {
                            // OBC replies in multiple 5ms bursts, so need some leeway. We need to double check the guard window
                            // per node to check this isn't clipped.
                            if (oReverbTime > TotalTurnAroundTime_ms - TimeSpan.FromMilliseconds(5))
                            {
                                // For OBC reply channels the guard is capped 5 ms short of total
                                // turnaround so that early reply bursts are not cut off; a
                                // turnaround of 60 ms caps the guard at 55 ms.
                                oReverbTime = TotalTurnAroundTime_ms - TimeSpan.FromMilliseconds(5);
                            }
                        }

                        // The window never opens before the guard ends. Because its size is
                        // oRxSize2 - ahDiff, raising ahDiff only trims the front, and the window
                        // always closes at oStart + oRxSize2.
                        if (ahDiff < oReverbTime)
                        {
                            ahDiff = oReverbTime;
                        }

                        // Nominal travel time of the window: the earliest expected arrival when
                        // bHPTLockedPlanner is set, otherwise zero.
                        TimeSpan oInternalTAT = tATmsecs;
                        if (!_pISystem.bHPTLockedPlanner)
                        {
                            oInternalTAT = TimeSpan.Zero;
                        }

                        RxPulse oRxPulse = new RxPulse(oStart + ahDiff, oRxSize2 - ahDiff, pReplyChannel, oInternalTAT,
                            pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, ahDiff);
                        _lstRxPulses.Add(oRxPulse);
                    }
                }
            }
        }

        /// <summary>
        /// 700 ms when Node1's device properties are BeaconProperties with IsPVT set. Zero when
        /// there is no such device, the properties are of another type, or IsPVT is false.
        /// </summary>
        public TimeSpan GetDataPayloadLength()
        {
            TimeSpan payload_length = TimeSpan.Zero;

            IDevice polled = _pISystem.GetDevice(_Node1UID);

            if (polled != null)
            {
                BeaconProperties props = polled.GetPropertiesCopy() as BeaconProperties;

                if (props != null)
                {
                    if (props.IsPVT)
                    {
                        payload_length = TimeSpan.FromMilliseconds(700);
                    }
                }
            }

            return payload_length;
        }

        //
        // Add an extra receive pulse instead of the passed pulse if the delay passed to us is non-zero
        // and add some extra time onto the TAT full window if there was no previously known range
        // if we're only one or two way.
        public void AddPPMRxPulse(IChannel pReplyChannel, TimeSpan oTimeAfterP1, DataObjectUID pCycleUID)
        {
            // The main window is needed as a reference; with no windows nothing is added.
            if (_lstRxPulses.Count == 0)
            {
                return;
            }

            if (oTimeAfterP1 != TimeSpan.Zero)
            {
                // Extra predicted window: twice the window length with no payload, placed
                // oTimeAfterP1 after the main window's start, with its travel time moved by the
                // same amount. Example: a main window at 575 ms, a 40 ms offset and a 25 ms window
                // give 615 to 665 ms.
                if (_lstRxPulses[0].PredictedTT > TimeSpan.Zero)
                {
                
                    TimeSpan oRxSize = _pISystem.GetRxWindow();
                    PCInstrumentTime oRxStart = _lstRxPulses[0].Start;
                    TimeSpan range = _lstRxPulses[0].PredictedTT + oTimeAfterP1;

                    RxPulse oRxPulse = new RxPulse(oRxStart + oTimeAfterP1, oRxSize + oRxSize, pReplyChannel,
                        range, pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, _lstRxPulses[0].StartTimeRelative + oTimeAfterP1);
                    _lstRxPulses.Add(oRxPulse);
                    return;
                }
            }

            // Otherwise a full unpredicted window is added: the one-way maximum-range time for two
            // nodes or the two-way time for more, plus total turnaround; with one node the size
            // stays zero.
            TimeSpan oRxSize2 = TimeSpan.FromSeconds(0);
            double oAvgSoundSpeed_m_sec = _pISystem.GetAverageSoundSpeed_m_sec();

            if (NodeCount == 2)
            {
                // two way - we need a window big enough to moment-of-reception and then listen for the full reply
                oRxSize2 = TimeSpan.FromMilliseconds((_pISystem.GetMaxRange_m() / oAvgSoundSpeed_m_sec) * 1000) + TotalTurnAroundTime_ms;
            }
            else if (NodeCount > 2)
            {
                // three-way (logger), listen for tAT everywhere
                oRxSize2 = TimeSpan.FromMilliseconds((_pISystem.GetMaxRange_m() / oAvgSoundSpeed_m_sec) * 2000) + TotalTurnAroundTime_ms;
            }

            // Starts from the main window's start, offset by one millisecond per window already
            // present (1 ms when there is one window), and applies the same offset to the main
            // window's relative start.
            RxPulse oAnotherRxPulse = new RxPulse(_lstRxPulses[0].Start + TimeSpan.FromMilliseconds(_lstRxPulses.Count), oRxSize2, pReplyChannel,
                TimeSpan.FromMilliseconds(0), pCycleUID, RxNodeUID, Detection_dB, Validation_dB, GetNodeAttenuation, _lstRxPulses[0].StartTimeRelative + TimeSpan.FromMilliseconds(_lstRxPulses.Count));
            _lstRxPulses.Add(oAnotherRxPulse);
            // Marks the cycle unpredicted even if earlier windows came from a prediction.
            _bPredicted = false;
        }

        public bool MeasurementValid()
        {
            return _MeasurementValid;
        }

        /// <summary>
        /// Recentres only the main window on the transmit start plus oPrediction, with a size of
        /// twice the window length; zero or negative predictions and an empty list are ignored. The
        /// window's stored travel time, relative offset and any payload extension are left as they
        /// were.
        /// </summary>
        public void OverrideRangePrediction(TimeSpan oPrediction)
        {
            if (oPrediction > TimeSpan.Zero)
            {
                if (_lstRxPulses.Count > 0)
                {
                    TimeSpan half_rx_window = _pISystem.GetRxWindow();

                    _lstRxPulses[0].Start = _TxPulse.Start + oPrediction - half_rx_window;
                    _lstRxPulses[0].Duration = half_rx_window + half_rx_window;
                }
            }
        }
    }
}
