/*
 * Builds once a 65536-entry colour table blended between six set points running black, dark blue,
 * lime, gold, orange-red and red, and serves colours from it by index through Lookup(ushort). The
 * private constructor fills the table and is run by the static m_HCM initializer.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Ixmebex
{
    public class HeatColorMapper
    {
        private class SetPoint
        {
            public SetPoint(Color c, double l)
            {
                Color = c;
                Location = l;
            }
            public Color Color;
            public double Location;
        }

        /// <summary>
        /// Holds -1 until m_HCM's constructor runs. Static initializers run in declaration order,
        /// so m_HCM must stay after these three fields or their initializers would overwrite what
        /// its constructor stored.
        /// </summary>
        static public int MapSize = -1;

        static private List<SetPoint> m_SetPoints = null;
        static private Color[] m_DiscreteColorMap = null;

        private static HeatColorMapper m_HCM = new HeatColorMapper();

        private HeatColorMapper ()
        {
            MapSize = 65536;
            m_SetPoints = new List<SetPoint>();
            m_DiscreteColorMap = new Color[MapSize];

            m_SetPoints.Add(new SetPoint(Colors.Black, 0.0));
            m_SetPoints.Add(new SetPoint(Colors.DarkBlue, 0.2));
            m_SetPoints.Add(new SetPoint(Colors.Lime, 0.4));
            m_SetPoints.Add(new SetPoint(Colors.Gold, 0.6));
            m_SetPoints.Add(new SetPoint(Colors.OrangeRed, 0.8));
            m_SetPoints.Add(new SetPoint(Colors.Red, 1.0));

            for (int i = 0; i < MapSize; i++)
            {
                m_DiscreteColorMap[i] = Lookup(((double)i) / MapSize);
            }
        }

        /// <summary>
        /// Finds the first pair of neighbouring set points whose locations bracket value and blends
        /// between them; a value on a shared location such as 0.2 takes the lower pair, which ends
        /// on that same colour. The constructor passes i/MapSize, always in [0, 1).
        /// </summary>
        static private Color Lookup(double value)
        {
            Color c = Colors.Black;
            SetPoint p1 = null;
            SetPoint p2 = null;

            for (int i = 0; i < m_SetPoints.Count - 1; i++)
            {
                if (value >= m_SetPoints[i].Location && value <= m_SetPoints[i + 1].Location)
                {
                    p1 = m_SetPoints[i];
                    p2 = m_SetPoints[i + 1];
                    break;
                }
            }

            c = Interpolate(value, p1, p2);
            return c;
        }

        static private Color Interpolate(double value, SetPoint p1, SetPoint p2)
        {
            if (value < p1.Location || value > p2.Location || p1.Location > p2.Location)
            {
                return Colors.Magenta;
            }
            return Interpolate((value - p1.Location)/(p2.Location - p1.Location), p1.Color, p2.Color);
        }

        static private Color Interpolate(double ratio, Color c1, Color c2)
        {
            Color c = Colors.Black;
            c.A = Interpolate(ratio, c1.A, c2.A);
            c.R = Interpolate(ratio, c1.R, c2.R);
            c.G = Interpolate(ratio, c1.G, c2.G);
            c.B = Interpolate(ratio, c1.B, c2.B);
            return c;
        }

        /// <summary>
        /// Blends one channel and rounds with Math.Round, which sends halves to the even integer: 0
        /// to 255 at ratio 0.5 gives 127.5, stored as 128; the result is clamped to 0..255.
        /// </summary>
        static private byte Interpolate(double ratio, byte b1, byte b2)
        {
            double i = (b2 - b1) *ratio;
            int r = (int)(b1 + System.Math.Round(i));
            if (r > 255)
            {
                r = 255;
            }
            else if (r < 0)
            {
                r = 0;
            }
            return (byte)r;
        }

        /// <summary>
        /// A ushort covers 0 to 65535, exactly the table's indices.
        /// </summary>
        static public Color Lookup(ushort index)
        {
            return m_DiscreteColorMap[index];
        }
    }
}
