/*
 * Each test drives a command-ranging scheduler through a single RunAcoustics call and then
 * inspects what it sent. It does this through lists of transmit times and position parameters that
 * the shared setup routine fills as commands go out. A test may first back-date the scheduler's
 * per-beacon last-send record, then checks how many commands went out, when, and with which
 * position. As the differing assertions show, the setup's fourth argument turns clock
 * synchronisation on and its last argument supplies a predicted position. Timings are compared
 * against the real clock, so the checks rely on the test machine running promptly.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.Scheduler;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchedulerTests
{
    [TestClass]
    public partial class CommandRangingTest
    {
        /// <summary>
        /// Without synchronisation and with a prediction available, exactly one command is expected
        /// just over 100 ms after the call, carrying the predicted coordinates and date.
        /// </summary>
        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_SimpleFirstMeasurement_CheckTime()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            // beaconIndex selects the scheduler's last-send slot for the tested beacon; txTime and
            // posdParams collect every command the scheduler sends.
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, false, out timeProvider, true);
            PCInstrumentTime before = PCInstrumentTime.Now;
            cr.RunAcoustics();
            Assert.AreEqual(1, txTime.Count);
            Assert.IsTrue(txTime[0] > before + TimeSpan.FromMilliseconds(100));
            Assert.IsTrue(txTime[0] < before + TimeSpan.FromMilliseconds(120));
            // The scheduler stores each send time per beacon, and that stored value is what blocks
            // or allows the next command in the lockout tests below.
            Assert.AreEqual(txTime[0], cr.m_lastCommandRanging[beaconIndex]);
            // If a different parameter type was sent, the as-cast yields null and the property
            // reads below fail with an exception.
            TypeIVCommandSet.LatLongPositionParameters posdParam = posdParams[0] as TypeIVCommandSet.LatLongPositionParameters;
            Assert.AreEqual(1.2, posdParam.LatitudeDegrees);
            Assert.AreEqual(3.4, posdParam.LongituteDegrees);
            Assert.AreEqual(5.6, posdParam.Depth);
            Assert.AreEqual(2015, posdParam.Time.Year);
            Assert.AreEqual(10, posdParam.Time.Month);
            Assert.AreEqual(21, posdParam.Time.Day);
        }

        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_SimpleFirstMeasurementNoPrediction_CheckTime()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, false, out timeProvider, false);
            PCInstrumentTime before = PCInstrumentTime.Now;
            cr.RunAcoustics();
            Assert.AreEqual(1, txTime.Count);
            Assert.IsTrue(txTime[0] > before + TimeSpan.FromMilliseconds(100));
            Assert.IsTrue(txTime[0] < before + TimeSpan.FromMilliseconds(120));
            Assert.AreEqual(txTime[0], cr.m_lastCommandRanging[beaconIndex]);
            TypeIVCommandSet.LatLongPositionParameters posdParam = posdParams[0] as TypeIVCommandSet.LatLongPositionParameters;
            // All-zero values and the epoch date show that the scheduler still sends the command
            // without a prediction, filling the fallback position instead of skipping it.
            Assert.AreEqual(0d, posdParam.LatitudeDegrees);
            Assert.AreEqual(0d, posdParam.LongituteDegrees);
            Assert.AreEqual(0d, posdParam.Depth);
            Assert.AreEqual(1970, posdParam.Time.Year);
            Assert.AreEqual(1, posdParam.Time.Month);
            Assert.AreEqual(1, posdParam.Time.Day);
        }

        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_CallRunAcousticTooSoon_CheckNoneScheduled()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, false, out timeProvider, true);
            PCInstrumentTime before = PCInstrumentTime.Now;
            // A send 4.8 s ago falls inside the resend lockout, so this beacon must be skipped.
            cr.m_lastCommandRanging[beaconIndex] = before - TimeSpan.FromSeconds(4.8);
            cr.RunAcoustics();
            Assert.AreEqual(0, txTime.Count);
        }

        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_CallRunAcousticSecond_CheckOneScheduled()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, false, out timeProvider, true);
            PCInstrumentTime before = PCInstrumentTime.Now;
            // This is only 0.15 s older than the blocked case, yet the command now goes out, so
            // the lockout boundary lies between these two ages.
            cr.m_lastCommandRanging[beaconIndex] = before - TimeSpan.FromSeconds(4.95);
            cr.RunAcoustics();
            Assert.AreEqual(1, txTime.Count);
        }

        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_CallRunAcousticTimeSynced_CheckOneScheduled()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, true, out timeProvider, true);
            // Wait until millisecond part of time is bigger that 800 and less then 850. This will make sure
            // that task duration will be within the second of the 800.
            CommonTime approx;
            // This loop busy-waits on the common clock and can spin for up to about a second
            // before the test proceeds.
            do
            {
                approx = timeProvider.GetApproximateCommonTime();
            } while (approx.Millisecond < 800 || approx.Millisecond > 850);
            PCInstrumentTime before = PCInstrumentTime.Now;
            cr.RunAcoustics();
            // The send time is recorded in instrument time and converted to common time so that
            // its millisecond part can be checked.
            CommonTime tx = timeProvider.ConvertToCommonTime(txTime[0]);
            Assert.AreEqual(1, txTime.Count);
            Assert.AreEqual(0, tx.Millisecond);
            // Starting at 800 to 850 ms, the next whole second is 150 to 200 ms away, so this
            // confirms the scheduler chose that second rather than a later one.
            Assert.IsTrue(tx - approx < TimeSpan.FromSeconds(1));
        }

        [TestMethod]
        public void CommandRangingScheduler_RunAcoustics_CallRunAcousticTimeSynced_CheckNoneScheduled()
        {
            int beaconIndex;
            List<PCInstrumentTime> txTime;
            List<ICommandParameters> posdParams;
            ITimeProvider timeProvider;
            CommandRangingScheduler cr = CommandRangingSchedulerSetup(out beaconIndex, out txTime, out posdParams, true, out timeProvider, true);
            // Wait until millisecond part of time is bigger that 700 and less then 750. This will make sure
            // that 1second task window would not be able to fit before millisecond wraps around. Hence 0 scheduled tasks.
            CommonTime approx;
            // Only this band differs from the previous test, so the two tests together bracket the
            // start time at which a send no longer fits before the next whole second.
            do
            {
                approx = timeProvider.GetApproximateCommonTime();
            } while (approx.Millisecond < 700 || approx.Millisecond > 750);
            PCInstrumentTime before = PCInstrumentTime.Now;
            cr.RunAcoustics();
            Assert.AreEqual(0, txTime.Count);
        }
    }
}
