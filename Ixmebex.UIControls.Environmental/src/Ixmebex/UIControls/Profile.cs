/*
 * Holds fixed sample sound speed profiles as static PointF arrays, read through the class name
 * without creating an instance. In each point, X is depth and Y is sound speed. Every array is
 * ordered by strictly increasing depth. The three samples run from a two-point straight line, to a
 * short cast with a sharp drop, to a long cast of uneven spacing with small reversals and repeated
 * speeds. Together they give the reduction code inputs of very different size and shape.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.SSProfile;



namespace Ixmebex.UIControls
{
    /// <summary>
    /// Container for the sample profiles. All of its data members are static, so an instance
    /// carries no data of its own. Because each array is one shared object, any element written
    /// through one reference is seen by every other user of the same field.
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Holds no data; its only effect is to allow an instance to exist.
        /// </summary>
        public Profile()
        {
         }

        /// <summary>
        /// Smallest sample profile: two points, 1500 at depth 0 and 1400 at depth 1000. The speed
        /// falls by 100 over 1000 depth units, a gradient of -0.1 per unit, so a straight line
        /// through them gives 1475 at depth 250. With only two points there is nothing to remove,
        /// which makes this the edge case where a reduced profile cannot be shorter than its input.
        /// </summary>
        public static PointF[] Data0 = { new PointF(0f, 1500f), new PointF(1000f, 1400f) };

        /// <summary>
        /// Twenty-point profile down to depth 104.11, spaced roughly 2 to 25 depth units apart.
        /// Speed stays near 1497.5 to about depth 31.73, rising slightly from 1497.44 at 1.98 to
        /// 1497.91 at 13.88. It then falls from 1496.83 at 31.73 to 1464.65 at 43.63, about 32 over
        /// 12 units. The largest single step is 37.68 to 40.66, a fall of 15.49. The minimum is
        /// 1444.57 at 79.32, and the last point turns back up to 1444.96, so the speed is not
        /// monotonic.
        /// </summary>
        public static PointF[] Data1 = { new PointF(0.000f,1497.64f),
                                         new PointF(1.980f,1497.44f),
                                         new PointF(4.960f,1497.66f),
                                         new PointF(8.930f,1497.74f),
                                         new PointF(13.880f,1497.91f),
                                         new PointF(28.760f,1497.63f),
                                         new PointF(31.730f,1496.83f),
                                         new PointF(34.710f,1493.71f),
                                         new PointF(37.680f,1483.49f),
                                         new PointF(40.660f,1468.00f),
                                         new PointF(43.630f,1464.65f),
                                         new PointF(46.610f,1457.19f),
                                         new PointF(49.580f,1453.14f),
                                         new PointF(53.550f,1450.50f),
                                         new PointF(56.520f,1448.72f),
                                         new PointF(63.460f,1447.79f),
                                         new PointF(66.440f,1446.37f),
                                         new PointF(69.410f,1445.24f),
                                         new PointF(79.320f,1444.57f),
                                         new PointF(104.110f,1444.96f) };

        /// <summary>
        /// Long sample profile of nearly two hundred points, from depth 0 to 971.01, with speed
        /// falling from 1545.11 to a minimum of 1486.89 at 913.31. Spacing ranges from 0.49 (294.39
        /// to 294.88) to 71.24 (754.39 to 825.63). Speed reverses upward in places, for example
        /// 1500.52 at 288.68 to 1501.51 at 294.39. Some neighbours share a speed, such as 1531.13
        /// at both 85.99 and 89.59. The top three points differ by at most 0.06, giving a near-flat
        /// surface layer.
        /// </summary>
        public static PointF[] Data2 = { new PointF(0.00f,1545.11f),
                                         new PointF(1.74f,1545.11f),
                                         new PointF(10.81f,1545.17f),
                                         new PointF(33.68f,1545.11f),
                                         new PointF(35.05f,1544.60f),
                                         new PointF(36.16f,1544.18f),
                                         new PointF(36.91f,1543.31f),
                                         new PointF(38.28f,1542.70f),
                                         new PointF(39.15f,1541.62f),
                                         new PointF(40.27f,1541.48f),
                                         new PointF(43.25f,1541.19f),
                                         new PointF(45.86f,1540.92f),
                                         new PointF(47.23f,1540.58f),
                                         new PointF(47.97f,1540.12f),
                                         new PointF(48.96f,1539.66f),
                                         new PointF(50.33f,1538.43f),
                                         new PointF(50.83f,1538.04f),
                                         new PointF(52.32f,1538.00f),
                                         new PointF(53.19f,1537.48f),
                                         new PointF(53.94f,1537.13f),
                                         new PointF(55.43f,1536.44f),
                                         new PointF(56.92f,1536.01f),
                                         new PointF(60.15f,1535.89f),
                                         new PointF(62.14f,1535.23f),
                                         new PointF(64.37f,1534.89f),
                                         new PointF(65.61f,1534.72f),
                                         new PointF(66.48f,1534.55f),
                                         new PointF(67.48f,1534.31f),
                                         new PointF(72.20f,1534.01f),
                                         new PointF(75.18f,1533.39f),
                                         new PointF(76.05f,1533.42f),
                                         new PointF(77.79f,1533.02f),
                                         new PointF(82.14f,1532.67f),
                                         new PointF(82.76f,1532.72f),
                                         new PointF(83.63f,1531.74f),
                                         new PointF(84.50f,1531.49f),
                                         new PointF(85.99f,1531.13f),
                                         new PointF(89.59f,1531.13f),
                                         new PointF(90.22f,1530.50f),
                                         new PointF(90.84f,1530.57f),
                                         new PointF(92.33f,1530.28f),
                                         new PointF(96.80f,1529.47f),
                                         new PointF(97.92f,1528.80f),
                                         new PointF(100.65f,1527.99f),
                                         new PointF(102.64f,1527.88f),
                                         new PointF(103.51f,1527.63f),
                                         new PointF(104.75f,1527.02f),
                                         new PointF(105.75f,1526.28f),
                                         new PointF(106.37f,1526.14f),
                                         new PointF(109.85f,1525.59f),
                                         new PointF(110.59f,1525.64f),
                                         new PointF(111.46f,1525.33f),
                                         new PointF(125.75f,1524.92f),
                                         new PointF(127.86f,1524.67f),
                                         new PointF(128.60f,1524.51f),
                                         new PointF(130.22f,1523.96f),
                                         new PointF(131.34f,1523.87f),
                                         new PointF(134.44f,1523.48f),
                                         new PointF(135.81f,1523.44f),
                                         new PointF(137.67f,1522.98f),
                                         new PointF(139.29f,1523.02f),
                                         new PointF(141.40f,1522.75f),
                                         new PointF(143.14f,1522.03f),
                                         new PointF(143.76f,1521.71f),
                                         new PointF(144.50f,1521.35f),
                                         new PointF(148.23f,1520.88f),
                                         new PointF(149.22f,1520.65f),
                                         new PointF(150.84f,1520.36f),
                                         new PointF(152.45f,1519.37f),
                                         new PointF(154.19f,1519.02f),
                                         new PointF(157.79f,1518.38f),
                                         new PointF(158.66f,1518.21f),
                                         new PointF(159.41f,1518.05f),
                                         new PointF(160.40f,1517.64f),
                                         new PointF(164.38f,1517.47f),
                                         new PointF(168.48f,1517.35f),
                                         new PointF(170.84f,1517.01f),
                                         new PointF(172.45f,1516.70f),
                                         new PointF(177.67f,1515.84f),
                                         new PointF(178.54f,1515.42f),
                                         new PointF(179.53f,1515.32f),
                                         new PointF(184.13f,1514.94f),
                                         new PointF(184.75f,1514.42f),
                                         new PointF(186.73f,1514.04f),
                                         new PointF(187.97f,1513.74f),
                                         new PointF(189.96f,1513.21f),
                                         new PointF(190.58f,1512.94f),
                                         new PointF(192.20f,1512.44f),
                                         new PointF(192.94f,1512.26f),
                                         new PointF(193.69f,1512.06f),
                                         new PointF(194.81f,1511.91f),
                                         new PointF(198.78f,1511.50f),
                                         new PointF(199.90f,1511.15f),
                                         new PointF(200.77f,1510.81f),
                                         new PointF(201.64f,1510.73f),
                                         new PointF(202.38f,1510.19f),
                                         new PointF(205.86f,1509.54f),
                                         new PointF(206.98f,1509.41f),
                                         new PointF(210.83f,1508.89f),
                                         new PointF(212.69f,1508.73f),
                                         new PointF(213.43f,1508.21f),
                                         new PointF(214.18f,1507.88f),
                                         new PointF(215.30f,1507.79f),
                                         new PointF(216.54f,1507.64f),
                                         new PointF(218.53f,1507.40f),
                                         new PointF(219.64f,1507.16f),
                                         new PointF(221.13f,1506.82f),
                                         new PointF(221.88f,1506.49f),
                                         new PointF(225.60f,1505.88f),
                                         new PointF(226.35f,1505.12f),
                                         new PointF(229.82f,1504.73f),
                                         new PointF(231.19f,1504.56f),
                                         new PointF(235.29f,1504.24f),
                                         new PointF(240.88f,1503.71f),
                                         new PointF(246.09f,1503.36f),
                                         new PointF(248.45f,1502.99f),
                                         new PointF(250.93f,1502.82f),
                                         new PointF(252.18f,1502.52f),
                                         new PointF(256.02f,1502.22f),
                                         new PointF(262.60f,1502.32f),
                                         new PointF(267.32f,1502.24f),
                                         new PointF(270.92f,1501.84f),
                                         new PointF(274.15f,1501.33f),
                                         new PointF(274.77f,1500.86f),
                                         new PointF(285.57f,1500.57f),
                                         new PointF(288.68f,1500.52f),
                                         new PointF(294.39f,1501.51f),
                                         new PointF(294.88f,1501.31f),
                                         new PointF(300.84f,1500.93f),
                                         new PointF(304.44f,1500.50f),
                                         new PointF(305.19f,1500.10f),
                                         new PointF(319.21f,1500.14f),
                                         new PointF(328.02f,1500.23f),
                                         new PointF(328.65f,1499.94f),
                                         new PointF(330.26f,1499.55f),
                                         new PointF(333.61f,1499.48f),
                                         new PointF(338.82f,1498.98f),
                                         new PointF(350.86f,1498.98f),
                                         new PointF(352.23f,1498.66f),
                                         new PointF(360.67f,1498.31f),
                                         new PointF(362.16f,1497.86f),
                                         new PointF(364.27f,1497.70f),
                                         new PointF(365.88f,1497.19f),
                                         new PointF(368.73f,1497.07f),
                                         new PointF(369.23f,1496.91f),
                                         new PointF(370.47f,1496.72f),
                                         new PointF(380.52f,1495.97f),
                                         new PointF(381.02f,1495.44f),
                                         new PointF(383.25f,1494.66f),
                                         new PointF(384.37f,1494.60f),
                                         new PointF(388.22f,1494.22f),
                                         new PointF(389.21f,1494.03f),
                                         new PointF(403.11f,1493.86f),
                                         new PointF(407.95f,1493.85f),
                                         new PointF(412.41f,1493.42f),
                                         new PointF(413.04f,1493.16f),
                                         new PointF(413.90f,1492.78f),
                                         new PointF(414.52f,1492.80f),
                                         new PointF(415.52f,1492.69f),
                                         new PointF(421.35f,1492.08f),
                                         new PointF(431.27f,1491.82f),
                                         new PointF(432.02f,1491.57f),
                                         new PointF(434.50f,1491.41f),
                                         new PointF(446.66f,1491.27f),
                                         new PointF(450.38f,1490.60f),
                                         new PointF(460.80f,1490.52f),
                                         new PointF(462.54f,1490.16f),
                                         new PointF(463.41f,1490.13f),
                                         new PointF(468.00f,1489.83f),
                                         new PointF(490.94f,1489.86f),
                                         new PointF(499.01f,1489.45f),
                                         new PointF(515.63f,1489.18f),
                                         new PointF(524.06f,1489.23f),
                                         new PointF(547.87f,1488.71f),
                                         new PointF(562.51f,1488.25f),
                                         new PointF(582.84f,1488.49f),
                                         new PointF(614.33f,1488.49f),
                                         new PointF(627.97f,1487.93f),
                                         new PointF(647.31f,1488.05f),
                                         new PointF(664.66f,1487.91f),
                                         new PointF(686.35f,1487.21f),
                                         new PointF(709.53f,1487.32f),
                                         new PointF(712.38f,1487.34f),
                                         new PointF(717.59f,1487.11f),
                                         new PointF(754.39f,1487.00f),
                                         new PointF(825.63f,1488.17f),
                                         new PointF(833.55f,1487.91f),
                                         new PointF(849.41f,1488.00f),
                                         new PointF(853.87f,1487.84f),
                                         new PointF(854.98f,1487.31f),
                                         new PointF(866.62f,1487.10f),
                                         new PointF(878.51f,1486.91f),
                                         new PointF(901.67f,1487.19f),
                                         new PointF(913.31f,1486.89f),
                                         new PointF(971.01f,1487.22f) };
    }
}
