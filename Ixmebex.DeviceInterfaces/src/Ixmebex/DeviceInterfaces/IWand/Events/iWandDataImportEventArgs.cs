/*
 * Passes a list of imported LPTBeaconProperties to event handlers. It holds its own list, built
 * from the caller's.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Ixmebex.DeviceInterfaces.IWand.Events
{
  /// <summary>
  /// Event arguments for importing data events.
  /// </summary>
  public class IWandDataImportEventArgs : EventArgs
  {
    List<LPTBeaconProperties> m_BeaconList = new List<LPTBeaconProperties>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="importedDataList">List of imported data.</param>
    public IWandDataImportEventArgs(List<LPTBeaconProperties> importedDataList)
    {
      if (importedDataList != null)
      {
        // Copies the entries into this object's own list, so later changes to the caller's list do
        // not show here. The beacon objects themselves are shared. A null input gives an empty
        // list.
        m_BeaconList.AddRange(importedDataList);
      }
    }

    /// <summary>
    /// Returns the list of imported data.
    /// </summary>
    public List<LPTBeaconProperties> BeaconList
    {
      // Returns the live list, so handlers can change what later handlers see.
      get => m_BeaconList;
    }
  }
}
