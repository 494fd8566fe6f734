/*
 * Keeps the latest positions and headings of tracked reference frames, plus a rolling history of
 * range results, and turns them into XML elements or lists of ExpandoObjects. Subscribe hooks
 * range and positioning-tree events. A tree change picks the world or surface-vessel frame, and
 * UpdatePositionSubscription points the buffered position subscription at it, clearing stored data
 * when the frame of reference switches. Position batches fill m_MostRecentPositionObsDic and
 * m_HeadingObsDic and are forwarded to the output delegates, while range batches feed
 * m_MeasuredRangeHistory. IsSystemTrackingOk and the Get and Process methods read these shared
 * stores under locks, so data stays available between events.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixmebex.Observations;
using Ixmebex.NTracker;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.DeviceManager.SystemStatusInterface;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using System.Dynamic;
using Ixmebex.Time;

#endregion // using directives

namespace Ixmebex.SystemManager
{
  /// <summary>
  /// Shared state is guarded by locking the collections themselves: the position store under lock
  /// on m_MostRecentPositionObsDic and the range history under lock on m_MeasuredRangeHistory. New
  /// code touching these fields should take the same lock.
  /// </summary>
  public class PositionStatus
  {
    #region Enums
    /// <summary>
    /// The frame the position subscription currently follows. It stays Unknown until SetFrame first
    /// runs and changes only through UpdatePositionSubscription.
    /// </summary>
    public enum FrameOfReference
    {
      Unknown = 0,
      World = 1,
      Ship = 2
    }
    /// <summary>
    /// Two-bit codes stored per ranging in the history bit-field. None (0) marks a slot never
    /// written or cleared, so it never counts as bad.
    /// </summary>
    private enum RangeResult
    {
      None = 0,
      AllGood = 1,
      SomeBad = 2,
      AllBad = 3
    }
    #endregion

    #region Properties
    /// <summary>
    /// Write-only switch. While it is false, new headings are not stored, but entries already in
    /// m_HeadingObsDic stay and are still returned by GetMostRecentHeadingData.
    /// </summary>
    public bool HeadingOutputEnabled 
    { 
      set { m_headingOutputEnabled = value; } 
    }

    /// <summary>
    /// Passed to Utils.FormatTimeStamp when TimeOfValidity is written in the XML output; nothing
    /// else here reads it.
    /// </summary>
    public ITimeProvider TimeProvider { get; set; }

    #endregion

    #region Public Methods
    //-------------------------------------------------------------------------------
    public void Subscribe(ITrackerCore iTrackerCore)
    {
      // Caches the three manager interfaces from the tracker core before subscribing, because
      // every later handler and lookup reads them; a null manager skips its own subscription. The
      // position subscription is made later, when a positioning-tree update reveals the world or
      // surface-vessel frame. Any failure is logged and leaves the fields assigned so far.
      try
      {
        m_referenceFrameManager = iTrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
        m_iFilterManager = iTrackerCore.TrackerInterface.FilterManagerInterface;
        m_iObservationManager = iTrackerCore.TrackerInterface.ObservationManagerInterface;

        if (m_iObservationManager != null)
        {
           m_iObservationManager.SubscribeTo_MeasuredRanges(MeasuredRangesHandler, 0);
        }

        if (m_iFilterManager != null)
        {
          m_iFilterManager.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
        }

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }
    //-------------------------------------------------------------------------------
    public void UnSubscribe()
    {
      // Reverses Subscribe and also drops the buffered position registration held for
      // m_positionChangedWrtUid; stored positions, headings and histories are not cleared.
      try
      {
        if (m_iObservationManager != null)
        {
          m_iObservationManager.UnSubscribeTo_MeasuredRanges(MeasuredRangesHandler);
        }

        if (m_iFilterManager != null)
        {
          m_iFilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
        }

        UnSubscribeToPositionChanged(m_positionChangedWrtUid);
        
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    private void PositioningTreeChangesHandler(Object sender, IList<EventArgs> eaList)
    {
      // Each event argument restarts the search from null, and within one tree the last World or
      // SurfaceVessel uid met wins. UpdatePositionSubscription runs once per argument with only
      // that argument's frames. An argument of another type leaves both null, so nothing changes
      // and the existing subscription remains.
      try
      {
        foreach (EventArgs ea in eaList)
        {
          SurfaceVesselRfUid = null;
          WorldRfUid = null;

          PositioningTreeChangedEventArgs ptcea = ea as PositioningTreeChangedEventArgs;

          if (ptcea != null)
          {
            List<List<ReferenceFrameUID>> tree = ptcea.FilteredPositioningTree;

            // Every level of the tree is scanned so a matching frame is found at any depth.
            for (int index = 0; index < tree.Count; index++)
            {
              foreach (ReferenceFrameUID uid in tree[index])
              {
                if (uid is WorldReferenceFrameUID)
                {
                  WorldRfUid = uid;
                }
                if (uid is SurfaceVesselReferenceFrameUID)
                {
                  SurfaceVesselRfUid = uid;
                }
              }
            }
          }
          
          UpdatePositionSubscription();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }
    //-------------------------------------------------------------------------------
    public void UpdatePositionSubscription()
    {
      // Both world output modes follow WorldRfUid, and the vehicle mode follows
      // SurfaceVesselRfUid. If the needed uid is not known yet, or the mode matches neither
      // branch, nothing changes, so the previous subscription and stored data remain.
      if (WorldRfUid != null && (m_outputMode == Position_OutputMode.Geographic
                              || m_outputMode == Position_OutputMode.Projected))
      {
        // SetFrame runs before subscribing so positions from the old frame are cleared before the
        // first update from the new one is stored.
        SetFrame(FrameOfReference.World);
        SubscribeToPositionChanged(WorldRfUid);
      }
      else if (SurfaceVesselRfUid != null && (m_outputMode == Position_OutputMode.ShipRelative))
      {
        SetFrame(FrameOfReference.Ship);
        SubscribeToPositionChanged(SurfaceVesselRfUid);
      }
    }
    //-------------------------------------------------------------------------------
    private void SetFrame(FrameOfReference currentFrame)
    {
      try
      {
        // Only a real switch clears data; selecting the same frame again, as happens after each
        // tree update, keeps positions and histories.
        if (m_frameOfReferenceUsed != currentFrame)
        {
          m_frameOfReferenceUsed = currentFrame;
          lock (m_MostRecentPositionObsDic)
          {
            m_MostRecentPositionObsDic.Clear();
          }

          // Zeroes every history entry but keeps the keys, so each known uid restarts from sixteen
          // empty slots.
          ClearAllMeasureRangeHistory();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    private void SubscribeToPositionChanged(ReferenceFrameUID uid)
    {
      try
      {
        

        if (m_iFilterManager != null)
        {
          // Removing the previous registration first (null on the first call) keeps the handler
          // from being registered twice, including when the same uid is chosen again after each
          // tree update.
          m_iFilterManager.UnSubscribeTo_BufferedReferenceFramePositionChanged(SpecificBufferedReferenceFramePositionChangedEventHandler, m_positionChangedWrtUid);
          m_iFilterManager.SubscribeTo_BufferedReferenceFramePositionChanged(SpecificBufferedReferenceFramePositionChangedEventHandler, uid);
          // Recorded only after both calls succeed; UnSubscribe later uses it to drop the
          // registration.
          m_positionChangedWrtUid = uid;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }
    //-------------------------------------------------------------------------------
    /// <summary>
    /// //NOTE: Use this to UNsubscribe only.....
    /// </summary>
    //-------------------------------------------------------------------------------
    private void UnSubscribeToPositionChanged(ReferenceFrameUID uid)
    {
      try
      {
        if (m_iFilterManager != null)
        {
          m_iFilterManager.UnSubscribeTo_BufferedReferenceFramePositionChanged(SpecificBufferedReferenceFramePositionChangedEventHandler, uid);
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    private bool IsRfTracked(ReferenceFrameUID uid)
    {
      // Returns false for an unknown frame or an untracked one, and also when the lookup throws,
      // for example before Subscribe has set m_referenceFrameManager, because the exception is
      // logged and the default kept.
      bool bTracked = false;

      try
      {
        IReferenceFrame rf = m_referenceFrameManager.GetReferenceFrame(uid);

        if (rf != null)
        {
          if (rf.GetState() == Tracking.State.Tracked)
          {
            bTracked = true;
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return bTracked;
    }
    //-------------------------------------------------------------------------------
    private bool UpDateDictionary(long nKey, IDataItem iDataItem, ConcurrentDictionary<long, IDataItem> dict)
    {
      // Stores the item only while its frame is tracked and it is a vehicle or a beacon accepted
      // by IsPositionedObjectMobileOrCalibratingBeacon. Otherwise the key is removed, so a frame
      // that loses tracking, or a beacon that becomes calibrated in an array, drops out of the
      // output. Returns true whenever dict, item and ParentUID are non-null, whichever branch ran.
      // Callers hold the lock on the dictionary.
      bool bUpdated = false;

      try
      {
        if ((dict != null) && (iDataItem != null) && (iDataItem.ParentUID != null))
        {

          //ADD or UPDATE We want to update the position IF it is tracked AND either:
          //  1) a Vehicle, or 
          //  2) a dynamic/mobile beacon OR
          //     a provision (uncalibrated) beacon in array
          if (IsRfTracked(iDataItem.ParentUID) && 
                      ((iDataItem.ParentUID is VehicleReferenceFrameUID) || IsPositionedObjectMobileOrCalibratingBeacon(iDataItem) ))
          {
            // The update lambda ignores the old value, so the newest item always replaces it
            // whatever the timestamps.
            dict.AddOrUpdate(nKey, iDataItem,
              (key, oldValue) => { return iDataItem; });

            bUpdated = true;
          }
          else
          {
            dict.Remove(nKey);
            bUpdated = true;
          }
        }

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
      return bUpdated;
    }



    //-------------------------------------------------------------------------------
    private int GetHistoryBitField(ReferenceFrameUID uid)
    {
      // Returns 0 (every slot None) for a uid with no recorded ranges. IsSystemTrackingOk counts
      // that as not bad, while IsPositionValid treats it as not valid for beacons and
      // beacon-carrying vehicles.
      int bfHistory = 0x00000000; // Bit-field is initialised all '0's

      try
      {
        lock (m_MeasuredRangeHistory)
        {
          if (m_MeasuredRangeHistory.ContainsKey(uid) == true)
          {
            bfHistory = m_MeasuredRangeHistory[uid];
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return (bfHistory);
    }


    //-------------------------------------------------------------------------------
    public void UpDateMeasureRangeHistory(ReferenceFrameUID uid, int nValue)
    {
      try
      {
        // The history is a shift register of two-bit slots. Each call moves older results up one
        // slot and puts nValue in the lowest slot, so the lowest two bits always hold the latest
        // result, and results beyond sixteen fall off the top. Example: history 1 (one AllGood)
        // followed by AllBad gives (1 << 2) + 3 = 7, binary 0111.
        if (uid != null)
        {
          lock (m_MeasuredRangeHistory)
          {
            // LSB is the first range 'recorded'. One int can store the history of 16 rangings
            if (m_MeasuredRangeHistory.ContainsKey(uid) == false)
            {
              // A new uid starts at 0, that is sixteen empty slots.
              m_MeasuredRangeHistory.Add(uid, 0); // Initialise sould only happen the first time
            }

            int bfHistory = m_MeasuredRangeHistory[uid];
            bfHistory <<= 2; // Shuffle up
            // nValue is added rather than masked. It fits because the shift left the low two bits
            // zero and RangeResult codes run from 0 to 3.
            bfHistory += nValue; // Add in the most recent value
            m_MeasuredRangeHistory[uid] = bfHistory; // Update
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    public void ClearAllMeasureRangeHistory()
    {
      try
      {
        lock (m_MeasuredRangeHistory)
        {
          // Keys are copied to a list first, because assigning through the indexer while
          // enumerating Keys would invalidate the enumerator.
          foreach (ReferenceFrameUID uid in m_MeasuredRangeHistory.Keys.ToList())
          {
            // Zeroing rather than removing keeps each uid listed, so later ranges continue its
            // history and IsSystemTrackingOk still visits it; a zero history never fails that
            // check.
            m_MeasuredRangeHistory[uid] = 0; // Nothing!
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    public bool IsSystemTrackingOk()
    {
      // Tracking is OK only when no stored geographic position is older than twice its frame's
      // update rate, and no uid's last five range results are all SomeBad or AllBad. With no
      // stored positions and no history it returns true.
      bool bTrackingOk = ArePositionsUpToDate();

      if (bTrackingOk == true)
      {
        lock (m_MeasuredRangeHistory)
        {
          foreach (ReferenceFrameUID uid in m_MeasuredRangeHistory.Keys.ToList())
          {
            int history = m_MeasuredRangeHistory[uid];

            // Five slots span the lowest ten bits. A uid with fewer than five recorded results has
            // None in the remaining slots and so cannot fail.
            if (BitfieldContainsConsecutiveBadRangeResult(history, 5)) // Check the last 5 ranges for being all bad? 
            {
              bTrackingOk = false;
              break;
            }
          }
        }
      }

      return (bTrackingOk);
    }
    //-------------------------------------------------------------------------------
    private bool BitfieldContainsConsecutiveBadRangeResult(int nHistory, int nNumberOfRangesToCheck)
    {
      // CONTAINS X bad measurements in a row?
      int nMask = 0x00000003;
      // Walks the slots from the lowest (latest) upward and requires every checked slot to be bad,
      // so a single AllGood or empty slot among them gives false. Example with five slots: 0x3FF
      // (all 3) gives true; 0x3FD, whose latest slot is 1, gives false; SomeBad (2) also counts as
      // bad.
      int nCount = 0;

      for (int i = 0; i < nNumberOfRangesToCheck; i++)
      {

        int compare = nHistory & nMask;

        if ((compare == (int)RangeResult.AllBad) || (compare == (int)RangeResult.SomeBad)) // slightly inconsistent, 'some bad' are accepted for rejection AND considered tracking
        {
          nCount++;
        }
        nHistory >>= 2; // Shuffle back
      }

      return (nCount == nNumberOfRangesToCheck);
    }

    //-------------------------------------------------------------------------------
    public void SpecificBufferedReferenceFramePositionChangedEventHandler(Object sender, IList<EventArgs> eaList)
    {
      // Splits one batch by type into geographic and grid lists. Each list is deduplicated on
      // timestamp plus source, so an observation repeated in the batch is forwarded once. Every
      // item also updates the most-recent store under key ParentUID.Value + 1 (geographic) or + 2
      // (grid), the scheme RemovePositionHistory relies on. A null list or null entries are
      // skipped. Any other exception is logged by the outer catch and ends the batch without
      // invoking the output delegates.
      try
      {
        List<IDataItem> gridPositionObsList = new List<IDataItem>();
        List<IDataItem> geographicPositionObsList = new List<IDataItem>();

        foreach (EventArgs ea in eaList ?? Enumerable.Empty<EventArgs>())
        {
          BufferedReferenceFramePositionChangedEventArgs frameArgs = ea as BufferedReferenceFramePositionChangedEventArgs;
          if (frameArgs != null)
          {
            foreach (IDataItem iDataItem in frameArgs.PositionUpdates ?? Enumerable.Empty<IDataItem>())
            {
              var latLongObs = iDataItem as ILatLongObs;
              var gridPositionObs = iDataItem as IGridPositionObs;
              if (iDataItem != null)
              {
                long nKey = iDataItem.ParentUID.Value;
                var iHeadingObs = iDataItem as IHeadingObs;
                // Because of the else, an item implementing both ILatLongObs and IGridPositionObs
                // is treated as geographic only.
                if (latLongObs != null) // We are using geographic positions
                {
                  if (geographicPositionObsList.Any(x => x.TimeStamp == iDataItem.TimeStamp && x.SourceUID == iDataItem.SourceUID) == false)
                  {
                    geographicPositionObsList.Add(iDataItem);
                  }

                  lock (m_MostRecentPositionObsDic)
                  {
                    // UpDateDictionary may also remove the key here, so the store follows tracking
                    // and calibration state on every update.
                    UpDateDictionary(nKey + 1, iDataItem, m_MostRecentPositionObsDic);
                  }

                }
                else if (gridPositionObs != null) // We are using grid positions
                {
                  if (gridPositionObsList.Any(x => x.TimeStamp == iDataItem.TimeStamp && x.SourceUID == iDataItem.SourceUID) == false)
                  {
                    gridPositionObsList.Add(iDataItem);
                  }

                  lock (m_MostRecentPositionObsDic)
                  {
                    UpDateDictionary(nKey + 2, iDataItem, m_MostRecentPositionObsDic);
                  }
                }

                //add heading to Dictionary
                if (iHeadingObs != null && m_headingOutputEnabled == true)
                {
                  // Headings are stored whatever the tracking state or frame type, keyed by parent
                  // uid. SetFrame, RemovePositionHistory and RemoveAllPositionHistory do not
                  // remove them.
                  m_HeadingObsDic.AddOrUpdate(iDataItem.ParentUID, iDataItem,
                    (key, oldValue) => { return iDataItem; });
                }

              }
            }
          }
        }
        
        //The latest obs for grid & geog are in the observation list, whereas the observation dictionary has old values for one of the two outputs, depending on which output is selected
        //This means that if you want to return more than one observation (say filtered) you should use the observation list.
        //If you only want one data set, then you want to use the most recent values kept in the observation dictionary.
        if (geographicPositionObsList.Count > 0)
        {
          // The delegates receive this batch's items, not the store. Both fire for a batch that
          // carries both kinds.
          OutputgeographicPositionData?.Invoke(geographicPositionObsList.ToArray());
        }
        if (gridPositionObsList.Count > 0)
        {
          OutputGridPositionData?.Invoke(gridPositionObsList.ToArray());
        }

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
    }

    //-------------------------------------------------------------------------------
    public object GetMostRecentPositionData()
    {
      // Only the two world modes produce output; in Vehicle_Reference_Output the result is null.
      // The store holds geographic and grid items together, and each Process method keeps only its
      // own type.
      object data = null;
      try
      {
        lock (m_MostRecentPositionObsDic)
        {
          if (m_outputMode == Position_OutputMode.Geographic)
          {
            data = ProcessGeographicObs(m_MostRecentPositionObsDic.Values.ToArray());
          }
          else if (m_outputMode == Position_OutputMode.Projected)
          {
            data = ProcessProjectedPositionObs(m_MostRecentPositionObsDic.Values.ToArray());
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
      return data;
    }

    //-------------------------------------------------------------------------------
    public XmlElement GetMostRecentGeographicPositionDataXml(ref XmlDocument doc)
    {
      XmlElement xmlPositions = null;

      try
      {
        IDataItem[] data = null;

        // Values are copied under the lock, and the XML is built afterwards, so the lock is
        // released before the name and history lookups.
        lock (m_MostRecentPositionObsDic)
        {
          data = m_MostRecentPositionObsDic.Values.ToArray();
        }

        xmlPositions = GeographicPositionDataToXml(ref doc, data);

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return xmlPositions;
    }

    //-------------------------------------------------------------------------------
    public XmlElement GeographicPositionDataToXml(ref XmlDocument doc, IDataItem[] data)
    {
      // Created outside the try, so a null doc throws to the caller. The element is created by doc
      // but not attached; the caller must append it. Only ILatLongObs items with valid timestamps
      // become Position children, and grid items in the same array are skipped.
      XmlElement xmlPositions = doc.CreateElement("GeographicPositions");

      try
      {
        //parse the response
        if (data != null)
        {
          foreach (IDataItem iDataItem in data)
          {
            if (iDataItem != null)
            {
              if (iDataItem.TimeStamp.IsValid)
              {
                ILatLongObs latLongObs = iDataItem as ILatLongObs;
                {
                  //output the RF using the UID/Name (if we have it)
                  if (latLongObs != null)
                  {
                    XmlElement xmlPosition = doc.CreateElement("Position");
                    xmlPositions.AppendChild(xmlPosition);

                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "UID", iDataItem.ParentUID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Age", (int)Utils.GetAge(iDataItem.TimeStamp));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Category", GetPositionCategoryName(iDataItem));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Name", GetObsSourceName(iDataItem));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Latitude", Math.Round(latLongObs.Latitude, 7));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Longitude", Math.Round(latLongObs.Longitude, 7));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Latitude", latLongObs.Latitude.ToString("F7"));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Longitude", latLongObs.Longitude.ToString("F7"));
                    // Depth is the negated altitude, so an altitude of -120 is written as Depth
                    // "120.0".
                    double depth = -latLongObs.Altitude;
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Depth", depth.ToString("F1"));

                    // History lists the non-empty slots oldest first as RangeResult codes; for
                    // example, a bit-field of 7 gives "1,3".
                    string history = FormatHistoryAsCSV(GetHistoryBitField(iDataItem.ParentUID));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "History", history);
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "TimeOfValidity", Utils.FormatTimeStamp(iDataItem.TimeStamp, TimeProvider));
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return (xmlPositions);
    }
    //-------------------------------------------------------------------------------
    public XmlElement GetMostRecentGridPositionDataXml(ref XmlDocument doc)
    {
      XmlElement xmlPositions = null;

      try
      {
        IDataItem[] data = null;

        lock (m_MostRecentPositionObsDic)
        {
          data = m_MostRecentPositionObsDic.Values.ToArray();
        }

        xmlPositions = GridPositionDataToXml(ref doc, data);

      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return xmlPositions;
    }
    //-------------------------------------------------------------------------------
    public XmlElement GridPositionDataToXml(ref XmlDocument doc, IDataItem[] data)
    {
      // Same contract as GeographicPositionDataToXml, but keeps only IGridPositionObs items,
      // writing X and Y as Eastings and Northings and Depth as -Z to one decimal.
      XmlElement xmlPositions = doc.CreateElement("GridPositions");

      try
      {
        //parse the response
        if (data != null)
        {
          foreach (IDataItem iDataItem in data)
          {
            if (iDataItem != null)
            {
              if (iDataItem.TimeStamp.IsValid)
              {
                IGridPositionObs gridPositionObs = iDataItem as IGridPositionObs;
                {
                  //output the RF using the UID/Name (if we have it)
                  if (gridPositionObs != null)
                  {
                    XmlElement xmlPosition = doc.CreateElement("Position");
                    xmlPositions.AppendChild(xmlPosition);

                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "UID", iDataItem.ParentUID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Age", (int)Utils.GetAge(iDataItem.TimeStamp));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Category", GetPositionCategoryName(iDataItem));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Name", GetObsSourceName(iDataItem));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Eastings", gridPositionObs.X.ToString("F1"));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Northings", gridPositionObs.Y.ToString("F1"));
                    double depth = -gridPositionObs.Z;
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "Depth", depth.ToString("F1"));

                    string history = FormatHistoryAsCSV(GetHistoryBitField(iDataItem.ParentUID));
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "History", history);
                    XMLHelper.SaveAttribute(ref doc, ref xmlPosition, "TimeOfValidity", Utils.FormatTimeStamp(iDataItem.TimeStamp, TimeProvider));
                  }
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return (xmlPositions);
    }
    #endregion

    #region Private Methods

    //-------------------------------------------------------------------------------
    private Double GetEffectiveUpdateRateSeconds(ReferenceFrameUID uid)
    {
      // Returns 0 when the frame is unknown; ArePositionsUpToDate then treats any position with a
      // positive age as stale.
      double seconds = 0;

      IReferenceFrame rf = m_referenceFrameManager.GetReferenceFrame(uid);

      if (rf != null)
      {
        seconds = rf.GetEffectiveUpdateRateSeconds();
      }

      return seconds;
    }

    //-------------------------------------------------------------------------------
    /// <summary>
    /// Check that all position in list are valid?! Originally required to be stale by no more than twice the rates
    /// </summary>
    //-------------------------------------------------------------------------------
    private bool ArePositionsUpToDate()
    {
      // Only ILatLongObs entries are checked, so a store holding only grid items always passes. A
      // position is stale when its age exceeds twice the effective update rate, for example rate 1
      // and age 2.5. An exception is logged and the result so far is returned, which is true
      // unless a stale item came first.
      bool bUpToDate = true;
      try
      {
        lock (m_MostRecentPositionObsDic)
        {
          foreach (IDataItem iDataItem in m_MostRecentPositionObsDic.Values.ToArray())
          {
            double dEffectiveUpdateRate = GetEffectiveUpdateRateSeconds(iDataItem.ParentUID);

            ILatLongObs latLongObs = iDataItem as ILatLongObs;
            if (latLongObs != null)
            {
              if (Utils.GetAge(iDataItem.TimeStamp) > (dEffectiveUpdateRate * 2))
              {
                bUpToDate = false;
                break;
              }
            }


            //The rejections/tracking issues are handled by measured ranges handling funciton/history.

          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return bUpToDate;
    }
    //-------------------------------------------------------------------------------
    public object GetMostRecentHeadingData()
    {
      // Returns every stored heading, for all frame types, as a list of ExpandoObjects, even when
      // the list is empty.
      object data = null;

      if (m_HeadingObsDic != null)
      {
        data = ProcessHeadingObs(m_HeadingObsDic.Values.ToArray());

      }
      return data;
    }

    //-------------------------------------------------------------------------------
    private object ProcessHeadingObs(IDataItem[] dataItems)
    {
      // Each heading becomes an ExpandoObject with ID (Base64 uid), N (frame name), H, SD, HT and
      // V. A null array throws inside the try, and an empty list is returned.
      List<ExpandoObject> headingList = new List<ExpandoObject>();

      try
      {
        if (dataItems.Length != 0)
        {
          foreach (IDataItem iDataItem in dataItems)
          {
            IHeadingObs headingObs = iDataItem as IHeadingObs;
            if (headingObs != null)
            {
              dynamic heading = new ExpandoObject();
              heading.ID = iDataItem.ParentUID.ValueAsBase64String();
              heading.N = GetObsSourceName(iDataItem);

              // Rounding happens before the wrap, so 359.96 rounds to 360.0 and is reported as
              // 0.0. This Math.Round overload rounds midpoints to even.
              double dHeading = Math.Round(headingObs.Heading, 1);
              if (dHeading >= 360)
              {
                dHeading = 0;
              }
              heading.H = dHeading.ToString("F1");
              heading.SD = headingObs.HeadingSD;

              // U remains for any heading type other than Grid, Magnetic or True.
              string headingType = "U";
              if (headingObs.HeadingType == HeadingType.Grid)
              {
                headingType = "G";
              }
              else if (headingObs.HeadingType == HeadingType.Magnetic)
              {
                headingType = "M";
              }
              else if (headingObs.HeadingType == HeadingType.True)
              {
                headingType = "T";
              }
              heading.HT = headingType;
              heading.V = headingObs.HeadingValid ? 1 : 0;

              headingList.Add(heading);
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return headingList;
    }

    //-------------------------------------------------------------------------------
    private object ProcessProjectedPositionObs(IDataItem[] dataItems)
    {
      // Builds one ExpandoObject per grid item with short keys: A is the age cast to int and GM is
      // "P". Z is negated into a depth. X, Y and Z are rounded to 0.1 with midpoints away from
      // zero, so 12.25 gives 12.3.
      List<ExpandoObject> positionList = new List<ExpandoObject>();

      try
      {
        if (dataItems.Length != 0)
        {
          foreach (IDataItem iDataItem in dataItems)
          {
            IGridPositionObs gridPositionObs = iDataItem as IGridPositionObs;
            if (gridPositionObs != null)
            {
              dynamic position = new ExpandoObject();
              position.ID = iDataItem.ParentUID.ValueAsBase64String();
              position.A = (int)Utils.GetAge(iDataItem.TimeStamp);
              position.N = GetObsSourceName(iDataItem);
              position.GM = "P";
              position.X = Math.Round(gridPositionObs.X, 1, MidpointRounding.AwayFromZero);
              position.Y = Math.Round(gridPositionObs.Y, 1, MidpointRounding.AwayFromZero);
              position.Z = Math.Round(-gridPositionObs.Z, 1, MidpointRounding.AwayFromZero);
              // Validity here comes from the range checks in the static IsPositionValid, not from
              // the range history used for geographic output.
              position.V = (short)(IsPositionValid(iDataItem) ? 1 : 0);

              int history = GetHistoryBitField(iDataItem.ParentUID);
              // With the web-demo flag set, H is the history as an int array from
              // FormatHistoryAsArray. Otherwise H is the raw bit-field as eight hex digits; for
              // example, 7 gives "00000007".
              if (SystemStatusProvider.m_ConfiguredForWebDemo)
              {
                position.H = FormatHistoryAsArray(history.ToString("X8"));
              }
              else
              {
                position.H = history.ToString("X8");
              }
              position.C = GetPositionCategoryChar(iDataItem);

              positionList.Add(position);
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return positionList;
    }

    //-------------------------------------------------------------------------------
    private object ProcessGeographicObs(IDataItem[] dataItems)
    {
      // Geographic counterpart of ProcessProjectedPositionObs. X holds latitude and Y longitude,
      // rounded to seven decimals with midpoints to even. Z is the negated altitude to one
      // decimal, and GM is "G".
      List<ExpandoObject> positionList = new List<ExpandoObject>();

      try
      {
        if (dataItems.Length != 0)
        {
          foreach (IDataItem iDataItem in dataItems)
          {
            ILatLongObs latLongObs = iDataItem as ILatLongObs;
            if (latLongObs != null)
            {
              dynamic position = new ExpandoObject();
              position.ID = iDataItem.ParentUID.ValueAsBase64String();
              position.A = (int)Utils.GetAge(iDataItem.TimeStamp);
              position.N = GetObsSourceName(iDataItem);
              position.GM = "G";
              position.X = Math.Round(latLongObs.Latitude, 7);
              position.Y = Math.Round(latLongObs.Longitude, 7);
              position.Z = Math.Round(-latLongObs.Altitude, 1);

              int history = GetHistoryBitField(iDataItem.ParentUID);
              // Validity is decided by frame type and the latest range result through
              // IsPositionValid(uid, history), unlike the grid output.
              bool bValid = IsPositionValid(iDataItem.ParentUID, history);
              position.V = (short)(bValid ? 1 : 0);

              if (SystemStatusProvider.m_ConfiguredForWebDemo)
              {
                position.H = FormatHistoryAsArray(history.ToString("X8"));
              }
              else
              {
                position.H = history.ToString("X8");
              }
              position.C = GetPositionCategoryChar(iDataItem);

              positionList.Add(position);
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return positionList;
    }

    //-------------------------------------------------------------------------------
    private static bool IsPositionValid(IDataItem iDataItem)
    {
      // Grid items need X, Y and Z not NaN, with |X| at most 850000, |Y| at most 10,000,000 and
      // |Z| at most 11000. Lat/long items need |longitude| ≤ 180, |latitude| ≤ 90 and |altitude| ≤
      // 11000. Items whose valid flags are unset, or of neither type, return false.
      bool value = false;

      try
      {
        var gridObs = iDataItem as IGridPositionObs;
        var latLongObs = iDataItem as ILatLongObs;
        // An item implementing both interfaces with valid grid flags is judged on the grid limits
        // only.
        if (gridObs != null && gridObs.XValid && gridObs.YValid)
        {
          if (
            double.IsNaN(gridObs.X) || Math.Abs(gridObs.X) > 850000 ||
            double.IsNaN(gridObs.Y) || Math.Abs(gridObs.Y) > (10000 * 1000) ||
            double.IsNaN(gridObs.Z) || Math.Abs(gridObs.Z) > (11000)
            )
          {
            value = false;
          }
          else
          {
            value = true;
          }
        }
        else if (latLongObs != null && latLongObs.LatitudeValid && latLongObs.LongitudeValid)
        {
          if (
            double.IsNaN(latLongObs.Longitude) || Math.Abs(latLongObs.Longitude) > (180) ||
            double.IsNaN(latLongObs.Latitude) || Math.Abs(latLongObs.Latitude) > (90) ||
            double.IsNaN(latLongObs.Altitude) || Math.Abs(latLongObs.Altitude) > (11000)
            )
          {
            value = false;
          }
          else
          {
            value = true;
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return value;
    }

    public void MeasuredRangesHandler(object sender, IList<EventArgs> eaList)
    {
      // Each event argument is handled in its own try, so a failing argument is logged and skipped
      // and the rest still run. This includes an argument that is not MeasuredRangesEventArgs,
      // whose null cast throws. Results are recorded only while the reference-frame manager
      // reports acoustic tracking.
      foreach (EventArgs ea in eaList)
      {
        try
        {
          if (m_referenceFrameManager.IsSystemTrackingAcoustically())
          {
            MeasuredRangesEventArgs mrea = ea as MeasuredRangesEventArgs;
            int nNumberOfGoodBeaconsToVTM = 0;
            int nNumberOfBadBeaconsToVTM = 0;

            ReferenceFrameUID VTMdestinationUid = null;

            foreach (RangeDisplayInfo mr in mrea.RangeInfo)
            {
              bool isCalibratedArrayRanging = false;

              // A range from a beacon whose frame's parent is an array counts as calibrated-array
              // ranging. When such a range goes to a ship or rig, the bad counter rises and the
              // destination is noted. The good counter rises below only if the range is also
              // accepted and goes to a ship, so equal counts mean every such range so far was
              // good.
              if (mr.SourceUID is BeaconDeviceUID)
              {
                IReferenceFrame refFrame = m_referenceFrameManager.GetReferenceFrame(mr.SourceUID);
                if (refFrame != null)
                {
                  ReferenceFrameUID parentUid = refFrame.GetParentUID();

                  if (parentUid != null && parentUid is ArrayReferenceFrameUID)
                  {
                    isCalibratedArrayRanging = true;

                    //Dealing with two beacons within the same array but different VTMs
                    if (mr.DestinationUID is ShipReferenceFrameUID || mr.DestinationUID is RigReferenceFrameUID)
                    {
                      nNumberOfBadBeaconsToVTM++;
                      VTMdestinationUid = mr.DestinationUID;
                    }
                  }
                }
              }

              // A rejected bit (0x18) means no history entry is made for the source. Otherwise an
              // accepted bit (0x05) records AllGood and its absence records AllBad. Only beacon
              // and vehicle sources get a history here.
              if (((int)mr.Status & RangeRejectedStatusMask) == 0)
              {
                if (((int)mr.Status & RangeAcceptedStatusMask) != 0)
                {
                  if ((mr.SourceUID is BeaconDeviceUID) || (mr.SourceUID is VehicleReferenceFrameUID))// hopefully, no need to consider other types? I guess, if something responds to us?
                  {
                    UpDateMeasureRangeHistory(mr.SourceUID, (int)RangeResult.AllGood);
                  }

                  if (mr.DestinationUID is ShipReferenceFrameUID && isCalibratedArrayRanging == true)//if one of the ranging beacons to the VTM device is 'good' then count.
                  {
                    nNumberOfGoodBeaconsToVTM++;
                  }
                }
                else
                {
                  if ((mr.SourceUID is BeaconDeviceUID) || (mr.SourceUID is VehicleReferenceFrameUID))// hopefully, no need to consider other types? I guess, if something responds to us?
                  {
                    UpDateMeasureRangeHistory(mr.SourceUID, (int)RangeResult.AllBad);
                  }
                }
              }

            }

              // Runs once per event, after all its ranges, with counts accumulated over the
              // event, so the destination gets one history entry per event once a VTM range has
              // been seen. Example: an accepted and a non-accepted array range to the ship give
              // 1 good of 2, recorded as SomeBad.
              if (VTMdestinationUid != null)//we have some acoustic ranging to VTM! 
              {
                if (nNumberOfGoodBeaconsToVTM == nNumberOfBadBeaconsToVTM)
                {
                  UpDateMeasureRangeHistory(VTMdestinationUid, (int)RangeResult.AllGood);
                }
                else if (nNumberOfGoodBeaconsToVTM > 0)
                {
                  UpDateMeasureRangeHistory(VTMdestinationUid, (int)RangeResult.SomeBad);
                }
                else
                {
                  UpDateMeasureRangeHistory(VTMdestinationUid, (int)RangeResult.AllBad);
                }
              }
          }
        }
        catch (Exception ex)
        {
          WindowsEvent.Log(ex);
        }
      }
    }

    /// <param name="rfuid">The reference frame uid that has had it's source acoustic enabled status turned off. This will prevent all data updates</param>
    public void RemovePositionHistory(ReferenceFrameUID rfuid)
    {
      // Removes one frame's geographic (uid + 1) and grid (uid + 2) entries and its range history;
      // headings stay. Exceptions, including from a null rfuid, are ignored, so the lock is always
      // released.
      lock (m_MostRecentPositionObsDic)
      {
        try
        {
          long lGeographicTOWKey = rfuid.Value + 1; //extract the reference fram uid and then make up a key
          long lGridTOWKey = rfuid.Value + 2;

          if (m_MostRecentPositionObsDic.ContainsKey(lGeographicTOWKey) == true)
          {
            m_MostRecentPositionObsDic.Remove(lGeographicTOWKey); // remove the position
          }

          if (m_MostRecentPositionObsDic.ContainsKey(lGridTOWKey) == true)
          {
            m_MostRecentPositionObsDic.Remove(lGridTOWKey); // remove the position
          }

          lock (m_MeasuredRangeHistory)
          {
            if (m_MeasuredRangeHistory.ContainsKey(rfuid) == true)
            {
              m_MeasuredRangeHistory.Remove(rfuid); // remove the history
            }
          }
        }
        catch (Exception)
        {
          //do nothing? just do the UNLOCK and carry on
        }
      }
    }

    public void RemoveAllPositionHistory()
    {
      // Unlike ClearAllMeasureRangeHistory, this removes the keys, so IsSystemTrackingOk checks
      // only uids ranged afterwards; headings are kept.
      lock (m_MostRecentPositionObsDic)
      {
        m_MostRecentPositionObsDic.Clear();
      }

      lock (m_MeasuredRangeHistory)
      {
        m_MeasuredRangeHistory.Clear();
      }
    }
    
    private bool IsPositionValid(ReferenceFrameUID sourceRf, int nHistoryBitField)
    {
      // A null uid is invalid, and surface vessels and other types are valid. Beacons, and
      // vehicles carrying a beacon or transceiver, are valid only when the latest slot is AllGood.
      // Example: 0x4D ends in binary 01 and is valid; 7 ends in 11 and is not; an empty history of
      // 0 is not.
      bool value = false;

      if (sourceRf != null)
      {
        //general rule is to accept data
        if (sourceRf is SurfaceVesselReferenceFrameUID)
        {
          value = true;
        }
        //but vehicles filter/reject based on whether they have calibration or not
        else if (sourceRf is BeaconDeviceUID || IsVehicleWithAttachedBeacon(sourceRf))
        {
          if ((nHistoryBitField & 3) == (int)RangeResult.AllGood)
          {
            value = true;
          }
          else
          {
            value = false;
          }
        }
        //beacon or unknown
        else
        {
          value = true;
        }
      }

      return (value);
    }
    //-------------------------------------------------------------------------------
    private bool IsVehicleWithAttachedBeacon(ReferenceFrameUID rfUid)
    {
      // Looks only at the vehicle frame's direct children, so a beacon deeper in the tree is not
      // found.
      bool isVehicleWithAttachedBeacon = false;

      //ref frame
      if (rfUid is VehicleReferenceFrameUID)
      {
        IReferenceFrame iReferenceFrame = m_referenceFrameManager.GetReferenceFrame(rfUid);
        if (iReferenceFrame != null)
        {
          foreach (var uid in iReferenceFrame.GetChildren())
          {
            if (uid is BeaconDeviceUID || uid is TransceiverDeviceUID)
            {
              isVehicleWithAttachedBeacon = true;
            }
          }
        }
      }

      return isVehicleWithAttachedBeacon;
    }
    //-------------------------------------------------------------------------------
    private string GetRfNameFromUid(ReferenceFrameUID uid)
    {
      // Returns an empty string when the frame is unknown.
      string obsSourceName = string.Empty;
      IReferenceFrame iReferenceFrame = m_referenceFrameManager.GetReferenceFrame(uid);

      if (iReferenceFrame != null)
      {
        obsSourceName = iReferenceFrame.GetName();
      }

      return obsSourceName;
    }
    //-------------------------------------------------------------------------------
    public string GetObsSourceName(IDataItem iDataItem)
    {
      return GetRfNameFromUid(iDataItem.ParentUID);
    }
    //-------------------------------------------------------------------------------
    private string GetPositionCategoryChar(IDataItem iDataItem)
    {
      // Vehicles map to S, beacons to A when their frame's parent is an array and to M otherwise,
      // waypoints to W, and other types to U. A beacon whose frame lookup returns null keeps the
      // empty string.
      string category = string.Empty;

      try
      {
        ReferenceFrameUID parentRfUid = iDataItem.ParentUID;
        if (parentRfUid is VehicleReferenceFrameUID)
        {
          category = "S";
        }
        else if (parentRfUid is BeaconDeviceUID)
        {
          IReferenceFrame parentRf = m_referenceFrameManager.GetReferenceFrame(parentRfUid);

          if (parentRf != null)
          {
            ReferenceFrameUID parentUid = parentRf.GetParentUID();

            //if I have no parent then I am mobile?
            if (parentUid != null && parentUid is ArrayReferenceFrameUID)
            {
              category = "A";
            }
            else
            {
              category = "M";
            }
          }
        }
        else if (parentRfUid is WayPointReferenceFrameUID)
        {
          category = "W";
        }
        else
        {
          category = "U";
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return category;
    }
    //-------------------------------------------------------------------------------
    private string GetPositionCategoryName(IDataItem iDataItem)
    {
      // Word form used in the XML. Only ship frames are named Ship, so other vehicle frames stay
      // Unknown, as does a beacon whose frame is not found.
      string category = "Unknown";

      try
      {
        ReferenceFrameUID parentRfUid = iDataItem.ParentUID;

        if (parentRfUid is ShipReferenceFrameUID)
        {
          category = "Ship";
        }
        else if (parentRfUid is BeaconDeviceUID)
        {
          IReferenceFrame parentRf = m_referenceFrameManager.GetReferenceFrame(parentRfUid);

          if (parentRf != null)
          {
            ReferenceFrameUID parentUid = parentRf.GetParentUID();

            //if I have no parent then I am mobile?
            if (parentUid != null && parentUid is ArrayReferenceFrameUID)
            {
              category = "Array";
            }
            else
            {
              category = "Mobile";
            }
          }
        }
        else if (parentRfUid is WayPointReferenceFrameUID)
        {
          category = "Waypoint";
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return category;
    }
    //-------------------------------------------------------------------------------
    private bool IsPositionedObjectMobileOrCalibratingBeacon(IDataItem iDataItem)
    {
      // True for a beacon whose frame has no parent, or whose own frame reports any calibration
      // state other than Calibrated. False for non-beacons, for unknown frames and on exceptions.
      bool isMobileOrCalibratingBeacon = false;

      try
      {
        ReferenceFrameUID parentRfUid = iDataItem.ParentUID;

        if (parentRfUid is BeaconDeviceUID)
        {
          IReferenceFrame parentRf = m_referenceFrameManager.GetReferenceFrame(parentRfUid);

          if (parentRf != null)
          {
            if (parentRf.GetParentUID() == null)//we are a mobile - update the position.
            {
              isMobileOrCalibratingBeacon = true;
            }
            else
            {
              //we have a parent check it's state.

              if (parentRf.GetBeaconCalibrationState() != Tracking.BeaconCalibrationState.Calibrated)//we have a provision do something else
              {
                isMobileOrCalibratingBeacon = true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return isMobileOrCalibratingBeacon;
    }
    //-------------------------------------------------------------------------------
    public static int[] FormatHistoryAsArray(string sRawHistory)
    {
      // Reads the hex bit-field and emits slots from oldest to latest, since each is inserted at
      // the front while reading from the lowest. Codes map 0 to 0, AllGood to 1 and SomeBad to -1,
      // while AllBad adds nothing, so the array can be shorter than 16. Example: "00000007" gives
      // fourteen 0s then 1. A parse failure is logged and the array built so far is returned.
      List<int> History = new List<int>();

      try
      {
        int mask = 3;
        int nValue = Int32.Parse(sRawHistory, System.Globalization.NumberStyles.HexNumber);

        for (int i = 0; i < 16; i++)
        {
          int compare = nValue & mask; // bitwise &

          if (compare == 0)
          {
            History.Insert(0, 0);
          }
          else if (compare == 1)
          {
            History.Insert(0, 1);
          }
          else if (compare == 2)
          {
            History.Insert(0, -1);
          }

          nValue >>= 2;
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }
      return (History.ToArray());
    }

    public static string FormatHistoryAsCSV(int nHistory)
    {
      // Uses the same oldest-first order as FormatHistoryAsArray, but drops empty slots and keeps
      // codes as they are; for example, 7 gives "1,3" and 0 gives an empty string.
      string History = string.Empty;

      List<int> historyValues = new List<int>(16);

      try
      {
        int nValue = nHistory;
        int mask = 3;

        for (int i = 0; i < 16; i++)
        {
          int byteOfInterest = nValue & mask;

          nValue = nValue >> 2;

          if (byteOfInterest != 0)
          {
            historyValues.Insert(0, byteOfInterest);
          }
        }

        foreach (var value in historyValues)
        {
          if (History != string.Empty)
          {
            History += ",";
          }
          History += value.ToString();
        }
      }
      catch (Exception ex)
      {
        WindowsEvent.Log(ex);
      }

      return (History);
    }

    #endregion

    #region Fields
    /// <summary>
    /// Maps each uid to its two-bit range bit-field, guarded by a lock on itself. Entries are
    /// zeroed by SetFrame and removed by the Remove methods.
    /// </summary>
    private Dictionary<ReferenceFrameUID, int> m_MeasuredRangeHistory = new Dictionary<ReferenceFrameUID, int>();
    /// <summary>
    /// Keys are ParentUID.Value + 1 for geographic items and + 2 for grid items, so one frame can
    /// hold both kinds at once.
    /// </summary>
    private ConcurrentDictionary<long, IDataItem> m_MostRecentPositionObsDic = new ConcurrentDictionary<long, IDataItem>();
    /// <summary>
    /// Holds the latest heading per parent uid, written only while HeadingOutputEnabled is set.
    /// </summary>
    private ConcurrentDictionary<ReferenceFrameUID, IDataItem> m_HeadingObsDic = new ConcurrentDictionary<ReferenceFrameUID, IDataItem>();

    /// <summary>
    /// Both masks test bits of RangeDisplayInfo.Status. Rejection is tested first in
    /// MeasuredRangesHandler, so a status with both kinds of bits counts as rejected.
    /// </summary>
    private const int RangeRejectedStatusMask = 0x18; // range rejected by history or by confirmation
    private const int RangeAcceptedStatusMask = 0x05; // range accepted on an amplitude
    #endregion

    private IFilterManager m_iFilterManager = null;
    private IObservationManager m_iObservationManager = null;
    private IReferenceFrameManager m_referenceFrameManager = null;
    /// <summary>
    /// The uid the buffered position handler is registered for; null until the first
    /// SubscribeToPositionChanged succeeds.
    /// </summary>
    private ReferenceFrameUID m_positionChangedWrtUid = null;
    private bool m_headingOutputEnabled = false;


    /// <summary>
    /// Called once per position batch that holds items of its kind, with only that batch's items;
    /// null means no listener.
    /// </summary>
    public Action<IDataItem[]> OutputGridPositionData;
    public Action<IDataItem[]> OutputgeographicPositionData;

      /// <summary>
      /// Filled from the latest positioning tree; both are reset to null at the start of each tree
      /// event argument.
      /// </summary>
      private ReferenceFrameUID WorldRfUid = null;
      private ReferenceFrameUID SurfaceVesselRfUid = null;
      private Position_OutputMode m_outputMode;
      private FrameOfReference m_frameOfReferenceUsed = FrameOfReference.Unknown;


    /// <summary>
    /// Setting a new value runs UpdatePositionSubscription at once; setting the same value does
    /// nothing.
    /// </summary>
    public Position_OutputMode OutputMode
    {
      get { return m_outputMode; }
      set
      {
        if (m_outputMode != value)
        {
          m_outputMode = value;
          UpdatePositionSubscription();
        }
      }
    }
    public FrameOfReference FrameOfReferenceUsed { get { return (m_frameOfReferenceUsed); } }

  }
}
