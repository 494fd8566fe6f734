/*
 * Turns the devices picked for one acoustic cycle into node lists and adds them to that cycle. It
 * keeps each receiver's count of expected reply pulses within the receiver limit that the system
 * interface reports. BuildNodeLists must run first, because it stores the cycle nodes and the
 * cycle that every other method reads, AddDirectRanges included. Responders and implied responders
 * get one list per receiver. Other transponders that share an interrogation channel are grouped
 * and passed through SortOutReceiverOverload together. An accepted list can then gain extra reply
 * pulses for a beacon's additional channels, but only while the receiver still has room.
 */
using System;
using System.Collections.Generic;

using Ixmebex.UID;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.Scheduler
{
  public class NodeListBuilder
  {
    #region Member variables
    ISystemInterface m_ISystem = null;
    /// <summary>
    /// Both stay null until BuildNodeLists sets them; AddDirectRanges reads them without checking,
    /// so it depends on that call having happened.
    /// </summary>
    CycleNodes m_CycleNodes = null;
    AcousticCycle m_AcousticCycle = null;
    /// <summary>
    /// Only stored through CanPredict; the QC planner sets it to true.
    /// </summary>
    bool m_bCanPredict = false;
    protected FilterStatus m_pFilterStatus;
    #endregion

    #region Construction
    public NodeListBuilder(ISystemInterface pISystem, FilterStatus oFilterStatus)
    {
      m_ISystem = pISystem;
      m_pFilterStatus = oFilterStatus;
    }//NodeListBuilder
    #endregion

    #region Properties
    public bool CanPredict
    {
      get { return m_bCanPredict; }
      set { m_bCanPredict = value; }
    }//CanPredict
    #endregion

    #region Create Node Lists
    /// <summary>
    /// Looks at each transponder in order. A responder gets one list per receiver, and only when
    /// the cycle has an interrogator. An implied responder gets one list per receiver. Any other
    /// transponder not yet accepted starts a group of every unaccepted non-responder on the same
    /// interrogation channel, and that group is offered to each receiver. Example: A, B and C share
    /// channel X and are all accepted at A; when the loop reaches B and C, they are skipped.
    /// </summary>
    public void BuildNodeLists(CycleNodes pCycleNodes, AcousticCycle pAcousticCycle)
    {
      m_CycleNodes = pCycleNodes;
      m_AcousticCycle = pAcousticCycle;

      if(m_CycleNodes != null)
      {
        // Only transponders that some receiver actually accepted are recorded. A transponder
        // dropped for overload on every receiver stays out of this set, so it can start a fresh
        // group when the outer loop reaches it.
        HashSet<DeviceUID> oAlreadyTried = new HashSet<DeviceUID>();

        foreach(DeviceUID oTransponderUID in m_CycleNodes.Transponders)
        {
          if(m_ISystem.IsResponder(oTransponderUID))
          {
            foreach(DeviceUID oReceiverUID in m_CycleNodes.Receivers)
            {
              if(m_CycleNodes.Interrogator != null && oReceiverUID != null)
              {
                BuildResponderNodeList(oTransponderUID, oReceiverUID);
              }
            }
          }
          else if(m_ISystem.IsImpliedResponder(oTransponderUID))
          {
            foreach(DeviceUID oReceiverUID in m_CycleNodes.Receivers)
            {
              if(oReceiverUID != null)
              {
                BuildImpliedResponderNodeList(oTransponderUID, oReceiverUID);
              }
            }
          }
          else if(!oAlreadyTried.Contains(oTransponderUID))
          {
            List<DeviceUID> oTransponders = new List<DeviceUID>();
            IChannel oChannel = m_ISystem.GetInterrogateChannel(oTransponderUID);
            foreach(DeviceUID oUID in m_CycleNodes.Transponders)
            {
              if(!oAlreadyTried.Contains(oUID))
              {
                IChannel oChannel2 = m_ISystem.GetInterrogateChannel(oUID);
                // Grouping compares only ChannelEnum, so channels that match on the enum land in
                // one group.
                if(oChannel.ChannelEnum == oChannel2.ChannelEnum)
                {
                  if(!m_ISystem.IsResponder(oUID) && !m_ISystem.IsImpliedResponder(oUID))
                  {
                    oTransponders.Add(oUID);
                  }
                }
              }
            }
            foreach(DeviceUID oReceiverUID in m_CycleNodes.Receivers)
            {
              if(m_CycleNodes.Interrogator != null && oReceiverUID != null)
              {
                // Every receiver is offered the same group; the union records each transponder
                // accepted by at least one of them.
                List<DeviceUID> oTriedTransponders = BuildTargetNodeLists(m_CycleNodes.Interrogator, oTransponders, oReceiverUID);
                oAlreadyTried.UnionWith(oTriedTransponders);
              }
            }
          }
        }
      }
    }//BuildNodeLists

    /// <summary>
    /// The implied-responder channel is used as both the transmit channel and the reply channel,
    /// timed from the cycle start. The list is added only if the receiver can take one more pulse.
    /// </summary>
    void BuildImpliedResponderNodeList(DeviceUID pITUID, DeviceUID pTCVRUID)
    {
      if(pITUID != null && pTCVRUID != null)
      {
        IChannel pTransmitChannel = m_ISystem.ImpliedResponderChannel(pITUID);
        TimeSpan oTransmitPulseLength = m_ISystem.GetPulseLength(pTransmitChannel);
        if(pTransmitChannel != null)
        {
          NodeList pNodeList = new NodeList(m_AcousticCycle.CycleUID, m_AcousticCycle.CycleStartTime, m_ISystem,
            pTransmitChannel, oTransmitPulseLength, pTransmitChannel, pITUID, pTCVRUID, m_pFilterStatus);
          if(CanAddAnyRxPulse(pNodeList))
          {
            m_AcousticCycle.AddNodeList(pNodeList);
          }
        }
      }
    }//BuildImpliedResponderNodeList

    /// <summary>
    /// The transmit channel comes from GetResponderChannel and falls back to the reply channel when
    /// that returns null. The list starts GetMaximumMUXDelay after the cycle start and carries a
    /// zero transmit pulse length. It is added only if the receiver has room for one pulse, after
    /// which TryAddPPMBeacon may attach the beacon's extra pulses.
    /// </summary>
    void BuildResponderNodeList(DeviceUID pITUID, DeviceUID pTCVRUID)
    {
      if(pITUID != null)
      {
        if(pTCVRUID != null)
        {
          IChannel pReplyChannel = m_ISystem.GetReplyChannel(pITUID);
          TimeSpan oTransmitPulseLength = m_ISystem.GetPulseLength(pReplyChannel);
          IChannel pTransmitChannel = m_ISystem.GetResponderChannel(pITUID);
          TimeSpan oResponderOffset = m_ISystem.GetMaximumMUXDelay();
          if(pTransmitChannel == null)
          {
            pTransmitChannel = pReplyChannel;
          }

          if(pReplyChannel != null)
          {
            NodeList pNodeList = new NodeList(m_AcousticCycle.CycleUID, m_AcousticCycle.CycleStartTime + oResponderOffset, m_ISystem,
              pTransmitChannel, TimeSpan.Zero, pReplyChannel, pITUID, pTCVRUID, m_pFilterStatus);
            if(CanAddAnyRxPulse(pNodeList))
            {
              m_AcousticCycle.AddNodeList(pNodeList);
              TryAddPPMBeacon(pNodeList);
            }
          }
        }
      }
    }//BuildResponderNodeList

    /// <summary>
    /// Builds one list per target, each pairing the interrogator, the target and this receiver,
    /// then trims them with SortOutReceiverOverload. Returns the reply sources of the lists
    /// committed to the cycle; the result is empty when nothing was committed. pTransmitChannel
    /// ends up holding the last target's interrogation channel, and that channel is what the
    /// warning event reports.
    /// </summary>
    List<DeviceUID> BuildTargetNodeLists(DeviceUID pITUID, List<DeviceUID> pTargetUIDCollection, DeviceUID pTCVRUID)
    {
      //package them if they go on the same freq and mux - but check that there aren't too many
      List<DeviceUID> Result = new List<DeviceUID>();
      if(pITUID != null)
      {
        if(pTCVRUID != null)
        {
          IChannel pTransmitChannel = null;
          List<NodeList> pUnfilteredNodeLists = new List<NodeList>();
          int iMaxNodesInMux = 0;

          foreach(DeviceUID oTargetUID in pTargetUIDCollection)
          {
            if(oTargetUID != null)
            {
              IChannel pReplyChannel = m_ISystem.GetReplyChannel(oTargetUID);
              pTransmitChannel = m_ISystem.GetInterrogateChannel(oTargetUID);
              TimeSpan oTransmitPulseLength = m_ISystem.GetPulseLength(pTransmitChannel);

              if(pReplyChannel != null)
              {
                pUnfilteredNodeLists.Add(new NodeList(m_AcousticCycle.CycleUID, m_AcousticCycle.CycleStartTime, m_ISystem,
                  pTransmitChannel,
                  oTransmitPulseLength,
                  pReplyChannel,
                  pITUID,
                  oTargetUID,
                  pTCVRUID,
                  m_pFilterStatus));
              }
            }
          }

          List<NodeList> pSuitableNodeLists = SortOutReceiverOverload(pUnfilteredNodeLists, out iMaxNodesInMux);

          // The group is committed all or nothing. If the filter dropped any list while the cycle
          // is already valid, nothing is added. While the cycle is not yet valid, the surviving
          // subset is added.
          if(pSuitableNodeLists.Count == pUnfilteredNodeLists.Count ||
            !m_AcousticCycle.IsCycleValid())
          {
            foreach(NodeList pNodeList in pSuitableNodeLists)
            {
              m_AcousticCycle.AddNodeList(pNodeList);
              TryAddPPMBeacon(pNodeList);
              Result.Add(pNodeList.ReplySourceNodeUID);
            }

            if(pUnfilteredNodeLists.Count > 0)
            {
              // The warning compares total pulses against the receiver count looked up with the
              // predicted flag forced to true. Example: three targets, one a beacon with two extra
              // channels, give 1 + 1 + 3 = 5 pulses. With 4 receivers, the event is raised even
              // though the lists were added.
              int iMaxPulses = m_ISystem.GetNumberOfReceivers(pUnfilteredNodeLists[0].RxNodeUID, true);
              if(iMaxNodesInMux > iMaxPulses)
              {
                List<string> oParameterizedStrings = new List<string>();
                if(pTransmitChannel == null)
                {
                  oParameterizedStrings.Add("");
                }
                else
                {
                  oParameterizedStrings.Add(pTransmitChannel.ToString());
                }
                m_ISystem.RaiseEvent(null, null, null, SysIntEventsEnum.eTooManyBeaconsOnTheSameCIS, oParameterizedStrings);
              }
            }
          }
        }

      }

      return Result;
    }//BuildTargetNodeLists

    /// <summary>
    /// Returns how many extra pulses were added. It adds none for a covert beacon in a three-node
    /// list, and none when the receiver's free slots are fewer than the beacon's channels, so extra
    /// channels are never added partially. Delays accumulate only when the list is predicted and
    /// the prediction count matches the channel count; otherwise every pulse gets zero delay.
    /// Example: predicted delays of 10 ms and 15 ms place the pulses at 10 ms and 25 ms.
    /// </summary>
    int TryAddPPMBeacon(NodeList pNodeList)
    {
      int Result = 0;
      if(pNodeList.NodeCount == 3)
      {
        if(m_ISystem.GetCovertMode(pNodeList.ReplySourceNodeUID))
        {
          return Result;
        }
      }
      if(pNodeList != null)
      {
        DeviceUID oPPMUID = pNodeList.ReplySourceNodeUID;
        if(m_ISystem.IsPPMBeacon(oPPMUID))
        {
          List<IChannel> oPPMChannels = m_ISystem.GetPPMChannels(oPPMUID);
          if(oPPMChannels.Count > 0)
          {
            List<TimeSpan> oPPMDelays = (m_ISystem.PredictPPMReplies(oPPMUID));

            int iCountInMux = CountFreeChannels(pNodeList, oPPMChannels);
            if(iCountInMux >= oPPMChannels.Count)
            {
              TimeSpan delay = TimeSpan.Zero;
              for(int i = 0; i < oPPMChannels.Count; ++i)
              {
                if(oPPMDelays.Count == oPPMChannels.Count)
                {
                  if(pNodeList.Predicted)
                  {
                    delay += oPPMDelays[i];
                  }
                }
                pNodeList.AddPPMRxPulse(oPPMChannels[i], delay, m_AcousticCycle.CycleUID);
                ++Result;
              }
            }
          }
        }
      }
      return Result;
    }//TryAddPPMBeacon

    /// <summary>
    /// Checks room for a single pulse only; a beacon's extra pulses are checked later in
    /// TryAddPPMBeacon. The receiver limit is looked up as predicted only when every pulse already
    /// on the receiver and this new list are predicted.
    /// </summary>
    bool CanAddAnyRxPulse(NodeList pNodeList)
    {
      bool Result = true;

      bool bAllPredicted = true;

      int iCountInMux = m_AcousticCycle.CountRxPulses(pNodeList.RxNodeUID, out bAllPredicted);

      if(pNodeList.Predicted == false)
      {
        bAllPredicted = false;
      }

      int iMux = m_ISystem.GetNumberOfReceivers(pNodeList.RxNodeUID, bAllPredicted);
      if(iCountInMux >= iMux)
      {
        Result = false;
      }

      return Result;
    }//CanAddAnyRxPulse

    /// <summary>
    /// Assumes every list shares the first list's receiver. Each list costs one pulse plus one per
    /// extra beacon channel. A list is accepted greedily, in order, when it fits or when the
    /// receiver is still empty, so the first accepted list can exceed the limit. Example: with 2
    /// pulses already present and a limit of 4, costs 1, 3 and 1 accept the first, reject the
    /// second (6 &gt; 4) and accept the third. rMaxNodesInMux totals the cost of every list,
    /// accepted or not.
    /// </summary>
    List<NodeList> SortOutReceiverOverload(List<NodeList> pUnfilteredNodeLists, out int rMaxNodesInMux)
    {
      rMaxNodesInMux = 0;
      List<NodeList> Result = new List<NodeList>();
      if(pUnfilteredNodeLists.Count > 0)
      {
        bool bAllPredicted = true;
        int iCountInMux = m_AcousticCycle.CountRxPulses(pUnfilteredNodeLists[0].RxNodeUID, out bAllPredicted);

        int[] anPulses = new int[pUnfilteredNodeLists.Count];
        for(int i = 0; i < pUnfilteredNodeLists.Count; ++i)
        {
          NodeList oNodeList = pUnfilteredNodeLists[i];
          if(oNodeList.Predicted == false)
          {
            bAllPredicted = false;
          }
          DeviceUID oTargetUID = oNodeList.ReplySourceNodeUID;
          if(m_ISystem.IsPPMBeacon(oTargetUID))
          {
            List<IChannel> oPPMChannels = m_ISystem.GetPPMChannels(oTargetUID);
            anPulses[i] = 1 + oPPMChannels.Count;
            rMaxNodesInMux += 1 + oPPMChannels.Count;
            if(oPPMChannels.Count > 0)
            {
              // Incomplete reply predictions for a beacon make the whole batch count as
              // unpredicted, which can change the receiver limit used below.
              if(m_ISystem.PredictPPMReplies(oTargetUID).Count != oPPMChannels.Count)
              {
                bAllPredicted = false;
              }
            }
          }
          else
          {
            anPulses[i] = 1;
            ++rMaxNodesInMux;
          }
        }

        int iMux = m_ISystem.GetNumberOfReceivers(pUnfilteredNodeLists[0].RxNodeUID, bAllPredicted);

        for(int i = 0; i < pUnfilteredNodeLists.Count; ++i)
        {
          NodeList pNodeList = pUnfilteredNodeLists[i];
          int nPulses = anPulses[i];
          if((iCountInMux + nPulses) <= iMux || iCountInMux == 0)
          {
            Result.Add(pNodeList);
            iCountInMux += nPulses;
          }
        }

      }
      return Result;
    }//SortOutReceiverOverload

    /// <summary>
    /// Returns the receiver limit minus the pulses already on it; the result is negative when the
    /// receiver is already over its limit.
    /// </summary>
    int CountFreeChannels(NodeList pNodeList, List<IChannel> pChannelSet)
    {
      bool bAllPredicted = true;
      int iCountInMux = m_AcousticCycle.CountRxPulses(pNodeList.RxNodeUID, out bAllPredicted);

      return m_ISystem.GetNumberOfReceivers(pNodeList.RxNodeUID, bAllPredicted) - iCountInMux;
    }//CountFreeChannels

    /// <summary>
    /// For each receiver other than the interrogator that sits on a different vehicle, adds a list
    /// that uses the interrogator's first transmit pulse channel for both transmit and reply.
    /// Devices are compared by Value. A receiver is skipped when GetFirstTxPulse returns null, and
    /// each list is added only if the receiver has room.
    /// </summary>
    public void AddDirectRanges()
    {
      if(m_CycleNodes.Interrogator != null)
      {
        foreach(DeviceUID oRxNodeUID in m_CycleNodes.Receivers)
        {
          if(m_CycleNodes.Interrogator.Value != oRxNodeUID.Value)
          {
            ReferenceFrameUID oRxVeh = m_ISystem.GetTcvrsVehicle(oRxNodeUID);
            ReferenceFrameUID oIntVeh = m_ISystem.GetTcvrsVehicle(m_CycleNodes.Interrogator);
            if(oRxVeh != null && oIntVeh != null && oRxVeh.Value != oIntVeh.Value)
            {
              IChannel pChannel = m_AcousticCycle.GetFirstTxPulse(m_CycleNodes.Interrogator);
              if(pChannel != null)
              {
                TimeSpan nPulseLength = TimeSpan.FromMilliseconds(pChannel.PulseLengthMs);
                NodeList pNodeList = new NodeList(m_AcousticCycle.CycleUID, m_AcousticCycle.CycleStartTime, m_ISystem,
                  pChannel, nPulseLength, pChannel,
                  m_CycleNodes.Interrogator, oRxNodeUID, m_pFilterStatus);
                if(CanAddAnyRxPulse(pNodeList))
                {
                  m_AcousticCycle.AddNodeList(pNodeList);
                }
              }
            }
          }
        }
      }
    }//AddDirectRanges
    #endregion

  }//NodeListBuilder
}//Ixmebex.Scheduler
