/*
 * Hands out display colours by walking a fixed list in order and wrapping back to its start, so a
 * new instance or a reset replays the same sequence. GetColour returns the entry at a shared read
 * index and then advances it. ResetColor and the AllColours setter act on the same list and index
 * that later GetColour calls read. A separate static lookup maps any integer to one of 21 fixed
 * colours, and a private helper derives a colour that stands apart from a given background.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ixmebex.UITools
{
    /// <summary>
    /// Each instance keeps its own cycle position, so callers sharing one instance share one
    /// sequence.
    /// </summary>
    public class DeviceColourGenerator
    {
        /// <summary>
        /// Palette read by GetColour in insertion order; the constructor fills it and AllColours
        /// can replace it.
        /// </summary>
        List<Color> m_Colours = new List<Color>();
        /// <summary>
        /// Index of the colour the next GetColour call returns; it starts at 0.
        /// </summary>
        int m_nNextAvailableColourIndex;
        private Color m_colLastColor = Color.GreenYellow;
        /// <summary>
        /// Largest distance from 0x80 a channel may have for the background to count as mid grey,
        /// so channels 64 to 192 qualify.
        /// </summary>
        private const int TOLERANCE = 64;

        /// <summary>
        /// Fills 26 opaque entries; with the start index at 0, the first colour handed out is the
        /// first one added.
        /// </summary>
        public DeviceColourGenerator()
        {
            // Kelly Colours

            m_Colours.Add(Color.FromArgb(255, 0, 153, 9));
            m_Colours.Add(Color.FromArgb(255, 255, 93, 22));
            m_Colours.Add(Color.FromArgb(255, 0, 25, 216));
            m_Colours.Add(Color.FromArgb(255, 254, 250, 0));
            m_Colours.Add(Color.FromArgb(255, 255, 7, 7));
            m_Colours.Add(Color.FromArgb(255, 255, 173, 25));
            m_Colours.Add(Color.FromArgb(255, 0, 171, 171));
            m_Colours.Add(Color.FromArgb(255, 94, 10, 255));
            m_Colours.Add(Color.FromArgb(255, 216, 0, 191));
            m_Colours.Add(Color.FromArgb(255, 255, 39, 135));
            m_Colours.Add(Color.FromArgb(255, 0, 149, 233));
            m_Colours.Add(Color.FromArgb(255, 0, 254, 4));
            m_Colours.Add(Color.FromArgb(255, 255, 228, 90));
            m_Colours.Add(Color.FromArgb(255, 255, 102, 120));
            m_Colours.Add(Color.FromArgb(255, 90, 117, 255));
            m_Colours.Add(Color.FromArgb(255, 0, 254, 123));
            m_Colours.Add(Color.FromArgb(255, 153, 86, 0));
            m_Colours.Add(Color.FromArgb(255, 182, 255, 56));
            m_Colours.Add(Color.FromArgb(255, 255, 148, 81));
            m_Colours.Add(Color.FromArgb(255, 255, 166, 214));
            m_Colours.Add(Color.FromArgb(255, 149, 111, 255));
            m_Colours.Add(Color.FromArgb(255, 102, 179, 255));
            m_Colours.Add(Color.FromArgb(255, 171, 0, 0));
            m_Colours.Add(Color.FromArgb(255, 249, 143, 255));
            m_Colours.Add(Color.FromArgb(255, 210, 22, 255));
            m_Colours.Add(Color.White);
        }

        /// <summary>
        /// The getter gives out the live list, so edits through it change what GetColour returns;
        /// setting a new list keeps the current index while it still lies inside the new list.
        /// </summary>
        public List<Color> AllColours
        {
            get
            {
                return m_Colours;
            }
            set
            {
                m_Colours = value;
                if (m_nNextAvailableColourIndex >= m_Colours.Count)
                {
                    m_nNextAvailableColourIndex = 0;
                }
            }
        }

        /// <summary>
        /// Treats the background as mid grey when its blue (low byte), red (bits 16 to 23) and
        /// green (bits 8 to 15) each lie within TOLERANCE of 0x80. In that case it adds 0x7F to
        /// each channel with carries, so 0x808080 becomes 0xFFFFFF, and the mask clears the alpha
        /// byte. Otherwise it flips only the low 24 colour bits and keeps alpha, so opaque black
        /// becomes opaque white.
        /// </summary>
        private Color CalcContrastColor(Color crBg)
        {

            // if background is somewhere between dark gray and light gray
            // our "invert" trick lead to a color too close to the background

            if ((Math.Abs((int)(crBg.ToArgb() & 0xFF) - 0x80) <= TOLERANCE)
              &&
              (Math.Abs((int)(crBg.ToArgb() >> 0x10 & 0xFF) - 0x80) <= TOLERANCE)
              &&
              (Math.Abs((int)(crBg.ToArgb() >> 0x8 & 0xFF) - 0x80) <= TOLERANCE))
                // look for the pure opposite  
                return Color.FromArgb((0x7F7F7F + crBg.ToArgb()) & 0xFFFFFF);
            else
                // xor with white
                return Color.FromArgb(crBg.ToArgb() ^ 0xFFFFFF);

        }

        //#E41A1C - red
        //#0000FF - blue
        //#00FF00 - green
        //#FFA500 - orange
        //#E7298A - red-pink
        //#000080 - dark blue
        //#00FFFF - cyan
        //#008000 - dark green
        //#999999 - grey
        //#800080 - purple
        //#008080 - teal
        //#FFFFFF - white/blank
        //#FF4500 - OrangeRed
        //#FFFF00 - yellow
        //#4DAF4A - green light
        //#800000 - brown / dull red
        //#A65628 - brown
        //#F781BF - pink
        //#1B9E77 - dark teal
        //#808000 - olive 
        //#377EB8 - blue
        public static Color GetContrastingColour(int colnum)
        {
            // Math.Abs throws OverflowException for int.MinValue.
            colnum = Math.Abs(colnum);
            // Folds any value onto the 21 entries: 23 gives 2, the entry "#00FF00", which parses
            // to (0, 255, 0).
            colnum = colnum % 21;

            string col = new string[]
            {
                "#E41A1C", "#0000FF",  "#00FF00", "#FFA500", "#E7298A",
                "#000080",  "#00FFFF", "#008000", "#999999",  "#800080",
                "#008080",  "#FFFFFF",  "#FF4500", "#FFFF00",  "#4DAF4A",
                "#800000",  "#A65628", "#F781BF", "#1B9E77",  "#808000" ,
                "#377EB8" }[colnum];

            // Each pair after the '#' is read as base 16, giving one channel from 0 to 255.
            int nRed = Convert.ToInt32(col.Substring(1, 2), 16);
            int nGreen = Convert.ToInt32(col.Substring(3, 2), 16);
            int nBlue = Convert.ToInt32(col.Substring(5, 2), 16);

            // The three-argument FromArgb makes the result fully opaque.
            return Color.FromArgb(nRed, nGreen, nBlue);
        }

        private Color GetNewColor()
        {
            // Reads before advancing; an empty list makes this index throw.
            Color crColour = m_Colours[m_nNextAvailableColourIndex];
            m_nNextAvailableColourIndex++;

            // With 26 colours, the 26th call returns White and sets the index back to 0, so the
            // 27th call repeats the first colour.
            if (m_nNextAvailableColourIndex >= m_Colours.Count)
            {
                m_nNextAvailableColourIndex = 0;
            }

            return crColour;
        }

        public Color GetColour()
        {
            return GetNewColor();
        }


        public int ColourCount()
        {
            return m_Colours.Count;
        }

        /// <summary>
        /// The next GetColour call returns the first list entry again.
        /// </summary>
        public void ResetColor()
        {
            m_nNextAvailableColourIndex = 0;
        }
    }
}
