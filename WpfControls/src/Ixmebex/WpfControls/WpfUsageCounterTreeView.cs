/*
 * Builds and drives a WPF tree of usage counters drawn from a UsageCounters source, and reports
 * the selected counter's first-to-last time span to subscribers. A caller must assign
 * UsageCounters and then call Refresh, which empties the tree and rebuilds it from scratch; every
 * GetCounters call receives the same filter arguments, so all totals reflect one filter. Events
 * get a nested breakdown: the Events category holds four event-type nodes, and the alarm node
 * holds three severity nodes with per-event leaves. The other categories are top-level nodes, and
 * only a few of them carry device leaves. The selection handler toggles node expansion and raises
 * SelectedItemChangedEvent, while ExpandAll opens the whole tree recursively.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Linq;
using Ixmebex.Helpers;
using Ixmebex.UsageCounters;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfUsageCounterTreeView.xaml
    /// </summary>
    public partial class WpfUsageCounterTreeView : System.Windows.Controls.UserControl
    {
        #region Member variables
        private string          m_SelectedNodePath = String.Empty;
        /// <summary>
        /// Source of every counter list that Refresh reads; while it is null, Refresh returns
        /// without touching the tree.
        /// </summary>
        private UsageCounters.UsageCounters m_UsageCounters = null;
        #endregion Member variables

        #region Properties
        /// <summary>
        /// Exposes the named TreeView from the XAML so callers can reach its items and styling
        /// directly; it returns the same instance each time.
        /// </summary>
        public TreeView TreeView
        {
            get { return m_TreeView; }
        }

		/// <summary>
		/// Plain get/set with no side effects: assigning a new source does not redraw the tree, so
		/// Refresh must be called afterwards to show the new counters.
		/// </summary>
		public UsageCounters.UsageCounters UsageCounters
		{
			set { m_UsageCounters = value; }
			get { return m_UsageCounters; }
		}

        #endregion Properties

        #region Events
        /// <summary>
        /// Subscribers receive the selected leaf's first and last times, or null when the selection
        /// is cleared.
        /// </summary>
        public delegate void	SelectedItemChangedDelegate( DateTimeFromTo selectedCounter );
        /// <summary>
        /// Starts as null and is checked for null before each raise, so the control works with no
        /// subscribers attached.
        /// </summary>
        public	event	SelectedItemChangedDelegate	SelectedItemChangedEvent = null;
        #endregion Events

        #region Constructor
        // ********************************************************************
        // WpfUsageCounterTreeView
        // ********************************************************************
        public WpfUsageCounterTreeView( )
        {
            // Builds the XAML content, which creates m_TreeView and wires its SelectedItemChanged
            // handler; the control is unusable before this runs.
            InitializeComponent();
        }
        #endregion Constructor

        #region UsageCounter tree handling
        // ********************************************************************
        // Refresh
        // ********************************************************************
        public void Refresh( bool bFilter, String sFilterText, bool bFilterEventID, int nEventID )
        {
            // Guard clause: with no source assigned, the existing tree is left exactly as it was,
            // not cleared.
            if ( UsageCounters == null ) return;
            // A single try covers the whole rebuild, so an exception partway through is logged and
            // leaves in place whatever nodes were already added after the Clear.
            try
            {
                // Clear the tree control
                m_TreeView.Items.Clear();

                // Resequence the items into a sorted list (only event counters)
                List<Counter>   Events  = UsageCounters.GetCounters( Category.Events, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level "Events" node, with all the details
                UsageCounterTreeViewItem    CategoryNode_Events = new UsageCounterTreeViewItem();
                // The category total is the sum of Count over every event counter returned for the
                // current filter; for counts 3, 0 and 5 the node is built with a total of 8. An
                // empty list gives a total of 0.
                CategoryNode_Events.CreateCategoryNode( Category.Events, "Events", Events, Events.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Events );

                // Resequence the items by event type (SystemAlarm, SystemWarning, SystemInformation & UserTransaction)
                List<Counter>   SystemAlarms        = UsageCounters.GetCounters( Category.Events, "SystemAlarm", bFilter, sFilterText, bFilterEventID, nEventID );
                List<Counter>   SystemWarnings      = UsageCounters.GetCounters( Category.Events, "SystemWarning", bFilter, sFilterText, bFilterEventID, nEventID );
                List<Counter>   SystemInformations  = UsageCounters.GetCounters( Category.Events, "SystemInformation", bFilter, sFilterText, bFilterEventID, nEventID );
                List<Counter>   UserTransactions    = UsageCounters.GetCounters( Category.Events, "UserTransaction", bFilter, sFilterText, bFilterEventID, nEventID );

                // Create an "Event Type" node for each event type, with details
                UsageCounterTreeViewItem    EventTypeNode_Alarms        = new UsageCounterTreeViewItem();
                // Each type node receives its parent and its own summed count, but it is not
                // attached until the Items.Add calls below; the parent argument is passed
                // separately from tree membership.
                EventTypeNode_Alarms.CreateEventTypeNode( CategoryNode_Events, "System Alarms", SystemAlarms.Sum(s => s.Count) );

                UsageCounterTreeViewItem    EventTypeNode_Warnings      = new UsageCounterTreeViewItem();
                EventTypeNode_Warnings.CreateEventTypeNode( CategoryNode_Events, "System Warnings", SystemWarnings.Sum(s => s.Count) );

                UsageCounterTreeViewItem    EventTypeNode_Informations  = new UsageCounterTreeViewItem();
                EventTypeNode_Informations.CreateEventTypeNode( CategoryNode_Events, "System Informations", SystemInformations.Sum(s => s.Count) );

                UsageCounterTreeViewItem    EventTypeNode_Transactions  = new UsageCounterTreeViewItem();
                EventTypeNode_Transactions.CreateEventTypeNode( CategoryNode_Events, "User Transactions", UserTransactions.Sum(s => s.Count) );

                // Add the event type nodes into the top level node
                CategoryNode_Events.Items.Add( EventTypeNode_Alarms );
                CategoryNode_Events.Items.Add( EventTypeNode_Warnings );
                CategoryNode_Events.Items.Add( EventTypeNode_Informations );
                CategoryNode_Events.Items.Add( EventTypeNode_Transactions );

                // Sort event type lists into ID order
                CounterComparer         idSortOrder         = new CounterComparer( CounterComparer.SortBy.ByID );
                // One comparer instance is reused for every sort; List.Sort orders the lists in
                // place, so the leaf loops below emit children in ID order.
                SystemAlarms.Sort( idSortOrder );
                SystemWarnings.Sort( idSortOrder );
                SystemInformations.Sort( idSortOrder );
                UserTransactions.Sort( idSortOrder );

                // Sort list by severity
                List<Counter>   Critical    = UsageCounters.GetAlarmCounters( eSeverity.Critical, bFilter, sFilterText, bFilterEventID, nEventID );
                List<Counter>   Major       = UsageCounters.GetAlarmCounters( eSeverity.Major, bFilter, sFilterText, bFilterEventID, nEventID );
                List<Counter>   Minor       = UsageCounters.GetAlarmCounters( eSeverity.Minor, bFilter, sFilterText, bFilterEventID, nEventID );

                // Sort critical system alarms
                Critical.Sort( idSortOrder );

                // Sort major system alarms
                Major.Sort( idSortOrder );

                // Sort minor system alarms
                Minor.Sort( idSortOrder );

                // Create an "Event Type" node for System Alarms, with severity details
                UsageCounterTreeViewItem    EventTypeNode_Critical      = new UsageCounterTreeViewItem();
                // The severity node is built with the alarm type node as its parent and the summed
                // Count of its list; an empty Critical list still yields a node whose total is 0.
                EventTypeNode_Critical.CreateAlarmSeverityNode( EventTypeNode_Alarms, eSeverity.Critical, Critical.Sum(s => s.Count) );
                EventTypeNode_Alarms.Items.Add( EventTypeNode_Critical );

                // Create an "Event Type" node for System Alarms, with severity details
                UsageCounterTreeViewItem    EventTypeNode_Major         = new UsageCounterTreeViewItem();
                EventTypeNode_Major.CreateAlarmSeverityNode( EventTypeNode_Alarms, eSeverity.Major, Major.Sum(s => s.Count) );
                EventTypeNode_Alarms.Items.Add( EventTypeNode_Major );

                // Create an "Event Type" node for System Alarms, with severity details
                UsageCounterTreeViewItem    EventTypeNode_Minor         = new UsageCounterTreeViewItem();
                EventTypeNode_Minor.CreateAlarmSeverityNode( EventTypeNode_Alarms, eSeverity.Minor, Minor.Sum(s => s.Count) );
                EventTypeNode_Alarms.Items.Add( EventTypeNode_Minor );

                // Add the system alarm events into the tree
                foreach ( Counter counter in Critical )
                {
                    // A new leaf is made for each critical counter. CreateEventLeafNode receives
                    // both the severity node and the counter, and the leaf is then appended, so
                    // children keep the ID order from the sort above.
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Critical, counter );
                    EventTypeNode_Critical.Items.Add( eventNode );
                }
                foreach ( Counter counter in Major )
                {
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Major, counter );
                    EventTypeNode_Major.Items.Add( eventNode );
                }
                foreach ( Counter counter in Minor )
                {
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Minor, counter );
                    EventTypeNode_Minor.Items.Add( eventNode );
                }

                // Add the system warning events into the tree
                foreach ( Counter counter in SystemWarnings )
                {
                    // Warnings have no severity level, so their leaves hang directly off the
                    // warnings type node in ID order.
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Warnings, counter );
                    EventTypeNode_Warnings.Items.Add( eventNode );
                }

                // Add the system information events into the tree
                foreach ( Counter counter in SystemInformations )
                {
                    // Information events follow the same pattern as warnings: each counter becomes
                    // an event leaf directly under its type node.
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Informations, counter );
                    EventTypeNode_Informations.Items.Add( eventNode );
                }

                // Add the user transaction events into the tree
                foreach ( Counter counter in UserTransactions )
                {
                    // User transactions are the last event type to receive leaves; after this loop
                    // the Events subtree is complete.
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateEventLeafNode( EventTypeNode_Transactions, counter );
                    EventTypeNode_Transactions.Items.Add( eventNode );
                }

                // Get the list of transceiver diff baro voltage span
                List<Counter>   BaroVoltages = UsageCounters.GetCounters( Category.TranspondersBaroVoltageSpan, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver baro voltage span, with all the details
                UsageCounterTreeViewItem    CategoryNode_BaroVoltages = new UsageCounterTreeViewItem();
                // This category starts the device-oriented top-level nodes. Unlike Events, its
                // children are built with CreateDeviceLeafNode, one per counter in the order
                // GetCounters returned them, since this list is not sorted.
                CategoryNode_BaroVoltages.CreateCategoryNode( Category.TranspondersBaroVoltageSpan, "Transceiver DBV Span > 15", BaroVoltages, BaroVoltages.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_BaroVoltages );

                // Add the transceiver baro diff voltages events that have occurred, into the tree
                foreach ( Counter counter in BaroVoltages )
                {
                    // Each counter becomes a device leaf under the category node; an empty list
                    // leaves the category with a total of 0 and no children.
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateDeviceLeafNode( CategoryNode_BaroVoltages, counter );
                    CategoryNode_BaroVoltages.Items.Add( eventNode );
                }

                // Get the list of transceiver resets
                List<Counter>   Resets = UsageCounters.GetCounters( Category.TranspondersReset, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver resets, with all the details
                UsageCounterTreeViewItem    CategoryNode_Resets = new UsageCounterTreeViewItem();
                // Resets use the same category-plus-device-leaf pattern, with the category total
                // equal to the sum of all reset counts.
                CategoryNode_Resets.CreateCategoryNode( Category.TranspondersReset, "Transceiver Resets", Resets, Resets.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Resets );

                // Add the tranceiver resets that have occurred, into the tree
                foreach ( Counter counter in Resets )
                {
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateDeviceLeafNode( CategoryNode_Resets, counter );
                    CategoryNode_Resets.Items.Add( eventNode );
                }

                // Get the list of transceiver connections
                List<Counter>   Connections = UsageCounters.GetCounters( Category.TranspondersConnected, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver reconnections, with all the details
                UsageCounterTreeViewItem    CategoryNode_Connections = new UsageCounterTreeViewItem();
                // Connection counters get one device leaf each, so the sum of the leaves' counts
                // equals the category total shown here.
                CategoryNode_Connections.CreateCategoryNode( Category.TranspondersConnected, "Connections", Connections, Connections.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Connections );

                // Add the transceiver connections that have occurred, into the tree
                foreach ( Counter counter in Connections )
                {
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateDeviceLeafNode( CategoryNode_Connections, counter );
                    CategoryNode_Connections.Items.Add( eventNode );
                }

                // Get the list of transceiver disconnections
                List<Counter>   Disconnections = UsageCounters.GetCounters( Category.TranspondersLostConnection, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver disconnections, with all the details
                UsageCounterTreeViewItem    CategoryNode_Disconnections = new UsageCounterTreeViewItem();
                // Lost connections complete the group of categories that expand to device leaves;
                // the categories after this point are added without child nodes.
                CategoryNode_Disconnections.CreateCategoryNode( Category.TranspondersLostConnection, "Lost Connections", Disconnections, Disconnections.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Disconnections );

                // Add the transceiver disconnections that have occurred, into the tree
                foreach ( Counter counter in Disconnections )
                {
                    UsageCounterTreeViewItem eventNode  = new UsageCounterTreeViewItem();
                    eventNode.CreateDeviceLeafNode( CategoryNode_Disconnections, counter );
                    CategoryNode_Disconnections.Items.Add( eventNode );
                }

                // Get the list of acosutic ranges
                List<Counter>   AcousticRanges = UsageCounters.GetCounters( Category.AcousticRanges, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver acoustic ranges, with all the details
                UsageCounterTreeViewItem    CategoryNode_AcousticRanges = new UsageCounterTreeViewItem();
                // From here on, each category node receives its full counter list and total, but
                // no child items are added, so these nodes have nothing to expand.
                CategoryNode_AcousticRanges.CreateCategoryNode( Category.AcousticRanges, "Acoustic Ranges", AcousticRanges, AcousticRanges.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_AcousticRanges );

                // Get the list of failed acosutic ranges
                List<Counter>   FailedAcousticRanges = UsageCounters.GetCounters( Category.FailedAcousticRanges, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver failed acoustic ranges, with all the details
                UsageCounterTreeViewItem    CategoryNode_FailedAcousticRanges = new UsageCounterTreeViewItem();
                CategoryNode_FailedAcousticRanges.CreateCategoryNode( Category.FailedAcousticRanges, "Acoustic Ranges Failed", FailedAcousticRanges, FailedAcousticRanges.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedAcousticRanges );

                // Get the list of telemetry commands
                List<Counter>   TelemetryCommands = UsageCounters.GetCounters( Category.TelemetryCommands, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver telemetry commands, with all the details
                UsageCounterTreeViewItem    CategoryNode_TelemetryCommands = new UsageCounterTreeViewItem();
                // Telemetry commands and their failed counterpart are separate categories, each
                // summed on its own, so the failed total is not subtracted from this one.
                CategoryNode_TelemetryCommands.CreateCategoryNode( Category.TelemetryCommands, "Telemetry Commands", TelemetryCommands, TelemetryCommands.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_TelemetryCommands );

                // Get the list of failed telemetry commands
                List<Counter>   FailedTelemetryCommands = UsageCounters.GetCounters( Category.FailedTelemetryCommands, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about transceiver failed telemetry commands, with all the details
                UsageCounterTreeViewItem    CategoryNode_FailedTelemetryCommands = new UsageCounterTreeViewItem();
                CategoryNode_FailedTelemetryCommands.CreateCategoryNode( Category.FailedTelemetryCommands, "Telemetry Commands Failed", FailedTelemetryCommands, FailedTelemetryCommands.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedTelemetryCommands );

                // Get the list of untrapped exceptions
                List<Counter>   Exceptions = UsageCounters.GetCounters( Category.Exceptions, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about untrapped exceptions, with all the details
                UsageCounterTreeViewItem    CategoryNode_Exceptions = new UsageCounterTreeViewItem();
                // Gets its own top-level node with a total and no leaves, like the other
                // count-only categories.
                CategoryNode_Exceptions.CreateCategoryNode( Category.Exceptions, "Untrapped Exceptions", Exceptions, Exceptions.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Exceptions );

                // Get the list of users logging in
                List<Counter>   Logins = UsageCounters.GetCounters( Category.UserStartup, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about users logging in, with all the details
                UsageCounterTreeViewItem    CategoryNode_Logins = new UsageCounterTreeViewItem();
                // User startups and shutdowns are queried separately, so their totals need not
                // match.
                CategoryNode_Logins.CreateCategoryNode( Category.UserStartup, "User Startups", Logins, Logins.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Logins );

                // Get the list of users logging out
                List<Counter>   Logouts = UsageCounters.GetCounters( Category.UserShutdown, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about users logging out, with all the details
                UsageCounterTreeViewItem    CategoryNode_Logouts = new UsageCounterTreeViewItem();
                CategoryNode_Logouts.CreateCategoryNode( Category.UserShutdown, "User Shutdowns", Logouts, Logouts.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_Logouts );

                // Get the list of periods when the system is running
                List<Counter>   TotalRunTime = UsageCounters.GetCounters( Category.TotalRunTime, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about system running, with all the details
                UsageCounterTreeViewItem    CategoryNode_TotalRunTime = new UsageCounterTreeViewItem();
                // The summed Count is divided by 60 as a double to give the value under the Hours
                // label; counts of 90 and 60 sum to 150, which is shown as 2.5. The double
                // division keeps the fraction that integer division would drop.
                CategoryNode_TotalRunTime.CreateCategoryNode( Category.TotalRunTime, "Total Run Time (Hours)",TotalRunTime, TotalRunTime.Sum(s => s.Count) / 60d );
                m_TreeView.Items.Add( CategoryNode_TotalRunTime );

                // Get the list of periods when the system is tracking
                List<Counter>   TotalTrackingTime = UsageCounters.GetCounters( Category.TotalTrackingTime, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about system tracking, with all the details
                UsageCounterTreeViewItem    CategoryNode_TotalTrackingTime = new UsageCounterTreeViewItem();
                // Uses the same divide-by-60 conversion as run time, so a tracking sum of 45 is
                // shown as 0.75.
                CategoryNode_TotalTrackingTime.CreateCategoryNode( Category.TotalTrackingTime, "Total Tracking Time (Hours)",TotalTrackingTime, TotalTrackingTime.Sum(s => s.Count) / 60d );
                m_TreeView.Items.Add( CategoryNode_TotalTrackingTime );


                // Get the list of deployment machine commands
                List<Counter>   NodeState = UsageCounters.GetCounters( Category.DeploymentMachineRetractPoleUsage, bFilter, sFilterText, bFilterEventID, nEventID );

                // Create a top level node about deployment machines going up, with all the details
                UsageCounterTreeViewItem    CategoryNode_DeploymentUp = new UsageCounterTreeViewItem();
                CategoryNode_DeploymentUp.CreateCategoryNode( Category.DeploymentMachineRetractPoleUsage, "Deployment Machine Up Command", NodeState, NodeState.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_DeploymentUp );

                // Create a top level node about deployment machines going down, with all the details
                List<Counter> DeploymentDown = UsageCounters.GetCounters( Category.DeploymentMachineDeployPoleUsage, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_DeploymentDown = new UsageCounterTreeViewItem();
                CategoryNode_DeploymentDown.CreateCategoryNode( Category.DeploymentMachineDeployPoleUsage, "Deployment Machine Down Command", DeploymentDown, DeploymentDown.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_DeploymentDown );

                List<Counter> ValveOpen = UsageCounters.GetCounters( Category.DeploymentMachineOpenValveUsage, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_ValveOpen = new UsageCounterTreeViewItem();
                // The valve-open category is built like the other count-only categories: a full
                // list, a summed total and no leaves.
                CategoryNode_ValveOpen.CreateCategoryNode( Category.DeploymentMachineOpenValveUsage, "Deployment Machine Open Valve Command", ValveOpen, ValveOpen.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_ValveOpen );

                List<Counter> ValveClosed = UsageCounters.GetCounters( Category.DeploymentMachineCloseValveUsage, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_ValveClosed = new UsageCounterTreeViewItem();
                CategoryNode_ValveClosed.CreateCategoryNode( Category.DeploymentMachineCloseValveUsage, "Deployment Machine Close Valve Command", ValveClosed, ValveClosed.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_ValveClosed );

                List<Counter> AllOutputOff = UsageCounters.GetCounters( Category.DeploymentMachineStopUsage, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_AllOutputOff = new UsageCounterTreeViewItem();
                CategoryNode_AllOutputOff.CreateCategoryNode( Category.DeploymentMachineStopUsage, "Deployment Machine Turn All Output Off", AllOutputOff, AllOutputOff.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_AllOutputOff );


                List<Counter> FailedNodeStateCommands = UsageCounters.GetCounters( Category.DeploymentMachineRetractPoleFailure, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_FailedNodeStateCommands = new UsageCounterTreeViewItem();
                CategoryNode_FailedNodeStateCommands.CreateCategoryNode( Category.DeploymentMachineRetractPoleFailure, "Deployment Machine Up Command Failed", FailedNodeStateCommands, FailedNodeStateCommands.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedNodeStateCommands );

                // Create a top level node about failed deployment machine down commands, with all the details
                List<Counter> FailedDeploymentDown = UsageCounters.GetCounters( Category.DeploymentMachineDeployPoleFailure, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_FailedDeploymentDown = new UsageCounterTreeViewItem();
                CategoryNode_FailedDeploymentDown.CreateCategoryNode( Category.DeploymentMachineDeployPoleFailure, "Deployment Machine Down Command Failed", FailedDeploymentDown, FailedDeploymentDown.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedDeploymentDown );

                // The failed deployment-machine command categories are built the same way, each
                // from its own query with the shared filter arguments.
                List<Counter> FailedValveOpen = UsageCounters.GetCounters( Category.DeploymentMachineOpenValveFailure, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_FailedValveOpen = new UsageCounterTreeViewItem();
                CategoryNode_FailedValveOpen.CreateCategoryNode( Category.DeploymentMachineOpenValveFailure, "Deployment Machine Open Valve Command Failed", FailedValveOpen, FailedValveOpen.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedValveOpen );

                List<Counter> FailedValveClosed = UsageCounters.GetCounters( Category.DeploymentMachineCloseValveFailure, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_FailedValveClosed = new UsageCounterTreeViewItem();
                CategoryNode_FailedValveClosed.CreateCategoryNode( Category.DeploymentMachineCloseValveFailure, "Deployment Machine Close Valve Command Failed", FailedValveClosed, FailedValveClosed.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedValveClosed );

                List<Counter> FailedAllOutputOff = UsageCounters.GetCounters( Category.DeploymentMachineStopFailure, bFilter, sFilterText, bFilterEventID, nEventID );
                UsageCounterTreeViewItem    CategoryNode_FailedAllOutputOff = new UsageCounterTreeViewItem();
                CategoryNode_FailedAllOutputOff.CreateCategoryNode( Category.DeploymentMachineStopFailure, "Deployment Machine Turn All Output Off Failed", FailedAllOutputOff, FailedAllOutputOff.Sum(s => s.Count) );
                m_TreeView.Items.Add( CategoryNode_FailedAllOutputOff );


            }
            catch( Exception ex )
            {
                // Failures are logged rather than rethrown, so a bad counter list never escapes
                // Refresh to the caller.
                WindowsEvent.Log( ex );
            }
        }

        // ********************************************************************
        // m_TreeView_SelectedItemChanged
        // ********************************************************************
        private void m_TreeView_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
        {
            // The outer try keeps any failure while toggling nodes from propagating out of a WPF
            // event handler.
            try
            {
                // Flip the value of the IsSelected property of the previous and current nodes   
                if ( e.OldValue != null )
                    ( e.OldValue as UsageCounterTreeViewItem ).IsSelected = false;

                // The as-cast yields null both when the selection is cleared and when the new item
                // is not a UsageCounterTreeViewItem, and both cases take the deselection branch
                // below.
                UsageCounterTreeViewItem curValue = e.NewValue as UsageCounterTreeViewItem;

                if ( curValue != null )
                {
                    // Marks the new node selected, matching the IsSelected = false just applied to
                    // the old node.
                    curValue.IsSelected = true;

                    // Expand or collapse the current node
                    if ( curValue.IsExpanded == true)
                    {
                        // Selecting a node that is already expanded collapses it, so one selection
                        // change acts as an expand/collapse toggle.
                        curValue.IsExpanded = false;
                    }
                    else
                    {
                        // When expanding, the node is scrolled into view and given keyboard focus
                        // so the newly shown children are visible.
                        curValue.IsExpanded = true;
                        curValue.BringIntoView();
                        curValue.Focus();
                    }

                    // Notify other child windows that a counter has been selected
                    if ( SelectedItemChangedEvent != null )
                    {
                        // The inner try separates subscriber exceptions from the tree handling; a
                        // handler that throws is logged, and the expand or collapse above has
                        // already taken effect.
                        try
                        {
                            DateTimeFromTo dtFromTo = null;

                            // Make sure its a leaf node
                            if ( curValue.Counter != null )
                            {
                                // Only nodes that carry a Counter raise the event, passing its
                                // FirstTime and LastTime as the span; selecting a node with no
                                // Counter raises nothing, so subscribers keep their previous span.
                                dtFromTo = new DateTimeFromTo( curValue.Counter.FirstTime, curValue.Counter.LastTime );

                                // Send changed event to subscribers
                                SelectedItemChangedEvent( dtFromTo );
                            }
                        }
                        catch( Exception ex )
                        {
                            WindowsEvent.Log( ex );
                        }
                    }
                }
                // Must have been deselected if null
                else 
                {
                    // Notify other child windows that a counter has been selected
                    if ( SelectedItemChangedEvent != null )
                    {
                        // A cleared selection is reported as null so subscribers can drop the span
                        // they were showing.
                        try
                        {
                            // Send changed event to subscribers
                            SelectedItemChangedEvent( null );
                        }
                        catch( Exception ex )
                        {
                            WindowsEvent.Log( ex );
                        }
                    }
                }

            }
            catch( Exception ex )
            {
                // Catches anything outside the inner subscriber try, including a failure while
                // resetting the old node's IsSelected.
                WindowsEvent.Log( ex );
            }
        }

        // ********************************************************************
        // FindRootNode
        // ********************************************************************
        private UsageCounterTreeViewItem FindRootNode( String rootNodeName )
        {
            // Stays null unless a match is found, so callers receive null both for no match and
            // for a logged exception.
            UsageCounterTreeViewItem rootItem = null;

            try
            {
                // The foreach casts every top-level item to UsageCounterTreeViewItem; an item of
                // any other type throws InvalidCastException, which is caught below, and the
                // method returns null.
                foreach ( UsageCounterTreeViewItem item in m_TreeView.Items )
                {
                    // The match is case-insensitive against each node's Text, and the first match
                    // wins, so with two nodes sharing a name only the earlier one is found.
                    if ( String.Compare( item.Text, rootNodeName, true ) == 0 )
                    {
                        rootItem = item;
                        break;
                    }
                }
            }
            catch( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
            return rootItem;
        }

        // ********************************************************************
        // FindImmediateChildNode
        // ********************************************************************
        private UsageCounterTreeViewItem FindImmediateChildNode( UsageCounterTreeViewItem parent, String childNodeName )
        {
            // A null parent short-circuits to null, so this can be chained directly onto
            // FindRootNode without a separate check.
            if ( parent == null ) return null;

            try
            {
                // Check each item in the parent node to see if its the child we are looking for
                foreach ( UsageCounterTreeViewItem item in parent.Items )
                {
                    // Searches only the parent's direct children, case-insensitively, and returns
                    // the first match; deeper descendants are not visited.
                    if ( String.Compare( item.Text, childNodeName, true ) == 0 )
                    {
                        return item;
                    }
                }
            }
            catch( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
            // Reached when no child matches or when the loop throws, so null means either no match
            // or a logged failure.
            return null;
        }
        #endregion UsageCounter tree handling

        #region Event handlers
        // ********************************************************************
        // UserControl_Loaded
        // ********************************************************************
        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {

        }
        #endregion Event handlers

        #region Special functions
        // ********************************************************************
        // ExpandAll
        // ********************************************************************
        public void ExpandAll( )
        {
            // Exceptions are logged here, so ExpandAll never throws to its caller.
            try
            {
                // Iterates the roots as plain objects and filters them with an as-cast, so items
                // of other types are skipped rather than causing a cast exception.
                foreach ( Object rootTreeNode in m_TreeView.Items )
                {
                    UsageCounterTreeViewItem	tvItem = rootTreeNode as UsageCounterTreeViewItem;
                    if ( tvItem != null )
                    {
                        // Expands the whole subtree before the root itself, which gives a
                        // post-order pass: the deepest nodes are expanded first and each parent
                        // opens last.
                        ExpandAllNodes( tvItem );
                        tvItem.IsExpanded	= true;
                    }
                }
            }
            catch( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
        }

        // ********************************************************************
        // ExpandAllNodes
        // ********************************************************************
        private void ExpandAllNodes( UsageCounterTreeViewItem rootItem )
        {
            try
            {
                // Walks the node's direct children; leaves have no items, so the recursion ends
                // there. Its depth equals the tree depth, at most four levels in the tree that
                // Refresh builds.
                foreach ( Object childItem in rootItem.Items )
                {
                    UsageCounterTreeViewItem	tvChildItem = childItem as UsageCounterTreeViewItem;
                    if ( tvChildItem != null )
                    {
                        // The recursion runs before the child's own IsExpanded is set, matching
                        // the order used in ExpandAll, and a failure inside one subtree is caught
                        // at that level.
                        ExpandAllNodes( tvChildItem );
                        tvChildItem.IsExpanded	= true;
                    }
                }
            }
            catch( Exception ex )
            {
                WindowsEvent.Log( ex );
            }
        }
        #endregion Special functions
    }
}
