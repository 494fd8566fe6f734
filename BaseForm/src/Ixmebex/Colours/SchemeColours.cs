/*
 * The colours of one day/night colour scheme. Every colour is the full-brightness (day) colour of
 * the suite scaled by the scheme's brightness, so a night scheme keeps the same hues on the black
 * background but dims them; black stays black and the background never brightens. Instances are
 * made once per scheme by ApplicationColours and never change.
 */
using System.Drawing;

namespace Ixmebex.Colours
{
    public class SchemeColours
    {
        private readonly double m_Brightness;

        public SchemeColours(double brightness)
        {
            m_Brightness = brightness;

            MainBackColor = Color.Black;
            ForeColor = Scale(Color.SteelBlue);
            BorderColor = Scale(Color.SteelBlue);
            GridColor = Scale(Color.FromArgb(15, 25, 80));
            SplitterColor = Scale(Color.FromArgb(25, 60, 175));
            MainMenuTextColor = Scale(Color.SteelBlue);

            ButtonBorderNormalColor = Scale(Color.FromArgb(15, 25, 80));
            ButtonBorderSelectedColor = Scale(Color.FromArgb(255, 170, 0));
            ButtonBorderTrackingGoodColor = Scale(Color.Green);
            ButtonBorderTrackingBadColor = Scale(Color.Red);

            NormalTextForeColor = Scale(Color.LightBlue);
            NormalTextBackColor = Color.Black;
            ReadOnlyTextForeColor = Scale(Color.SteelBlue);
            ReadOnlyTextBackColor = Color.Black;

            ChartTextColor = Scale(Color.LightSkyBlue);
            ChartLinesColor = Scale(Color.FromArgb(25, 60, 175));
            ChartShapeColor = Scale(Color.SkyBlue);

            NavTextGroupLabelColour = Scale(Color.SkyBlue);
            NavTextInfoLineLabelColour = Scale(Color.SteelBlue);
            NavTextInfoLineDataNewColour = Scale(Color.LightBlue);
            NavTextInfoLineDataOldColour = Scale(Color.FromArgb(255, 170, 0));
            NavTextInfoLineDataForcedAlwaysNewColour = Scale(Color.White);

            MRAMsBubble1 = Scale(Color.LimeGreen);
            MRAMsBubble2 = Scale(Color.Orange);
            MRAMsArrow = Scale(Color.SkyBlue);

            RiserProfileWaterCurrentColor = Scale(Color.DeepSkyBlue);
            RiserProfileSelectionColor = Scale(Color.FromArgb(255, 170, 0));
            RiserProfileAttitudeColor = Scale(Color.LimeGreen);
        }

        public Color MainBackColor { get; private set; }
        public Color ForeColor { get; private set; }
        public Color BorderColor { get; private set; }
        public Color GridColor { get; private set; }
        public Color SplitterColor { get; private set; }
        public Color MainMenuTextColor { get; private set; }

        public Color ButtonBorderNormalColor { get; private set; }
        public Color ButtonBorderSelectedColor { get; private set; }
        public Color ButtonBorderTrackingGoodColor { get; private set; }
        public Color ButtonBorderTrackingBadColor { get; private set; }

        public Color NormalTextForeColor { get; private set; }
        public Color NormalTextBackColor { get; private set; }
        public Color ReadOnlyTextForeColor { get; private set; }
        public Color ReadOnlyTextBackColor { get; private set; }

        public Color ChartTextColor { get; private set; }
        public Color ChartLinesColor { get; private set; }
        public Color ChartShapeColor { get; private set; }

        public Color NavTextGroupLabelColour { get; private set; }
        public Color NavTextInfoLineLabelColour { get; private set; }
        public Color NavTextInfoLineDataNewColour { get; private set; }
        public Color NavTextInfoLineDataOldColour { get; private set; }
        public Color NavTextInfoLineDataForcedAlwaysNewColour { get; private set; }

        public Color MRAMsBubble1 { get; private set; }
        public Color MRAMsBubble2 { get; private set; }
        public Color MRAMsArrow { get; private set; }

        public Color RiserProfileWaterCurrentColor { get; private set; }
        public Color RiserProfileSelectionColor { get; private set; }
        public Color RiserProfileAttitudeColor { get; private set; }

        /// <summary>
        /// Scales a day colour to this scheme: each channel is multiplied by the brightness, which
        /// never goes below 35 % so the dimmest scheme stays readable, and alpha is kept.
        /// </summary>
        public Color Scale(Color dayColour)
        {
            double f = 0.35 + (0.65 * m_Brightness);
            return Color.FromArgb(dayColour.A, (int)(dayColour.R * f), (int)(dayColour.G * f), (int)(dayColour.B * f));
        }
    }
}
