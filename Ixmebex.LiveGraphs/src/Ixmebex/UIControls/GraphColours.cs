/*
 * Hands out plot colours in rotation from a fixed sixteen-entry palette. The list and the index
 * are both static, so every caller in the process shares one rotation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ixmebex.UIControls
{
    public static class GraphColours
    {
        private static List<Color> m_Colours = new List<Color>()
        {
             Color.Orange
            , Color.LimeGreen 
            , Color.DeepSkyBlue
            , Color.Fuchsia
            , Color.OrangeRed
            , Color.Yellow
            , Color.LightSeaGreen
            , Color.LightSkyBlue
            , Color.MediumPurple
            , Color.DeepPink
            , Color.Coral
            , Color.YellowGreen
            , Color.Aquamarine
            , Color.LightSteelBlue
            , Color.Plum
            , Color.LightSalmon
        };

        /// <summary>
        /// After each call this index always lies between 0 and Count-1.
        /// </summary>
        private static int m_nNextAvailableColourIndex = 0;

        public static Color GetColour()
        {
            var colour = m_Colours[m_nNextAvailableColourIndex];

            m_nNextAvailableColourIndex++;

            // Example: the sixteenth call returns index 15 and raises the index to 16, which
            // equals Count, so it resets to 0 and the seventeenth call returns Orange again.
            if (m_nNextAvailableColourIndex >= m_Colours.Count)
            {
                m_nNextAvailableColourIndex = 0;
            }

            return colour;
        }
    }
}
