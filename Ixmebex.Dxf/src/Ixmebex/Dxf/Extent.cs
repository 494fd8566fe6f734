/*
 * Axis-aligned 2-D bounding box built up point by point or by merging other boxes. A new box is
 * empty: merging it changes nothing, and while empty its bounds, width and height read as zero.
 */
using System;

namespace Ixmebex.Dxf
{
    public class Extent
    {
        private bool m_Empty = true;
        private double m_MinX;
        private double m_MinY;
        private double m_MaxX;
        private double m_MaxY;

        public double MinX
        {
            get { return m_MinX; }
        }

        public double MinY
        {
            get { return m_MinY; }
        }

        public double MaxY
        {
            get { return m_MaxY; }
        }

        public double Width
        {
            get { return m_MaxX - m_MinX; }
        }

        public double Height
        {
            get { return m_MaxY - m_MinY; }
        }

        public void Merge(double x, double y)
        {
            if (m_Empty)
            {
                m_MinX = m_MaxX = x;
                m_MinY = m_MaxY = y;
                m_Empty = false;
            }
            else
            {
                m_MinX = Math.Min(m_MinX, x);
                m_MaxX = Math.Max(m_MaxX, x);
                m_MinY = Math.Min(m_MinY, y);
                m_MaxY = Math.Max(m_MaxY, y);
            }
        }

        public void Merge(Extent other)
        {
            if (other != null && !other.m_Empty)
            {
                Merge(other.m_MinX, other.m_MinY);
                Merge(other.m_MaxX, other.m_MaxY);
            }
        }
    }
}
