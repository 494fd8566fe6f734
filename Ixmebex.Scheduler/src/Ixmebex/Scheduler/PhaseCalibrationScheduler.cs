using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using System.Xml;
using Ixmebex.UID;
using System.Diagnostics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.EventModel;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using System.Collections.Concurrent;

namespace Ixmebex.Scheduler
{
  public class PhaseCalibrationScheduler : Task
  {
    #region Member variables
    List<TransceiverPhaseCalibration> m_TCVRs = new List<TransceiverPhaseCalibration>();
    PCInstrumentTime m_LastCraneCheckAt = PCInstrumentTime.MinValue;

    ConcurrentCollection<DeviceUID> m_TCVRstoRemove = new ConcurrentCollection<DeviceUID>();
    #endregion

    #region Construction
    public PhaseCalibrationScheduler(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline,
      NSHMonitor pNSHMonitor)
      : base(pISystem, pAcousticTimeline, pNSHMonitor)
    {
    }//PhaseCalibrationScheduler
    #endregion

    #region Properties
    public PCInstrumentTime LastPhaseCalTime
    {
      get { return m_LastCraneCheckAt; }
    }//LastPhaseCalTime
    #endregion

    #region Task Methods
    public override PCInstrumentTime RunAcoustics()
    {

      ReCalibrateFailedTCVRs();

      if(GetHaveDevicesChanged()) // check for crane connect / disconnect
      {
        UpdateCalList();
        GetNewFrequencyRequirements();
      }

      // re-CALIBRATE where necessary
      TimeSpan oNextScheduleToUse = RefreshCalStatus();
      
      return PCInstrumentTime.Now + oNextScheduleToUse;
      
    }//RunAcoustics

    private void ReCalibrateFailedTCVRs()
    {
      foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
      {

        if(m_TCVRstoRemove.Contains(oTCVR.UID))
        {
#if DEBUG
          System.Diagnostics.Debug.WriteLine("ReCalibrateFailedTCVRs");
#endif
          oTCVR.NotifyTransceiverReset();
        }
      }
      m_TCVRstoRemove.Clear();
    }//ReCalibrateFailedTCVRs

    public override void Reset()
    {
    }//Reset

    public override void NotifyDeviceAdded(IDevice pDevice)
    {
    }//NotifyDeviceAdded

    public override void NotifyDeviceRemoved(DeviceUID instanceUID)
    {
      RemoveFromListOfSubscribedDevices(instanceUID);
      for(int i = m_TCVRs.Count - 1; i >= 0; --i)
      {
        if(m_TCVRs[i] != null)
        {
          if(m_TCVRs[i].UID == instanceUID)
          {
            m_TCVRs.RemoveAt(i);
            break;
          }
        }
      }
    }//NotifyDeviceRemoved

    private void DumpDebugDataToFile()
    {
      foreach(TransceiverPhaseCalibration oTcvrCal in m_TCVRs)
      {
        if(oTcvrCal != null)
        {
#if DEBUG
          System.Diagnostics.Debug.WriteLine("DumpDebugDataToFile");
#endif
          oTcvrCal.PrintDebug();
        }
      }
    }//DumpDebugDataToFile

    private void UpdateCalList()
    {
      try
      {
        List<DeviceUID> oLatestTCVRs = m_ISystem.GetTransceivers(false);
        for(int i = 0; i < oLatestTCVRs.Count; ++i)
        {
          if(oLatestTCVRs[i] != null)
          {
            if(m_ISystem.IsUSBLTransceiver(oLatestTCVRs[i]))
            {
#if DEBUG
              System.Diagnostics.Debug.WriteLine("UpdateCalList");
#endif
              bool bFound = false;
              foreach(TransceiverPhaseCalibration oTcvrCal1 in m_TCVRs)
              {
                if(oTcvrCal1 != null)
                {
                  if(oTcvrCal1.UID == oLatestTCVRs[i])
                  {
                    bFound = true;
                    break;
                  }
                }
              }
              if(!bFound)
              {
                m_TCVRs.Add(new TransceiverPhaseCalibration(m_ISystem, oLatestTCVRs[i], m_AcousticTimeline));
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        WindowsEvent.Log(ex, "", 31014);
      }
    }//UpdateCalList

    private void GetNewFrequencyRequirements()
    {
      // clear list of transceiver freq dependencies 
      foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
      {
        if(oTCVR != null)
        {
#if DEBUG
          System.Diagnostics.Debug.WriteLine("GetNewFrequencyRequirements1");
#endif
          oTCVR.ClearFrequenciesInUse();
        }
      }

      // get list of mobile and ref transponder channels
      List<DeviceUID> oMobilesAndRefTs = m_ISystem.GetMobileAndRefTransponders(false);
      foreach(DeviceUID oUID in oMobilesAndRefTs)
      {
        IChannel pTransmitChannel = m_ISystem.GetInterrogateChannel(oUID);
        IChannel pReplyChannel = m_ISystem.GetReplyChannel(oUID);
        List<IChannel> pPPMChannels = m_ISystem.GetPPMChannels(oUID);

        foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
        {
#if DEBUG
          System.Diagnostics.Debug.WriteLine("GetNewFrequencyRequirements2");
#endif
          oTCVR.UpdateFrequenciesInUse(pReplyChannel);

          foreach(IChannel oPPMChannel in pPPMChannels)
          {
            oTCVR.UpdateFrequenciesInUse(oPPMChannel);
          }
        }
      }
    }//GetNewFrequencyRequirements

    private TimeSpan RefreshCalStatus()
    {
      bool bNavigating = m_ISystem.IsNavigating();

      TimeSpan MinTime;
      if(bNavigating)
      {
        MinTime = TimeSpan.FromSeconds(5);
      }
      else
      {
        MinTime = TimeSpan.FromMilliseconds(350);
      }

      if((PCInstrumentTime.Now - m_LastCraneCheckAt) > MinTime)
      {
        bool bNeedToCheck = false;
        bool bFirst = false;

        foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
        {
          if(oTCVR.CALFreqInUseNotStarted())
          {
            bNeedToCheck = true;
            bFirst = true;
            break;
          }
        }

        if(!bNeedToCheck)
        {
          foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
          {
            if(oTCVR.CALFreqInUseOverAge())
            {
              bNeedToCheck = true;
              break;
            }
          }
        }

        if(!bNavigating)
        {
          if(!bNeedToCheck)
          {
            foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
            {
              if(oTCVR.CALNotUsedNotStarted())
              {
                bNeedToCheck = true;
                break;
              }
            }
          }

          if(!bNeedToCheck)
          {
            foreach(TransceiverPhaseCalibration oTCVR in m_TCVRs)
            {
              if(oTCVR.CALNotUsedOverAge())
              {
                bNeedToCheck = true;
                break;
              }
            }
          }
        }

        if(bNeedToCheck && !bFirst)
        {
          m_LastCraneCheckAt = PCInstrumentTime.Now;
        }
      }
      return MinTime;
    }//RefreshCalStatus

    public override void SaveToXML(ref XmlDocument doc, ref XmlElement root)
    {
    }//SaveToXML

    public override void LoadFromXML(XmlDocument doc)
    {
    }//LoadFromXML
    #endregion

    #region Utility Functions
    public void NotifyTransceiverReset(DeviceUID TcvrUID)
    {
      m_TCVRstoRemove.Add(TcvrUID);
    }//NotifyTransceiverReset
    #endregion
  }//PhaseCalibrationScheduler

}//Ixmebex.Scheduler
