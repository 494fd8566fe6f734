/*
 * Moves waypoints between the reference frame manager and .nav or .csv files, opens a remote
 * instrument synchronisation window for transceivers that expose a type 4 device interface, and
 * chooses which tracked reference frames appear on the tracking bar. Import and export follow the
 * same pattern. They close the beacon table window and the job editor, do the file work through
 * the reference frame manager, then reopen whichever of those windows had been open by calling
 * their button click handlers. Import first deletes existing waypoints whose names match incoming
 * ones, then creates the new set under the world frame and starts a timer that zooms the chart to
 * fit once. Errors are logged to the Windows event log rather than shown to the operator.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Timers;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;

using Microsoft.Win32;


namespace Ixmebex.UI
{
    /// <summary>
    /// Provides the UI which operators use on a daily basis
    /// </summary>
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Reads waypoints from a .nav or .csv file, chosen by extension, and deletes existing
        /// waypoints that share a name with any imported one. It then creates the imported set as
        /// children of the world reference frame. Any exception is logged and swallowed, and the
        /// finally block restores the arrow cursor either way.
        /// </summary>
        private void ImportWaypointsFromFile( string sImportFilePath )
        {
            //
            // Retrieve the list of waypoints.
            //
            try
            {
                Cursor = Cursors.WaitCursor;

                // These flags record which windows were closed here, so that only those are
                // reopened after the import.
                bool bJobEditWindowWasOpen = false;
                bool bWayPointTableWasOpen = false;
                //
                // Check to see whether job editor is running and if it is shut it down
                // We don't want users making changes to waypoints while the job editor is open because the 
                // job editor may have pointers into the waypoints for tracking purposes which could be removed in the middle
                // of the job editor session.
                // Because we are uncertain about the state of events etc. in the job editor session we will just shut the job editor
                // down and restart it after the waypoints have been imported...if this was open before.
                //
                NavJobEditorForm jobEditor = GetActiveJobEditor();
                // The beacon table also shows waypoints, so it is closed for the same reason as
                // the job editor and reopened afterwards through its view button handler.
                BeaconSetup.BeaconTableWindow wpwintable = GetChildWpfWindow(typeof( BeaconSetup.BeaconTableWindow )) as BeaconSetup.BeaconTableWindow;
                if (wpwintable != null)
                {
                    bWayPointTableWasOpen = true;
                    wpwintable.Close();
                    wpwintable = null;
                }


                if (jobEditor != null)
                {
                    bJobEditWindowWasOpen = true;;
                    jobEditor.Close();
                    jobEditor = null;
                }
                // Stays null for any extension other than .nav or .csv, compared
                // case-insensitively. So "WP.CSV" is read as CSV, while "wp.txt" imports nothing.
                List<WayPointInfo> wayPointList = null;
                string sExtension = Path.GetExtension( sImportFilePath );

                if (String.Compare( ".nav", sExtension, StringComparison.CurrentCultureIgnoreCase ) == 0)
                    wayPointList = ReadWayPointInfoFromNavFile( sImportFilePath  );
                else if (String.Compare( ".csv", sExtension, StringComparison.CurrentCultureIgnoreCase ) == 0)
                    wayPointList = ReadWayPointInfoFromCsvFile( sImportFilePath );


                // A null or empty list skips both deletion and creation and is logged as a zero
                // count, leaving existing waypoints untouched.
                if ((wayPointList != null) && (wayPointList.Count > 0))
                {
                    // Existing waypoints are fetched before anything is created, so the duplicate
                    // search only sees waypoints that were present before this import.
                    List<ReferenceFrameUID> existingWayPointUIDs = m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType( typeof( WayPointReferenceFrameUID ) );
                    List<ReferenceFrameUID> duplicateUIDs = GetListOfWayPointsWithDuplicateNames( wayPointList, existingWayPointUIDs );
                    if (duplicateUIDs.Count > 0)
                        m_MainUICore.ReferenceFrameManager.Delete( duplicateUIDs );

                    // The waypoints are created under WorldReferenceFrameUID.WorldUID, so file
                    // positions become offsets from the world frame. Export reads them back with
                    // GetDistanceFromParent.
                    m_MainUICore.ReferenceFrameManager.CreateWayPoints( WorldReferenceFrameUID.WorldUID, wayPointList );
                    LogUserTransaction( "JobTree/WayPoints/Import WayPoints : Count=" + wayPointList.Count.ToString() );
                    // Zooming is deferred to the timer tick rather than done here. The tick
                    // handler stops the timer, so the chart zooms once per import.
                    m_ZoomToFitTimer.Start(); // defer ZoomToFit
                }
                else
                {
                    LogUserTransaction( "JobTree/WayPoints/Import WayPoints : Count=0" );
                }

                //
                // If the job editor window was previously open then reopen it.
                //
                if (bJobEditWindowWasOpen)
                    m_JobEditButton_Click( null, null );
                // Both reopen calls pass a null sender and null event args, so the job editor and
                // view beacons click handlers have to work without them.
                if (bWayPointTableWasOpen)
                    m_ViewBeaconsButton_Click( null,null );
            }
            catch (Exception ex)
            {
                // Failures are only written to the Windows event log; the operator sees no
                // message.
                Ixmebex.Helpers.WindowsEvent.Log( ex );
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }


        /// <summary>
        /// Writes every waypoint except a DPRef waypoint to a .nav or .csv file, using the same
        /// close-and-reopen pattern for the job editor and beacon table as the import. An existing
        /// file at the path is deleted first. The logged count is the number of waypoints gathered,
        /// even when the extension matched neither format and no writer ran.
        /// </summary>
        private void ExportWaypointsToFile( string sExportFilePath )
        {
            //
            // Retrieve the list of waypoints.
            //
            try
            {
                Cursor = Cursors.WaitCursor;

                bool bJobEditWindowWasOpen = false;
                bool bWayPointTableWasOpen = false;
                //
                // Check to see whether job editor is running and if it is shut it down
                // We don't want users making changes to waypoints while the job editor is open because the 
                // job editor may have pointers into the waypoints for tracking purposes which could be removed in the middle
                // of the job editor session.
                // Because we are uncertain about the state of events etc. in the job editor session we will just shut the job editor
                // down and restart it after the waypoints have been exported...if this was open before.
                //
                NavJobEditorForm jobEditor = GetActiveJobEditor();
                BeaconSetup.BeaconTableWindow wpwintable = GetChildWpfWindow( typeof( BeaconSetup.BeaconTableWindow ) ) as BeaconSetup.BeaconTableWindow;
                if (wpwintable != null)
                {
                    bWayPointTableWasOpen = true;
                    wpwintable.Close();
                    wpwintable = null;
                }


                if (jobEditor != null)
                {
                    bJobEditWindowWasOpen = true; ;
                    jobEditor.Close();
                    jobEditor = null;
                }

                string sExtension = Path.GetExtension( sExportFilePath );
                // If the existing file cannot be deleted, for example because it is locked, the
                // export goes to a new file name instead.
                if (File.Exists( sExportFilePath ))
                {
                    try
                    {
                        File.Delete( sExportFilePath );
                    }
                    catch (Exception ex)
                    {
                        // The fallback name adds the current UTC seconds, as two digits, before
                        // the extension. For example, exporting to "C:\wp\route.csv" at 14:05:42
                        // gives "C:\wp\route42.csv". The ?? covers GetDirectoryName returning null
                        // for a root path, in which case Path.Combine uses the file name alone.
                        sExportFilePath = Path.Combine( Path.GetDirectoryName( sExportFilePath ) ?? String.Empty, Path.GetFileNameWithoutExtension( sExportFilePath ) + DateTime.UtcNow.ToString( "ss" ) + sExtension );
                        Ixmebex.Helpers.WindowsEvent.Log( ex );
                    }
                }
                List<ReferenceFrameUID> waypointUIDs = m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType(typeof(WayPointReferenceFrameUID) );

				// Only the first DPRefWayPointReferenceFrameUID found is removed. The break also
				// means the loop never reads an index shifted by RemoveAt.
				for(int index = 0; index < waypointUIDs.Count; index++)
				{
					if(waypointUIDs[index] is DPRefWayPointReferenceFrameUID)
					{
						waypointUIDs.RemoveAt( index );
						break;
					}
				}

                // Entries whose frame cannot be found are left out, so this list can be shorter
                // than waypointUIDs.
                List<WayPointInfo> wayPointList = GetListOfWayPoints( waypointUIDs );

                if (String.Compare( ".nav", sExtension, StringComparison.CurrentCultureIgnoreCase ) == 0)
                    WriteWayPointInfoToNavFile( sExportFilePath, wayPointList );
                else if (String.Compare( ".csv", sExtension, StringComparison.CurrentCultureIgnoreCase ) == 0)
                    WriteWayPointInfoToCsvFile( sExportFilePath, wayPointList );
                LogUserTransaction( "JobTree/WayPoints/Export WayPoints : Count=" + wayPointList.Count.ToString() );

                //
                // If the job editor window was previously open then reopen it.
                //
                if (bJobEditWindowWasOpen)
                    m_JobEditButton_Click( null, null );

                if( bWayPointTableWasOpen )
                    m_ViewBeaconsButton_Click( null, null );
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log( ex );
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// For each imported waypoint, compares its name with the name of every existing waypoint
        /// using an ordinal, case-insensitive match, so "WP1" and "wp1" count as duplicates. Each
        /// comparison needs a frame lookup, so the cost grows with imported count times existing
        /// count. DPRef waypoints are logged as matches but never returned, so import never deletes
        /// them.
        /// </summary>
        private List<ReferenceFrameUID> GetListOfWayPointsWithDuplicateNames( List<WayPointInfo> importedWaypointList, List<ReferenceFrameUID> allExistingWaypointUIDs )
        {
            // The capacity of 200 is only an initial allocation; the list grows past it as needed.
            List<ReferenceFrameUID> duplicateWaypointList = new List<ReferenceFrameUID>( 200);
            for (int index = 0; index < importedWaypointList.Count; index++)
            {
                string sName = importedWaypointList[index].Name;

                //
                // Remove any waypoints with the same name as being imported
                //
                for (int uidIndex = 0; uidIndex < allExistingWaypointUIDs.Count; uidIndex++)
                {
                    // A failure while looking up one existing frame is logged and that frame is
                    // skipped, so the search carries on with the rest.
                    try
                    {
                        ReferenceFrameUID uid = allExistingWaypointUIDs[uidIndex];
                        string sEvaluateName = m_MainUICore.ReferenceFrameManager.GetReferenceFrame( uid ).GetName();
                        
                        if( String.Compare( sName, sEvaluateName, StringComparison.OrdinalIgnoreCase ) == 0)
                        {
                            //
                            // JOB_TREE_WAYPOINTS_IMPORT_DOUBLE_DELETE
                            //
                            // Log why we are deleting the WayPoint
                            //
                            LogUserTransaction( "Deleting existing Waypoint because WayPoint with same name being added via JobTree/WayPoints/Import", sName );
                            if( !( uid is DPRefWayPointReferenceFrameUID ) )
                            {
                                duplicateWaypointList.Add( uid );
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log( ex );
                    }

                }
            }
            return duplicateWaypointList;
        }
        /// <summary>
        /// Turns each UID into a WayPointInfo holding the frame's name and its X, Y and Z offset
        /// from its parent frame. Null UIDs, frames the manager does not return, and entries that
        /// throw are skipped, with exceptions logged. The result keeps input order but may have
        /// fewer entries.
        /// </summary>
        private List<WayPointInfo> GetListOfWayPoints( List<ReferenceFrameUID> waypointUIDs )
        {
            List<WayPointInfo> wayPointList = new List<WayPointInfo>();
            for (int index = 0; index < waypointUIDs.Count; index++)
            {
                try
                {
                    ReferenceFrameUID uid = waypointUIDs[index];
                    if (uid != (ReferenceFrameUID)null)
                    {
                        IReferenceFrame wayPointRefFrame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame( uid );
                        if (wayPointRefFrame != null)
                        {
                            IPositionXYZ position = wayPointRefFrame.GetDistanceFromParent();
                            WayPointInfo wpInfo = new WayPointInfo( wayPointRefFrame.GetName(), position.X, position.Y, position.Z );
                            wayPointList.Add( wpInfo );
                        }
                    }
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log( ex );
                }
            }
            return wayPointList;
        }


        private void m_ZoomToFitTimer_Tick( object sender, EventArgs e )
        {
            // Stopping the timer first makes the zoom happen a single time for each start, instead
            // of repeating on every interval.
            m_ZoomToFitTimer.Stop();
            Chart_ZoomToFit();
        }


        /// <summary>
        /// Collects every transceiver device that exposes a type 4 device interface. If there is at
        /// least one, it shows the synchronisation window, creating and subscribing it on first use
        /// or restoring it from minimised. If none are found, it shows a message instead. The
        /// opening is logged before either check, so the log entry appears even when nothing opens.
        /// </summary>
        private void RemoteInstrumentSynchMenuItem_Click( object sender, EventArgs e )
        {
            LogUserTransaction( "Remote Instrument Synchronisation Tool Opened" );
            // Both the device provider and the reference frame manager are passed to the window's
            // Subscribe, so the tool does not open if either is null.
            if (m_MainUICore.DeviceProviderCore == null || m_MainUICore.ReferenceFrameManager == null)
                return;
            List<IDevice> transceiverDevices = m_MainUICore.DeviceProviderCore.GetDevicesByType( typeof( TransceiverDeviceUID ) );
            List<IType4Device> type4Devices = new List<IType4Device>();
            foreach(IDevice device in transceiverDevices)
            {
                // Devices that are not ITransceiver, and transceivers whose
                // GetType4DeviceInterface returns null, are skipped. The list only decides whether
                // any suitable device exists; the window receives the device provider itself.
                ITransceiver transceiver = (device as ITransceiver);
                if( transceiver != null )
                {
                    IType4Device type4Device = transceiver.GetType4DeviceInterface();
                    if( type4Device != null )
                        type4Devices.Add( type4Device );
                }

            }
            if( type4Devices.Count > 0 )
            {
                this.Cursor = Cursors.WaitCursor;
                RemoteInstrumentSynchronisationTool.RemoteInstrumentSyncWindow wnd = GetChildWpfWindow( typeof( RemoteInstrumentSynchronisationTool.RemoteInstrumentSyncWindow ) ) as RemoteInstrumentSynchronisationTool.RemoteInstrumentSyncWindow;
                if (wnd == null)
                {
                    wnd = CreateChildWpfWindow( typeof( RemoteInstrumentSynchronisationTool.RemoteInstrumentSyncWindow ) ) as RemoteInstrumentSynchronisationTool.RemoteInstrumentSyncWindow;
                    // Subscribe runs only when the window is first created, so it receives the
                    // time converter snapshot taken at that moment. Showing an existing window
                    // keeps its original subscription.
                    wnd.Subscribe( this, m_MainUICore.DeviceProviderCore, m_MainUICore.ReferenceFrameManager, TimeProvider.GetTimeConverterSnapshot() );
                }
                else
                {
                    // A minimised window is set back to Normal before Show and Activate, so the
                    // existing window returns to the screen at its normal size.
                    if (wnd.WindowState == System.Windows.WindowState.Minimized)
                    {
                        wnd.WindowState = System.Windows.WindowState.Normal;
                    }
                }
                wnd.Show();
                wnd.BringIntoView();
                wnd.Activate();
                this.Cursor = Cursors.Default;
            }
            else
            {
                UIControls.MessageForm.ShowDialog("The Synchronise Remote Instruments tool could not find an appropriate 6G transceiver", MessageBoxButtons.OK);
            }
        }


        /// <summary>
        /// Sorts m_TrackingButtonList in place, by the buttons' own ordering, and returns the
        /// reference frames for at most the first s_nMaxButtonsOnTrackingBar buttons. For example,
        /// with a limit of 8 and 12 tracked buttons, the frames for the first 8 after sorting are
        /// returned; with 3 buttons, all 3 are returned. If a lookup throws, the exception is
        /// logged and the frames gathered so far are returned.
        /// </summary>
        private List<IReferenceFrame> GetSortedRefFramesToDisplayOnTrackingBar()
        {
            List<IReferenceFrame> refFrames = new List<IReferenceFrame>();
            IReferenceFrameManager refFrameManager = m_MainUICore.ReferenceFrameManager;
            try
            {
                // The sort changes the shared m_TrackingButtonList itself, so any other code
                // reading that list afterwards sees it in sorted order.
                m_TrackingButtonList.Sort();
                for (int index = 0, count = Math.Min( s_nMaxButtonsOnTrackingBar, m_TrackingButtonList.Count ); index < count; index++)
                {
                    refFrames.Add( refFrameManager.GetReferenceFrame( m_TrackingButtonList[index].UID ) );
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
            return refFrames;
        }
    }
}
