/*
 * Drives the filter manager with made-up observations, then checks or prints the positions it
 * reports. Each test first calls SetupMocksAndFilters with a report source. It then uses m_rfm to
 * create GPS, heading and beacon UIDs, which replace the field defaults that the observation
 * builders stamp into every observation. Each epoch is pushed into m_fm: GPS and towed range
 * observations go to AddTrackerObservation and then CycleComplete, while the close range
 * observation goes only to CycleComplete. The simulated ship keeps heading 90 with zero pitch and
 * roll, and its northing follows 20000 + 0.5 × seconds.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;

namespace KalmanTest
{
	[TestClass]  
	public partial class FiltersTests
	{
		private Mock<ITracker> m_trackerMock = new Mock<ITracker>();
		private Mock<ITimeProvider> m_timeProviderMock = new Mock<ITimeProvider>();
		private Mock<ITimeConverter> m_timeConverterMock = new Mock<ITimeConverter>();

		private Mock<IReferenceFrameManager> m_refFrameMrgMock = new Mock<IReferenceFrameManager>();
		/// <summary>
		/// One mocked frame per node of the frame tree: world, ship, mounted devices, array, beacon
		/// group and four beacons.
		/// </summary>
		private Mock<IReferenceFrame> m_worldRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_shipMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_usblRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_headingRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_gpsRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_arrayRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_groupRfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_beacon1RfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_beacon2RfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_beacon3RfMock = new Mock<IReferenceFrame>();
		private Mock<IReferenceFrame> m_beacon4RfMock = new Mock<IReferenceFrame>();

		/// <summary>
		/// Unlike the other mocks it has no initializer, so it must be assigned before CreateDevice
		/// runs; CreateDevice calls Setup on it and would otherwise throw NullReferenceException.
		/// </summary>
		private Mock<Ixmebex.DeviceManager.Interface.IDeviceProvider> m_deviceProviderMock;
		/// <summary>
		/// Both mock the handler signature in IDummyDelegate, so (sender, IList&lt;EventArgs&gt;)
		/// calls can be set up or verified.
		/// </summary>
		private Mock<IDummyDelegate> m_positionChangedDelegateMock = new Mock<IDummyDelegate>();
		private Mock<IDummyDelegate> m_rfChangedDelegateMock = new Mock<IDummyDelegate>();
		private Ixmebex.NReferenceFrame.ReferenceFrameManager m_rfm;
		private Ixmebex.FilterMgr.FilterManager m_fm;

		/// <summary>
		/// Default UIDs. The tests replace the gps, heading and beacon1 UIDs with results of
		/// m_rfm.Create, while m_shipUID and m_usblUID keep these instances for every observation
		/// built below.
		/// </summary>
		private ShipReferenceFrameUID m_shipUID = new ShipReferenceFrameUID();
		private PositionDeviceUID m_gpsUID = new PositionDeviceUID();
		private TransceiverDeviceUID m_usblUID = new TransceiverDeviceUID();
		private HeadingDeviceUID m_headingUID = new HeadingDeviceUID();
		private ArrayReferenceFrameUID m_arrayUID = new ArrayReferenceFrameUID();
		private BeaconGroupReferenceFrameUID m_groupUID = new BeaconGroupReferenceFrameUID();
		private BeaconDeviceUID m_beacon1UID = new BeaconDeviceUID();
		private BeaconDeviceUID m_beacon2UID = new BeaconDeviceUID();
		private BeaconDeviceUID m_beacon3UID = new BeaconDeviceUID();
		private BeaconDeviceUID m_beacon4UID = new BeaconDeviceUID();

		/// <summary>
		/// Read by index in the tests; the counts asserted there expect two entries per GPS-only
		/// epoch.
		/// </summary>
		private List<EventArgs> m_results = new List<EventArgs>();
		private List<EventArgs> m_results2 = new List<EventArgs>();

		[TestMethod]
		public void TestMethod1()
		{
			// Must come first, since the lines after it use m_rfm and AddGpsObs uses m_fm.
			SetupMocksAndFilters(Ixmebex.DeviceManager.ReportsInterface.ReportSource.Auto);

			// If Create returns another UID type, `as` gives null, and AddGpsObs would then stamp
			// its fixes with a null source.
			m_gpsUID = m_rfm.Create(m_shipUID, typeof(PositionDeviceUID)) as PositionDeviceUID;
			m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;

			// Fixes one second apart. The northing at 1 s is 20000 + 0.5 × 1 = 20000.5 and at 7 s
			// is 20003.5, which the assertions below check.
			AddGpsObs(TimeSpan.FromMilliseconds(1000));
			AddGpsObs(TimeSpan.FromMilliseconds(2000));
			AddGpsObs(TimeSpan.FromMilliseconds(3000));
			AddGpsObs(TimeSpan.FromMilliseconds(4000));
			AddGpsObs(TimeSpan.FromMilliseconds(5000));
			AddGpsObs(TimeSpan.FromMilliseconds(6000));
			AddGpsObs(TimeSpan.FromMilliseconds(7000));
			// Seven epochs at two events each give 14; index 1 is the second event of the first
			// epoch and index 13 the last of the seventh.
			Assert.AreEqual(14, m_results.Count);
			
			ReferenceFramePositionChangedEventArgs refFrame = m_results[1] as ReferenceFramePositionChangedEventArgs;
			Assert.IsNotNull(refFrame);
			Assert.AreEqual(10000, refFrame.Position.X, 0.1);
			Assert.AreEqual(20000.5, refFrame.Position.Y, 0.1);

			refFrame = m_results[13] as ReferenceFramePositionChangedEventArgs;
			Assert.IsNotNull(refFrame);
			Assert.AreEqual(10000, refFrame.Position.X, 0.1);
			Assert.AreEqual(20003.5, refFrame.Position.Y, 0.1);
		}

		[TestMethod]
		public void TestMethod2()
		{
			SetupMocksAndFilters(Ixmebex.DeviceManager.ReportsInterface.ReportSource.Auto);

			m_gpsUID = m_rfm.Create(m_shipUID, typeof(PositionDeviceUID)) as PositionDeviceUID;
			m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;
			// Given a null parent, unlike the GPS and heading UIDs, which are created under the
			// ship frame.
			m_beacon1UID = m_rfm.Create(null, typeof(BeaconDeviceUID)) as BeaconDeviceUID;

			m_rfm.GetReferenceFrame(m_beacon1UID).StartTracking(true);


			// Used as milliseconds: the range observation is stamped at 7.93 s, between the 7 s
			// and 8 s fixes, yet fed after all eight.
			double range = 7930;

			AddGpsObs(TimeSpan.FromMilliseconds(1000));
			AddGpsObs(TimeSpan.FromMilliseconds(2000));
			AddGpsObs(TimeSpan.FromMilliseconds(3000));
			AddGpsObs(TimeSpan.FromMilliseconds(4000));
			AddGpsObs(TimeSpan.FromMilliseconds(5000));
			AddGpsObs(TimeSpan.FromMilliseconds(6000));
			AddGpsObs(TimeSpan.FromMilliseconds(7000));
			AddGpsObs(TimeSpan.FromMilliseconds(8000));

			AddUsblObsClose(TimeSpan.FromMilliseconds(range));

			// Eight GPS epochs give 16 events and the single range cycle brings the total to 18.
			Assert.AreEqual(18, m_results.Count);

			ReferenceFramePositionChangedEventArgs refFrame = m_results[1] as ReferenceFramePositionChangedEventArgs;
			Assert.IsNotNull(refFrame);
			Assert.AreEqual(10000, refFrame.Position.X, 0.1);
			Assert.AreEqual(20000.5, refFrame.Position.Y, 0.1);

			ReferenceFramePositionChangedEventArgs refFrame2 = m_results[16] as ReferenceFramePositionChangedEventArgs;
			double posX = refFrame2.Position.X;
			double posY = refFrame2.Position.Y;
			double depTime = 0.5 * range / 1000;
		}

		[TestMethod]
		public void TestMethodTowing()
		{
			// Uses Recorded3 where the other tests use Recorded.
			SetupMocksAndFilters(Ixmebex.DeviceManager.ReportsInterface.ReportSource.Auto);

			m_gpsUID = m_rfm.Create(m_shipUID, typeof(PositionDeviceUID)) as PositionDeviceUID;
			m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;
			m_beacon1UID = m_rfm.Create(null, typeof(BeaconDeviceUID)) as BeaconDeviceUID;

			m_rfm.GetReferenceFrame(m_beacon1UID).StartTracking(true);

			// i runs from −6 to 39. That gives 46 fixes at whole seconds from −6 s and 40 towed
			// range observations at i + 0.5 s, from 0.5 s to 39.5 s, each fed right after its fix.
			for (int i = -6; i < 40; i++)
			{
				AddGpsObs(TimeSpan.FromMilliseconds(i * 1000));		// Note the start up period with no survey
				if (i >= 0)
					AddUsblObsTowed(TimeSpan.FromMilliseconds(i * 1000 + 500));
			}

			// Extract the results
			var results = new Dictionary<BaseUID, List<ReferenceFramePositionChangedEventArgs>>();
			// Groups position events by Position.FilterUID so each filter's track prints as its
			// own block; other event types and events with a null Position are skipped.
			foreach (var r in m_results)
			{
				var rt = r as ReferenceFramePositionChangedEventArgs;
				if (rt != null)
				{
					var x = rt.Position;
					if (x != null)
					{
						var FilterUID = x.FilterUID;
						List<ReferenceFramePositionChangedEventArgs> li;
						// The first event from a filter creates that filter's list.
						if (!results.TryGetValue(FilterUID, out li))
						{
							li = new List<ReferenceFramePositionChangedEventArgs>();
							results[FilterUID] = li;
						}
						li.Add(rt);
					}
				}
			}

			foreach (var f in results)
			{
				Console.WriteLine("\nFILTER " + f.Key.Value);
				foreach (var t in f.Value)
				{
					var poso = t.Position;
					// Only positions whose parent is a beacon are printed; ship positions are
					// grouped but not shown.
					if (poso.ParentUID is BeaconDeviceUID)
					{
						// The ship's simulated northing at the output time: Ticks / 1e7 is
						// seconds. For a stamp of 10.5 s, err = 20000 + 0.5 × 10.5 = 20005.25, and
						// the bracketed figure printed is Y minus that.
						double err = 20000 + (poso.TimeStamp.Ticks * 0.5 / 10000000.0);
						// The time is printed in milliseconds (Ticks / 10000) and X and Y to three
						// decimals.
						Console.WriteLine((poso.TimeStamp.Ticks / 10000.0).ToString() + " " + poso.X.ToString("F3") + " " + poso.Y.ToString("F3") + " (" + (poso.Y - err).ToString("F3") + ")");
					}
				}
			}
		}

		/// <summary>
		/// Sends one fixed range observation only inside the FilterUpdateInfo given to
		/// CycleComplete, without the AddTrackerObservation call the other helpers make first.
		/// </summary>
		private void AddUsblObsClose(TimeSpan t)
		{
			var observations = new List<ITrackerObservation>();

			var obs = CreateTrackerUSBLRangeObservation(t);
			observations.Add(obs);

			var fui = new FilterUpdateInfo();
			fui.TimeConverter = m_timeConverterMock.Object;
			fui.Observations = observations;
			m_fm.CycleComplete(fui);
		}

		private void AddUsblObsTowed(TimeSpan t)
		{
			var observations = new List<ITrackerObservation>();

			// The same observation is both registered and listed in the cycle's update info.
			var obs = CreateTrackerUSBLRangeObservationTowed(t);
			observations.Add(obs);
			m_fm.AddTrackerObservation(obs);

			var fui = new FilterUpdateInfo();
			fui.TimeConverter = m_timeConverterMock.Object;
			fui.Observations = observations;
			m_fm.CycleComplete(fui);
		}

		private void AddGpsObs(TimeSpan t)
		{
			// Example: at t = 3000 ms, pos = 20000 + 0.5 × 3000 / 1000 = 20001.5.
			double tot = t.TotalMilliseconds;
			double speedOfShip = 0.5;	// metres per second
			double pos = 20000 + (speedOfShip * tot / 1000.0);
			
			var observations = new List<ITrackerObservation>();

			var trackerObs = new TrackerObservation();
			var gridObs = new GridPositionObs(new GridPositionObsUID(), m_gpsUID, m_shipUID, new AssociationUID(), new InstrumentTime(t.Ticks, 10), 500000, true, pos , true, 10.0, true);
			// Must be set before the conversion, because ConvertFromTrackerGeodesy throws
			// ApplicationException on a null or empty UTMZone.
			gridObs.UTMZone = "30N";
			ILatLongObs llobs = ConvertFromTrackerGeodesy(gridObs);
			gridObs.HorizontalPositionSD = 0.1;

			trackerObs.Observation = gridObs;
			trackerObs.LatLong = llobs;
			// Heading and pitch/roll share the fix's time stamp, so every epoch carries a full
			// attitude at heading 90.
			trackerObs.HeadingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime(t.Ticks, 10), 90, true, HeadingType.True);
			trackerObs.PitchRollObs = new PitchRollObs(new PitchRollObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime(t.Ticks, 10), 0, true, 0, true);
			observations.Add(trackerObs);
			// Registered first, then the cycle is closed with the same observation and the mocked
			// time converter.
			m_fm.AddTrackerObservation(trackerObs);
			var fui = new FilterUpdateInfo();
			fui.TimeConverter = m_timeConverterMock.Object;
			fui.Observations = observations;
			m_fm.CycleComplete(fui);
		}

		public ILatLongObs ConvertFromTrackerGeodesy(IGridPositionObs GridPosition)
		{
			if (GridPosition.UTMZone == null || GridPosition.UTMZone == "")
			{
				throw new ApplicationException("Tried to ConvertFromTrackerGeodesy with unknown UTMZone");
			}
			// NaN start values give the ref arguments a definite value before the call.
			double fLat = double.NaN;
			double fLong = double.NaN;
			double fEasting = GridPosition.X;
			double fNorthing = GridPosition.Y;
			// Northing is passed before easting, the reverse of the X, Y order used elsewhere.
			GeodesyLib.GeodesyLib.ConvertUTMtoLL(GeodesyLib.Ellipsoids.WGS84, fNorthing, fEasting, GridPosition.UTMZone, ref fLat, ref fLong);

			var LatLongPosition = new LatLongObs();
			LatLongPosition.SourceUID = GridPosition.SourceUID;
			LatLongPosition.Latitude = fLat;
			LatLongPosition.Longitude = fLong;
			// Latitude and longitude are both valid only when both X and Y are valid.
			bool fValid = GridPosition.XValid && GridPosition.YValid;
			LatLongPosition.LatitudeValid = fValid;
			LatLongPosition.LongitudeValid = fValid;
			LatLongPosition.Altitude = GridPosition.Z;
			LatLongPosition.AltitudeValid = GridPosition.ZValid;
			LatLongPosition.HorizontalPositionSD = GridPosition.HorizontalPositionSD;
			LatLongPosition.VerticalPositionSD = GridPosition.VerticalPositionSD;
			LatLongPosition.TimeStamp = GridPosition.TimeStamp;
			LatLongPosition.FilterUID = GridPosition.FilterUID;
			LatLongPosition.ParentUID = GridPosition.ParentUID;
			LatLongPosition.DepthAidingMode = GridPosition.DepthAidingMode;
			LatLongPosition.FixNumber = GridPosition.FixNumber;
			LatLongPosition.PositionAided = GridPosition.PositionAided;

			return LatLongPosition;
		}

		/// <summary>
		/// The reverse path: converts lat/long to UTM in the given zone and copies the same
		/// metadata back, storing sUTMZone on the result.
		/// </summary>
		public IGridPositionObs ConvertToTrackerGeodesy(ILatLongObs LatLongPosition, string sUTMZone)
		{
			var fLat = LatLongPosition.Latitude;
			var fLong = LatLongPosition.Longitude;
			double fEasting;
			double fNorthing;
			GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.WGS84, fLat, fLong, out fNorthing, out fEasting, sUTMZone);
			var GridPosition = new GridPositionObs();
			GridPosition.SourceUID = LatLongPosition.SourceUID;
			GridPosition.X = fEasting;
			GridPosition.Y = fNorthing;
			// Both grid valid flags come from the single LatLongOnlyValid flag.
			GridPosition.XValid = LatLongPosition.LatLongOnlyValid;
			GridPosition.YValid = LatLongPosition.LatLongOnlyValid;
			GridPosition.Z = LatLongPosition.Altitude;
			GridPosition.ZValid = LatLongPosition.AltitudeValid;
			GridPosition.HorizontalPositionSD = LatLongPosition.HorizontalPositionSD;
			GridPosition.VerticalPositionSD = LatLongPosition.VerticalPositionSD;
			GridPosition.TimeStamp = LatLongPosition.TimeStamp;
			GridPosition.UTMZone = sUTMZone;
			GridPosition.FilterUID = LatLongPosition.FilterUID;
			GridPosition.ParentUID = LatLongPosition.ParentUID;
			GridPosition.DepthAidingMode = LatLongPosition.DepthAidingMode;
			GridPosition.PositionAided = LatLongPosition.PositionAided;
			GridPosition.FixNumber = LatLongPosition.FixNumber;

			return GridPosition;
		}

		/// <summary>
		/// Fills the given attitude with the same fixed heading 90 and zero pitch/roll that
		/// AddGpsObs uses, stamped with timeStampRaw.
		/// </summary>
		private void CollectPitchRollHeading(Ixmebex.Helpers.InstrumentTime timeStampRaw, PitchRollAndHeading attitude)
		{
			// ship heading should always come from heading device
			var heading = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), timeStampRaw, 90, true, HeadingType.True);
			var pr = new PitchRollObs(new PitchRollObsUID(), m_headingUID, m_shipUID, new AssociationUID(), timeStampRaw, 0, true, 0, true);
			attitude.HeadingObs = heading;
			attitude.PitchRollObs = pr;
		}

		/// <summary>
		/// Builds a mock device whose kind is chosen by t and registers it with
		/// m_deviceProviderMock under a fresh UID. It then announces the device to rfm through
		/// DeviceInstanceReadyHandler and returns the UID. An unmatched type leaves uid null and
		/// the observable set empty, and the handler is still called.
		/// </summary>
		Ixmebex.UID.DeviceUID CreateDevice(Type t, ReferenceFrameManager rfm)
		{
			var mockDeviceInterface = new Mock<Ixmebex.DeviceManager.Interface.IDevice>();

			// behaviours that most devices have
			var deviceProperties = new DeviceProperties();
			var observationTypes = new HashSet<Type>();
			// Every device returns the same DeviceProperties instance that is later passed in the
			// ready event.
			mockDeviceInterface.Setup(f => f.GetPropertiesCopy()).Returns(deviceProperties);
			DeviceUID uid = null;

			if (t == typeof(BeaconDeviceUID))
			{
				var beaconUID = new BeaconDeviceUID();
				// As<IBeacon> must come before the first .Object access on the next line, since
				// Moq cannot add interfaces once the proxy exists.
				var beaconMock = mockDeviceInterface.As<IBeacon>();
				// GetDevice answers only for an argument that matches this new UID; others get
				// Moq's default.
				m_deviceProviderMock.Setup(f => f.GetDevice(beaconUID)).Returns(mockDeviceInterface.Object);
				observationTypes.Add(typeof(ILBLRangeObs));
				var beaconProperties = new BeaconProperties();
				beaconMock.Setup(f => f.GetCurrentSettings()).Returns(beaconProperties);
				mockDeviceInterface.Setup(f => f.GetComputedDeviceDisplayName()).Returns("Bcn");
				uid = beaconUID;
			}
			else if (t == typeof(PositionDeviceUID))
			{
				var gpsUID = new PositionDeviceUID();
				m_deviceProviderMock.Setup(f => f.GetDevice(gpsUID)).Returns(mockDeviceInterface.Object);
				observationTypes.Add(typeof(LatLongObs));
				observationTypes.Add(typeof(ILatLongObs));
				uid = gpsUID;
			}
			else if (t == typeof(HeadingDeviceUID))
			{
				var headingUID = new HeadingDeviceUID();
				m_deviceProviderMock.Setup(f => f.GetDevice(headingUID)).Returns(mockDeviceInterface.Object);
				observationTypes.Add(typeof(IHeadingObs));
				uid = headingUID;
			}
			else if (t == typeof(TransceiverDeviceUID))
			{
				var usblUID = new TransceiverDeviceUID();
				m_deviceProviderMock.Setup(f => f.GetDevice(usblUID)).Returns(mockDeviceInterface.Object);
				observationTypes.Add(typeof(IUSBLRangeObs));
				mockDeviceInterface.SetupGet(f => f.Name).Returns("Tcvr1");
				uid = usblUID;
			}
			// Registered after the branch so each device reports the observation types its branch
			// added.
			mockDeviceInterface.Setup(f => f.GetDeviceObservables()).Returns(observationTypes);
			mockDeviceInterface.SetupGet(f => f.IsWorking).Returns(true);
			mockDeviceInterface.SetupGet(f => f.UID).Returns(uid);

			rfm.DeviceInstanceReadyHandler(null, new List<EventArgs>(){new DeviceInstanceReadyEventArgs(uid, deviceProperties, observationTypes)});	// no filters associated with these devices yet.
			return uid;
		}

		TrackerUSBLRangeObservation CreateTrackerUSBLRangeObservation(TimeSpan t)
		{
			var obs = new TrackerUSBLRangeObservation();
			var headingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime(t.Ticks, 10), 90, true, HeadingType.True);
			var hi = new InstrumentTime(t.Ticks, 10L);
			// A fixed range of 641 ms with a 640 ms turnaround, both from the transceiver to
			// beacon1.
			var ri = new RangeObs(TimeSpan.FromMilliseconds(641), true, 10.0, 10.0, 0, TimeSpan.FromMilliseconds(8), m_usblUID, TimeSpan.Zero, m_beacon1UID, TimeSpan.FromMilliseconds(640), m_usblUID, TimeSpan.Zero, 1);
			var usbl = new USBLVectorObs(new USBLVectorObsUID(), m_usblUID, m_shipUID, null, hi, 0, 0, 1, true, true, false, 30000.0, 0.00001, 10, 0.001);
			obs.Observation = new USBLRangeObs(new USBLRangeObsUID(), m_usblUID, m_shipUID, new AssociationUID(), hi, ri, usbl, 0, 0, 1);
			// Range_s − TotalTat_s leaves 0.001886 s of travel, about 2.83 m at the nodes' 1500
			// m/s.
			obs.Range_s = 0.641886;
			obs.TotalTat_s = 0.640;
			obs.RejectRange = false;
			// The direction cosines make a near unit vector: 0.707² × 2 ≈ 1.
			obs.LMN.Value[0] = 0.707;
			obs.LMN.Value[1] = 0.707;
			obs.LMN.Value[2] = 0;
			// Three nodes in order: transmitter, beacon (carrying the turnaround time) and
			// receiver.
			var nodeTx = new TrackerRangeNode();
			nodeTx.TxAttitude.HeadingObs = headingObs;
			nodeTx.SV = 1500;
			nodeTx.TurnAroundTime = TimeSpan.Zero;
			obs.Nodes.Add(nodeTx);
			var node1 = new TrackerRangeNode();
			node1.RxAttitude.HeadingObs = headingObs;
			node1.TxAttitude.HeadingObs = headingObs;
			node1.SV = 1500;
			node1.TurnAroundTime = TimeSpan.FromMilliseconds(640); // 640 for first main node, 0 for others
			obs.Nodes.Add(node1);
			var node2 = new TrackerRangeNode();
			node2.RxAttitude.HeadingObs = headingObs;
			node2.SV = 1500;
			node2.TurnAroundTime = TimeSpan.Zero;
			obs.Nodes.Add(node2);

			return obs;
		}

		TimeSpan TimeFromSeconds(double s)
		{
			// Converts at 1e7 ticks per second, truncating toward zero. This keeps sub-millisecond
			// parts that TimeSpan.FromSeconds rounds away on .NET Framework; for example, 0.08
			// gives 800,000 ticks.
			return TimeSpan.FromTicks((long)(s * 10000000.0));
		}

		TrackerUSBLRangeObservation CreateTrackerUSBLRangeObservationTowed(TimeSpan t)
		{
			double dPtxDpth = 0.5; // The depth of the TX up and down below the mid point between the receiver and the estimate in metres
			double dSV = 1500.0; // The SV (actually velocity of metres per second)
			double dR_S = 1000.00001; // The range the TX travels to RX and back in seconds
			double dRc_S = 1000.00001; // The range between RX and TX in seconds
			// Calculated ration of a/c
			double BMatU = (2 * dPtxDpth * dR_S - Math.Sqrt((4 * (dPtxDpth * dPtxDpth * dR_S * dR_S) - 4 * (dPtxDpth * dPtxDpth - dSV * dSV) * (dR_S * dR_S + dRc_S * dRc_S)))) / (2 * (dPtxDpth * dPtxDpth - dSV * dSV));
			// The same root with the sign of the 2·dPtxDpth·dR_S term flipped, giving BMatUNegSq ≈
			// 0.9430.
			double BMatUNegSq = (-2 * dPtxDpth * dR_S - Math.Sqrt((4 * (dPtxDpth * dPtxDpth * dR_S * dR_S) - 4 * (dPtxDpth * dPtxDpth - dSV * dSV) * (dR_S * dR_S + dRc_S * dRc_S)))) / (2 * (dPtxDpth * dPtxDpth - dSV * dSV));
			// With these inputs, (1000.00001 + 0.9430 × 0.5) / (0.9430 × 1500) ≈ 0.7073.
			double BMatV = (dRc_S + BMatUNegSq * dPtxDpth) / (BMatUNegSq * dSV);
			double mant_tx_depth = 0; // The depth averaged at the tx between now and the time ~8secs ago (tat from settings). (Guess so only ever going to be surface or towed).
			double TurnAroundT = 0.08; // The turnaround time

			// r*s = total range in seconds (Transmit range) TX->Bcn->RX
			// rc*s = actual range in seconds (off by the turnaround time to the beacon and back again = 0.08) TX->RX
			double actualR = BMatU + BMatUNegSq;
			// 0.7073 / 1500 ≈ 0.000472, the value passed to the USBL vector observation; XMScaled
			// is 0 because mant_tx_depth is 0.
			double YMScaled = BMatV / dSV;
			double XMScaled = mant_tx_depth / dSV;

			var obs = new TrackerUSBLRangeObservation();
			var hi = new InstrumentTime(t.Ticks, 10L);
			var headingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), hi, 90, true, HeadingType.True);
			var pri = new PitchRollObs(new PitchRollObsUID(), m_headingUID, m_shipUID, new AssociationUID(), hi, 0, true, 0, true);
			// The range time is actualR + 0.08 ≈ 1.966 s, built with TimeFromSeconds so the
			// sub-millisecond part is kept.
			var ri = new RangeObs(TimeFromSeconds(actualR + TurnAroundT), true, 10.0, 10.0, 0, TimeSpan.FromMilliseconds(8), m_usblUID, TimeSpan.Zero, m_beacon1UID, TimeSpan.FromSeconds(TurnAroundT), m_usblUID, TimeSpan.Zero, 1);
			var usbl = new USBLVectorObs(new USBLVectorObsUID(), m_usblUID, m_shipUID, null, hi, YMScaled, XMScaled, 0, true, true, false, 30000.0, 0.00001, 10, 0.001);
			obs.Observation = new USBLRangeObs(new USBLRangeObsUID(), m_usblUID, m_shipUID, new AssociationUID(), hi, ri, usbl, 0, 0, 1);
			obs.Range_s = actualR + TurnAroundT;
			obs.TotalTat_s = TurnAroundT;
			obs.RejectRange = false;
			obs.LMN.Value[0] = BMatV;
			obs.LMN.Value[1] = mant_tx_depth;
			// Completes a unit direction pointing down. It needs BMatV² + mant_tx_depth² ≤ 1, or
			// the square root gives NaN; here it is about −0.7069.
			obs.LMN.Value[2] = -1 * Math.Sqrt((1 - BMatV * BMatV - mant_tx_depth * mant_tx_depth));
			// Puts the transmission the full range time, about 1.966 s, before the observation
			// stamp hi.
			ri.TimeOfTransmission = hi - TimeFromSeconds(actualR + TurnAroundT);
			var nodeTx = new TrackerRangeNode();
			nodeTx.TxAttitude.HeadingObs = headingObs;
			nodeTx.TxAttitude.PitchRollObs = pri;
			nodeTx.SV = dSV;
			nodeTx.TurnAroundTime = TimeSpan.Zero;
			obs.Nodes.Add(nodeTx);
			var node1 = new TrackerRangeNode();
			node1.RxAttitude.HeadingObs = headingObs;
			node1.RxAttitude.PitchRollObs = pri;
			node1.TxAttitude.HeadingObs = headingObs;
			node1.TxAttitude.PitchRollObs = pri;

			node1.SV = dSV;
			// 0.08 s as 800,000 ticks, matching TotalTat_s.
			node1.TurnAroundTime = TimeFromSeconds(TurnAroundT);
			obs.Nodes.Add(node1);
			var node2 = new TrackerRangeNode();
			node2.RxAttitude.HeadingObs = headingObs;
			node2.RxAttitude.PitchRollObs = pri;
			node2.SV = dSV;
			node2.TurnAroundTime = TimeSpan.Zero;
			obs.Nodes.Add(node2);

			return obs;
		}

		/// <summary>
		/// Gives Moq an interface with the (sender, IList&lt;EventArgs&gt;) handler signature for
		/// the two delegate mocks above.
		/// </summary>
		public interface IDummyDelegate
		{
			void Delegate(object sender, IList<EventArgs> ea);
		}
	}
}
