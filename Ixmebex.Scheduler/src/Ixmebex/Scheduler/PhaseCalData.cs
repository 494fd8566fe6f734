/*
 * Tracks phase calibration of one transceiver at one frequency. The static constructor reads the
 * expiry in minutes from application settings once per process and caps it at 24 * 60. A setting
 * that does not parse leaves it at zero, and zero or less turns timing off: Calibrate then just
 * marks calibration started, and Expired stays false. Otherwise Calibrate is called repeatedly and
 * requests a new calibration whenever the last successful one is older than the expiry.
 */
using System;
using System.Text;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
  public class PhaseCalData
  {
    #region Const
    private int kNumberOfAttempts = 3; // if exceeded then cal is locked off
    static private int kMaxCollectionTime;
    #endregion

    #region Member Variables

    /// <summary>
    /// Begins at MinValue so the first Calibrate always finds the calibration overdue; it moves
    /// only when a calibration succeeds.
    /// </summary>
    private PCInstrumentTime mStartOfCal = PCInstrumentTime.MinValue;

    static int kAbsoluteMaximumCollectionTime;
    static ApplicationSerializer sSettingsBase;
    DeviceUID mUID;
    int m_Frequency_Hz;
    bool m_BeingUsedNav = false;
    bool m_Started = false;
    int m_AttemptCount = 0;
    AcousticTimeline m_AT;
    ISystemInterface m_ISystem;

    #endregion

    static PhaseCalData()
    {
      kAbsoluteMaximumCollectionTime = 24 * 60;
      kMaxCollectionTime = 15;
      sSettingsBase = ApplicationSerializer.Open(false);
      int.TryParse(sSettingsBase.GetSettingsData("ExpiryPeriod", "CalExpiryTime_min"),
             out kMaxCollectionTime);
      if(kMaxCollectionTime > kAbsoluteMaximumCollectionTime)
      {
        kMaxCollectionTime = kAbsoluteMaximumCollectionTime;
      }
    }

    #region Construction
    public PhaseCalData(ISystemInterface pISystem, int nFrequency_Hz, DeviceUID pTcvrUID, AcousticTimeline pAcousticTimeline)
    {
      m_ISystem = pISystem; // pass these in for performance reasons
      m_AT = pAcousticTimeline;
      m_Frequency_Hz = nFrequency_Hz;
      mUID = pTcvrUID;
    }//PhaseCalData
    #endregion

    #region Properties

    public bool Started
    {
      get
      {
        return m_Started;
      }
    }//Started

    /// <summary>
    /// True when timing is on and calibration has not started or is older than the expiry.
    /// </summary>
    public bool Expired
    {
      get 
      {
        bool Result = false;

        if(kMaxCollectionTime > 0)
        {
          if(m_Started == false)
          {
            Result = true;
          }
				  else if((PCInstrumentTime.Now - mStartOfCal) > TimeSpan.FromMinutes(kMaxCollectionTime))
          {
            Result = true;
          }
        }
        return Result;
      }
		}//Expired

    public int Frequency_Hz
    {
      get
      {
        return m_Frequency_Hz;
      }
    }//Frequency_Hz

    public bool BeingUsedInNavigation
    {
      get { return m_BeingUsedNav; }
      set { m_BeingUsedNav = value; }
    }//BeingUsedInNavigation
    #endregion
    
    #region Member Functions

    /// <summary>
    /// Started changes only once the attempt count reaches kNumberOfAttempts. From then on each
    /// attempt sets it from that attempt's outcome, and a failure pins the count at the limit.
    /// Example: fail, fail, succeed sets Started on the third attempt. A success on the first
    /// attempt leaves Started false, and the next attempt waits until the expiry has passed. A
    /// request that never reached the timeline does not count as an attempt.
    /// </summary>
    public void Calibrate()
    {
      bool bFatal = false;
      bool bAttempted = false;
      if(kMaxCollectionTime > 0)
      {
			  if((PCInstrumentTime.Now - mStartOfCal) > TimeSpan.FromMinutes(kMaxCollectionTime))
        {
					if(RequestSixCalibrated(ref bAttempted) == false)
          {
            bFatal = true;
          }
          if(bAttempted)
          {
            if(++m_AttemptCount >= kNumberOfAttempts)
            {
              if(bFatal)
              {
                m_AttemptCount = kNumberOfAttempts;
                m_Started = false;
              }
              else
              {
                m_Started = true;
              }
            }
          }
        }
      }
      else
      {
        m_Started = true;
      }
    }//Calibrate

    /// <summary>
    /// Books an event starting after the system's minimum transmit delay, lasting 0.2 s or 2 s when
    /// Is6GDevice holds. The event is booked while the device manager is locked, and the lock is
    /// released afterwards. If the timeline rejects the event, nothing is attempted. If calibration
    /// fails, the event is removed again. Returns false when mUID is null or the lock is refused.
    /// </summary>
    bool RequestSixCalibrated(ref bool rAttempted)
    {
      bool Result = false;
      
      PCInstrumentTime MinPrediction = PCInstrumentTime.Now + m_ISystem.GetMinimumTxDelay();

      double PulseLength = 0.2;
      if(mUID != null)
      {
        if(m_ISystem.Is6GDevice(mUID))
        {
          PulseLength = 2;
        }
      
        PhaseCalibrationEvent Evt = new PhaseCalibrationEvent(MinPrediction, TimeSpan.FromSeconds(PulseLength));

        if(m_ISystem.LockDeviceManager(true, mUID))
        {
          if(m_AT.AddAcousticEvent(mUID, Evt, null))
          {
            rAttempted = true;
            if(m_ISystem.PhaseCalibrate(Evt, mUID, m_Frequency_Hz))
            {
              mStartOfCal = Evt.Start;
              Result = true;
            }
            else
            {
              m_AT.RemoveAcousticEvent(mUID, Evt);
            }
          }
          else
          {
            rAttempted = false;
          }
          m_ISystem.LockDeviceManager(false, mUID);
        }
      }
      return Result;
    }//RequestSixCalibrated

    public void PrintDebug()
    {
      StringBuilder oDebugOutput = new StringBuilder();
      oDebugOutput.AppendFormat("Frequency: {0}\tBeingUsed: {1}\tStarted: {2}\t", m_Frequency_Hz, m_BeingUsedNav, m_Started);
    }//PrintDebug

    public void NotifyTransceiverReset()
    {
      bool bSuccess = m_ISystem.DownloadPhaseCalibration(mUID, m_Frequency_Hz);
    }//NotifyTransceiverReset
    #endregion
  }//PhaseCalData
}//Ixmebex.Scheduler
