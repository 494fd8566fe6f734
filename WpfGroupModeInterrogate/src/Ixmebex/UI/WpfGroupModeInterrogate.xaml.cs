/*
 * Shows one row per group interrogate reported by the reference frame manager, keyed by the group
 * number, with columns for selection, group, tracking, update rate, range/power and receive gain.
 * A tracking checkbox change goes to the manager as soon as the table reports it set. Update rate,
 * range/power and gain edits stay pending in the table until Apply sends them all inside one
 * SuperDelegateTransaction scope, or Undo reverts them. The Apply and Undo buttons are enabled
 * only while the table reports modified cells. Subscribe must run before PopulateTable. Manager
 * change events then overwrite cells, clear their pending edits and re-sort the table, and a gain
 * of -1 is shown as "Auto" throughout.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.UI.Properties;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.UI
{
   /// <summary>
   /// The switch cases and the GetCell and SortOnField calls all rely on these strings matching the
   /// identifiers the table reports for its columns.
   /// </summary>
   public class ColumnIdentifiers
   {
      public const string Invalid = "Invalid";
      public const string Select = "Select";
      public const string InterrogateGroup = "InterrogateGroup";
      public const string TcvrRangePower = "TcvrRangePower";
      public const string TcvrRxGain = "TcvrRxGain";
      public const string UpdateRate = "UpdateRate";
      public const string TrackingState = "TrackingState";
   }

   /// <summary>
   /// Interaction logic for WpfGroupModeInterrogate.xaml
   /// </summary>
   public partial class WpfGroupModeInterrogate : UserControl
   {
      #region Private member variables

      /// <summary>
      /// These three are null until Subscribe assigns them, so any handler that reaches them
      /// earlier throws, and the catch blocks log it.
      /// </summary>
      IUserTransactionLog m_UserTransactionLog = null;
      IReferenceFrameManager m_referenceFrameManager = null;
      IDeviceProvider m_deviceProvider = null;

      #endregion



      #region WPF Table functions

      /// <summary>
      /// The WpfTable needs information about which menus it should have when the user right clicks on a cell.
      /// Each column can have different menu options.
      /// To obtain this information the WpfTable needs to ask us what the options are.
      /// The WpfTable provide the column identifier which can be used so that we provide the menu options for that particular column.
      /// The default return is null - which means there will be no menu for that cell.
      /// </summary>
      /// <param name="wpftable"></param>
      /// <param name="columnidentifier"></param>
      /// <param name="id"></param>
      /// <returns></returns>
      private System.Windows.Controls.MenuItem GeneralMenuEnumerationHandler
      (
        WpfTable           wpftable,
        String             columnidentifier, // identifies which colum that the menu data is required for
        Int64              id // The row name.           
      )
      {
         // No column offers a menu, whatever the identifier or row.
         return null;
      }

      /// <summary>
      /// Subscribe needs a delegate for every event, so events this window ignores get empty
      /// handlers like this one.
      /// </summary>
      private void ButtonPressedHandler
      (
         DataCellState    cellstate
      )
      {
      }

      private void TextBoxChangedHandler
      (
        UACTextBox nb,
        DataCellState cellstate
      )
      {
      }

            /// <summary>
      /// Called when a NumericBox object that has been sourced from a cell in the table changes state
      /// </summary>
      /// <param name="nb"></param>
      /// <param name="cellstate"></param>
      private void DegreesMinutesSecondsBoxChangedHandler
      (
         IUACDegreesMinutesSeconds nb,
         DataCellState cellstate
      )
      {
      }

      /// <summary>
      /// The row-id-to-index mapping is not kept, because rows are always found by ID through
      /// GetCell.
      /// </summary>
      private void ColumnSortChangedHandler
      (
        WpfTable sourcetable,
        Dictionary<long, int> rowidtorowindexdictionary,
        string sortcolumnidentifier,
        SortDirection sortdirection
      )
      {

      }

      private void CustomSelectionHandler
      (
         string customselectiontype,
         List<DataRowState> rowsofinterest
      )
      {


      }

      /// <summary>
      /// This returns a list of items that are to be displayed in the selector combo box  
      /// located at the top left corner of the WpfTable. 
      /// </summary>
      /// <returns></returns>
      private List<string> SelectorComboBoxEnumerationHandler()
      {
         return null;

      }

      /// <summary>
      /// We need to return if this UI element is locked. 
      /// </summary>
      /// <param name="columnidentifier"></param>
      /// <param name="id"></param>
      /// <returns></returns>
      private bool IsUILockedHandler
      (
         string columnidentifier,
         Int64 id
      )
      {
         // Every cell reports unlocked, whatever its column or row.
         bool lockstate = false;

         return lockstate;

      }

      /// <summary>
      /// We need to return if this UI element is read only.
      /// Sometime we change this state on the fly.
      /// This is different to UILocked because this is used only to lock out user modification, we still need 
      /// to update this field on the UI when ever it is changed within the software e.g. via the GUI or a drop transponder etc.
      /// </summary>
      /// <param name="columnidentifier"></param>
      /// <param name="id"></param>
      /// <returns></returns>
      private bool IsStateDependentReadOnlyHandler
      (
          string columnidentifier,
          Int64 id
      )
      {

         // No cell is ever made read-only on the fly.
         bool isReadOnly = false;
         return isReadOnly;
      }

      #endregion

      #region Initialisation

      /// <summary>
      /// Several delegates share a signature, such as the read-only and locked handlers, so
      /// swapping their positions in Subscribe would still compile but would swap what they do.
      /// </summary>
      public WpfGroupModeInterrogate()
      {
            InitializeComponent();


            // The table starts with no modified cells, so both buttons start off until
            // UpdateApplyUndoState finds an edit.
            m_ApplyChangesButton.IsEnabled = false;
            m_UndoChangesButton.IsEnabled = false;


            // Subscribes to the enumeration delegates that support the combo boxes.
            m_WpfTable.Subscribe(IsStateDependentReadOnlyHandler, // Are we read only.
                                 IsUILockedHandler,  // Are we locked.  
                                 SelectorComboBoxEnumerationHandler,
                                 GeneralComboBoxEnumerationHandler,
                                 GeneralMenuEnumerationHandler,
                                 CustomSelectionHandler,
                                 ColumnSortChangedHandler,
                                 DataRowStateSelectionChangedHandler,
                                 CellStateChangedHandler,
                                 NumericBoxChangedHandler,
                                 DegreesMinutesSecondsBoxChangedHandler,
                                 TextBoxChangedHandler,
                                 ButtonPressedHandler
                               );
      }

      #endregion

      #region Local member functions

      /// <summary>
      /// Both buttons follow one query so they are always enabled or disabled together; it runs
      /// after numeric edits, pending cell changes, Undo and manager refreshes.
      /// </summary>
      private void UpdateApplyUndoState()
      {
         bool isModified = IsAtLeastOneCellModified();

         m_ApplyChangesButton.IsEnabled = isModified;
         m_UndoChangesButton.IsEnabled = isModified;
      }

      /// <summary>
      /// A single edited update rate cell gives a count of 1 and so true; an empty list gives
      /// false.
      /// </summary>
      private bool IsAtLeastOneCellModified()
      {
         bool result = false;
         List<DataCellState> cells = m_WpfTable.GetModifiedCells();
 
         if (cells.Count > 0)
         {
            result = true;
         }
         return result;
      }

      #endregion

      #region Cell / Row state change Handlers


            /// <summary>
            /// Only the button state changes here, since the new value waits in the cell until
            /// Apply.
            /// </summary>
            private void NumericBoxChangedHandler
      (
         UACNumericBox    nb,
         DataCellState    cellstate
      )
      {
         UpdateApplyUndoState();
      }


      /// <summary>
      /// Only TrackingState cells in the UserModifiedAndHasBeenSet state are acted on, and other
      /// columns in that state are left for Apply. The try wraps the whole loop, so one failing
      /// cell skips the rest of the list.
      /// </summary>
      private void CellStateChangedHandler
      (
          List<DataCellState>   listOfChangedCells
      )
      {

         try
         {
            foreach (DataCellState cs in listOfChangedCells)
            {
               string colID = cs.GetColumnIdentifier();

               if (cs.CurrentState == ModificationState.UserModifiedAndHasBeenSet)
               {
                  switch (colID)
                  {
                     case ColumnIdentifiers.TrackingState:
                     {
                        // The row ID is the group number given to AddDataRow in PopulateTable, so
                        // casting it back to int recovers the group.
                        m_referenceFrameManager.SetGroupInterrogateTrackingState((int)cs.DataRowState.ID, cs.DataCellData.Checked);
                        break;
                     }
                  }
               }
               else if (cs.CurrentState == ModificationState.UserModifiedNotYetSet)
               {
                  // A pending edit only changes which buttons are enabled, because Apply is what
                  // sends the value.
                  UpdateApplyUndoState();
               }
            }
         }
         catch (Exception ex)
         {
            WindowsEvent.Log(ex);
         }
      }


      private void DataRowStateSelectionChangedHandler
      (
        DataRowState   drs
      )
      {
      }

      #endregion

      #region Combo box handlers


      /// <summary>
      /// This function is called by the WpfTable when it wants to know how to populate 
      /// a combo box.  We need to return a list of objects that will be placed in the combo box 
      /// for the given column.
      /// </summary>
      /// <param name="wpftable"></param>
      /// <param name="columnIdentifier"></param>
      /// <param name="id"></param>
      /// <returns></returns>
      private List<object> GeneralComboBoxEnumerationHandler
      (
        WpfTable   wpftable,
        String columnIdentifier, // identifies which colum that the combobox data is required for
        Int64  id // The row name.           
      )
      {
         // Any column other than the two cases gets an empty list rather than null, and the
         // capacity of 10 only pre-sizes it.
         List<object> list = new List<object>(10);

         try
         {
            switch (columnIdentifier)
            {
                // The items are description texts of Range_Power values, with "Unknown" passed as
                // the one to drop. Apply turns the chosen text back into the enum, so each
                // description must map to one value.
                case ColumnIdentifiers.TcvrRangePower:
               {
                  // Populate the combo with valid items.
                  list.AddRange
                  (
                     EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted
                     (
                           typeof(Ixmebex.DeviceManager.TransceiverInterface.Range_Power),
                           "Unknown"
                     ).Cast<System.Object>().ToArray()
                  );

                  break;
               }
               // "Auto" and -1 stand for the same setting. Apply stores any int item as is and
               // anything else as -1, and the refresh code shows -1 as "Auto". For example,
               // picking 12 stores 12, and picking "Auto" stores -1.
               case ColumnIdentifiers.TcvrRxGain:
               {
                  {
                     // When enumerating valid RXGain's the first item in the list 
                     // is auto which we default to -1
                     list.Add("Auto");

                     // Get the default set of transceiver gains for this DT
                     var txgain = m_deviceProvider.GetAcousticConfigurationEngine().GetDefaultTransceiverGains();

                     // The foreach casts each element to int, so the gain collection must hold
                     // values convertible that way.
                     foreach (int rxgain in txgain)
                     {
                        list.Add(rxgain);
                     }
                  }
                  break;
               }
            } // end switch
         }
         catch (Exception ex)
         {
            // On failure the caller still gets whatever was added before it, such as only "Auto"
            // if the device provider call throws.
            Ixmebex.Helpers.WindowsEvent.Log(ex);
         }
         return list;
      }

      private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
      {
         // Passing true lets the table receive wheel events even after inner controls mark them
         // handled, so the outer ScrollViewer scrolls from anywhere over the table.
         m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
         m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
      }

      /// <summary>
      /// One notch up gives a Delta of 120, so the offset drops by 24, and one notch down gives
      /// -120, so it rises by 24. The cast holds because this handler is registered only for
      /// MouseWheelEvent.
      /// </summary>
      private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
      {
         // the delta is 120 for 1 click, hence we want to reduce it. 
         double delta = ((System.Windows.Input.MouseWheelEventArgs)e).Delta / 5.0;

         double offset = m_ScrollViewer.VerticalOffset;
         m_ScrollViewer.ScrollToVerticalOffset(offset - delta);
      }

      #endregion

      #region EventHandlers

      /// <summary>
      /// Subscribe must run before PopulateTable, which does nothing while the manager is null.
      /// Each Subscribe needs a matching UnSubscribe to remove the change handler.
      /// </summary>
      public void Subscribe(IReferenceFrameManager rfm, IDeviceProvider idp, IUserTransactionLog iLog)
      {
         m_referenceFrameManager = rfm;
         m_deviceProvider = idp;
         m_UserTransactionLog = iLog;

         m_referenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);
      }

      public void UnSubscribe()
      {
         // This needs an earlier Subscribe, or m_referenceFrameManager is null here.
         m_referenceFrameManager.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
      }


      /// <summary>
      /// Called when the ReferenceFrameManager changes state 
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="eaList"></param>
      private void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
      {
            // The batch may hold several events, and each event's ModifiedField may carry several
            // flags. Each flagged field is re-read from the manager into its cell, and the table
            // is refreshed once at the end only if some cell was written.
            bool   requireRefreshSort = false;

            foreach (EventArgs ea in eaList)
            {
               // Event args of any other type fail the as-cast and are skipped.
               ReferenceFrameManagerGroupInterrogateChangedEventArgs rfmgiceargs = ea as ReferenceFrameManagerGroupInterrogateChangedEventArgs;

               if (rfmgiceargs != null)
               {
                  int     groupInterrogateGroupNumber = rfmgiceargs.ModifiedGroupInterrogateGroupNumer;

                  // Because HasFlag is tested separately for each field, an event flagged Tracking
                  // and RxGain updates both cells.
                  if (rfmgiceargs.ModifiedField.HasFlag(ReferenceFrameManagerGroupInterrogatePropertyField.TrackedState))
                  {
                     // GetCell looks the row up by group number, the same ID PopulateTable used
                     // when it added the row.
                     DataCellState dcs = m_WpfTable.GetCell(groupInterrogateGroupNumber, ColumnIdentifiers.TrackingState);
                     dcs.SetData(m_referenceFrameManager.GetGroupInterrogateTrackingState(groupInterrogateGroupNumber));
                     // Clearing the modified flag drops any pending user edit in this cell, so the
                     // manager's value replaces it.
                     dcs.ClearUserModified();
                     requireRefreshSort = true;
                  }

                  if (rfmgiceargs.ModifiedField.HasFlag(ReferenceFrameManagerGroupInterrogatePropertyField.UpdateRate_Seconds))
                  {
                     DataCellState dcs = m_WpfTable.GetCell(groupInterrogateGroupNumber, ColumnIdentifiers.UpdateRate);
                     dcs.SetData(m_referenceFrameManager.GetGroupInterrogateUpdateRateSecond(groupInterrogateGroupNumber));
                     dcs.ClearUserModified();
                     requireRefreshSort = true;
                  }

                  if (rfmgiceargs.ModifiedField.HasFlag(ReferenceFrameManagerGroupInterrogatePropertyField.TransceiverRangePower))
                  {
                     DataCellState dcs = m_WpfTable.GetCell(groupInterrogateGroupNumber, ColumnIdentifiers.TcvrRangePower);
                     string range_powerstring = EnumSupport.GetDescriptionAttributeFromEnumValue(m_referenceFrameManager.GetGroupInterrogateTransceiverRangePower(groupInterrogateGroupNumber));
                  
                     dcs.SetData(range_powerstring);
                     dcs.ClearUserModified();
                     requireRefreshSort = true;
                  }

                  if (rfmgiceargs.ModifiedField.HasFlag(ReferenceFrameManagerGroupInterrogatePropertyField.TransceiverRxGain))
                  {
                     DataCellState dcs = m_WpfTable.GetCell(groupInterrogateGroupNumber, ColumnIdentifiers.TcvrRxGain);

                     int rtxgain = m_referenceFrameManager.GetGroupInterrogateTransceiverRxGain(groupInterrogateGroupNumber);

                     // -1 becomes "Auto", the same mapping PopulateTable and the gain combo use.
                     if (rtxgain == -1)
                     {
                        dcs.SetData("Auto");
                     }
                     else
                     {
                        dcs.SetData(rtxgain);
                     }
                     dcs.ClearUserModified();
                     requireRefreshSort = true;
                  }
               }

            }
            // The buttons are re-evaluated after the refresh because cleared cells may leave no
            // modification, which disables Apply and Undo.
            if (requireRefreshSort)
            {
               // Refresh the display
               m_WpfTable.ReFrameAndReSortData();
               m_WpfTable.DeselectAllRows();
               UpdateApplyUndoState();
            }
      }

      #endregion

      #region Table functions

      /// <summary>
      /// The table is rebuilt from scratch with one row per group, using the group number as the
      /// row ID. Nothing happens before Subscribe has supplied a manager.
      /// </summary>
      public void PopulateTable()
      {
         try
         {
            if (m_referenceFrameManager != null)
            {
               // Clearing first stops repeated calls from adding duplicate rows.
               m_WpfTable.RemoveAllDataRows();

               IList<int> lgi = m_referenceFrameManager.GetAllGroupInterrogates();
               foreach (int i in lgi)
               {
                  bool trackingstate = m_referenceFrameManager.GetGroupInterrogateTrackingState(i);
                  double updaterate = m_referenceFrameManager.GetGroupInterrogateUpdateRateSecond(i);

                  string range_power = EnumSupport.GetDescriptionAttributeFromEnumValue(m_referenceFrameManager.GetGroupInterrogateTransceiverRangePower(i));

                  int rxgain = m_referenceFrameManager.GetGroupInterrogateTransceiverRxGain(i);
                  // The gain is boxed as an object so the cell can hold either the int or the
                  // "Auto" string.
                  Object rxgaintouse = rxgain;

                  if (rxgain == -1)
                  {
                     rxgaintouse = "Auto";
                  }

                  List<DataCellData> temp = new List<DataCellData>();
                  // Cells are positional, in the order Select, InterrogateGroup, TrackingState,
                  // UpdateRate, TcvrRangePower, TcvrRxGain, which differs from the declaration
                  // order in ColumnIdentifiers.
                  temp.AddRange(new DataCellData[] {
                      new DataCellData(false), // Select checkbox
                     new DataCellData(i.ToString()),
                     new DataCellData(trackingstate),
                     new DataCellData(updaterate), 
                     new DataCellData(range_power), 
                     new DataCellData(rxgaintouse)
                     });

                  m_WpfTable.AddDataRow(i, temp);
               }

               // The rows are sorted by group before ReFrameAndReSortData and DeselectAllRows
               // redraw the table with no row selected.
               m_WpfTable.SortOnField(ColumnIdentifiers.InterrogateGroup);
               m_WpfTable.ReFrameAndReSortData();
               m_WpfTable.DeselectAllRows();
            }
         }
         catch (Exception ex)
         {
            // Exceptions have to be logged here, but you cant let the exception leave the function.
            WindowsEvent.Log(ex);
         }
      }

      #endregion

      #region Form Button Functions

      /// <summary>
      /// Each modified cell's row ID gives the group, and its column index gives the identifier
      /// used to pick a setter. Tracking cells have no case because the manager already has them.
      /// This method neither clears flags nor updates the buttons;
      /// ReferenceFrameManagerChangedHandler does both for fields the manager reports changed.
      /// </summary>
      private void m_ApplyChangesButton_Click(object sender, EventArgs e)
      {
         try
         {
            // The press is logged before any change, so it is recorded even if applying fails.
            m_UserTransactionLog.LogUserTransaction("Group Interrogate Table Apply Button pressed");

            List<DataCellState> cells = m_WpfTable.GetModifiedCells();

            // Every setter call runs inside this one using scope, which is disposed even when a
            // setter throws.
            using (SuperDelegateTransaction dsdt = new SuperDelegateTransaction())
            {
               {
                  foreach (DataCellState cellstate in cells)
                  {
                     int groupInterrogateGroupNumber = (int)cellstate.DataRowState.ID;
                     var cellId = cellstate.DataRowState.HeaderDefinition.GetColumnIdentifierFromIndex(cellstate.ColumnIndex);

                     switch (cellId)
                     {
                        case ColumnIdentifiers.UpdateRate:
                        {
                           // The unboxing cast needs Data to hold exactly a boxed double, the type
                           // PopulateTable stores.
                           m_referenceFrameManager.SetGroupInterrogateUpdateRateSeconds(groupInterrogateGroupNumber, (double)cellstate.DataCellData.Data);
                           break;
                        }
                        case ColumnIdentifiers.TcvrRangePower:
                        {
                           // Convert the description text received from the combo box into the enum it represents ...
                           Range_Power   txrangepower =     (Range_Power) EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power),
                                                            (string)cellstate.DataCellData.Data);
                           m_referenceFrameManager.SetGroupInterrogateTransceiverRangePower(groupInterrogateGroupNumber, txrangepower);
                           break;
                        }
                        case ColumnIdentifiers.TcvrRxGain:
                        {
                           // Ints come from the gain list, and the "Auto" string falls to the else
                           // branch as -1.
                           if (cellstate.DataCellData.Data is int)
                           {
                              m_referenceFrameManager.SetGroupInterrogateTransceiverRxGain(groupInterrogateGroupNumber, (int)cellstate.DataCellData.Data);
                           }
                           else
                           {
                              m_referenceFrameManager.SetGroupInterrogateTransceiverRxGain(groupInterrogateGroupNumber, -1);
                           }
                           break;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Exceptions have to be logged here, but you cant let the exception leave the function.
            WindowsEvent.Log(ex);
         }

      }
      #endregion

      private void m_UndoChangesButton_Click(object sender, EventArgs e)
      {
         // The table reverts its own pending edits, and the recheck then disables both buttons
         // once none remain.
         m_WpfTable.UndoChanges();
         UpdateApplyUndoState();
      }

      private void m_CloseButton_Click(object sender, EventArgs e)
      {
         // GetWindow returns null when the control is not hosted in a window, and the ?. then
         // makes Close a no-op.
         Window ourwindow = Window.GetWindow(this);
         ourwindow?.Close();
      }
   }
}
