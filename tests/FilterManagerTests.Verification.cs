/*
 * Below the position verification window: the window and its scatter plot hold
 * ElementHosts, which Mono cannot load, so the leg recording and CSV export inside the window
 * cannot run. What it stands on runs here: its subscription to the filter manager's buffered
 * world-frame positions, fed by the cycles of FilterManagerTests (the tracker's cycle thread calls
 * CycleComplete, then FilterUpdatesComplete).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Filters;
using Ixmebex.Observations;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    public partial class FilterManagerTests
    {
        // Each cycle hands the window a batch holding the least-squares fix of the tracked beacon,
        // the fix it records in the live leg (parent a beacon, a grid position, the least-squares
        // filter's id).
        [TestMethod]
        public void VerificationWindowStream_CarriesTheBeaconsLeastSquaresFixes()
        {
            ConcurrentQueue<IDataItem> fixes = new ConcurrentQueue<IDataItem>();
            int nBatches = 0;
            m_fm.SubscribeTo_BufferedReferenceFramePositionChanged((sender, list) =>
            {
                foreach (BufferedReferenceFramePositionChangedEventArgs batch in list.OfType<BufferedReferenceFramePositionChangedEventArgs>())
                {
                    nBatches++;
                    foreach (IDataItem item in batch.PositionUpdates.Where(p => p is GridPositionObs && p.ParentUID is BeaconDeviceUID && p.FilterUID == m_fm.GetLeastSquaresID()))
                    {
                        fixes.Enqueue(item);
                    }
                }
            }, WorldReferenceFrameUID.WorldUID);

            for (int i = 1; i <= 3; i++)
            {
                Cycle(i, 0);
                m_fm.FilterUpdatesComplete();
            }

            Assert.AreEqual(3, nBatches);
            Assert.AreEqual(3, fixes.Count);
            foreach (GridPositionObs fix in fixes)
            {
                Assert.AreEqual(m_beacon, fix.ParentUID);
                double error = Math.Sqrt(Math.Pow(fix.X - Beacon[0], 2) + Math.Pow(fix.Y - Beacon[1], 2) + Math.Pow(fix.Z - Beacon[2], 2));
                Assert.IsTrue(error < 1.0, "error " + error);
            }
        }
    }
}
