/*
 * Hosts the attitude and compass widget set up in InitializeComponent and feeds it from device
 * observations. UpdateUIWithDeviceObservation walks every data item in a batch. Items carrying
 * pitch, roll and heading together are handled inline, and every other item goes to
 * UpdatePitchRoll_HeadingIndividual. Both paths read the widget's own visibility flags, so a
 * hidden part is never updated. SettingDayTimeColorsChanged turns the current colour scheme into
 * WPF brushes, and the constructor runs it once so the control starts in the active scheme.
 */
using System;
using System.Drawing;
using System.Linq;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Observations;
using Color = System.Windows.Media.Color;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Plots the latest pitch roll heading parameters for a device
    /// </summary>
    public partial class PitchRollHeadingPropertyData : PropertyBase
    {
        #region Public Properties

        public PitchRollHeadingPropertyData()
        {
            InitializeComponent();
            m_WpfAttitude.SnailTrailLength = 10;
            // This must follow InitializeComponent, because it writes brushes straight into
            // m_WpfAttitude, which is only created there.
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Determines whether the attitude indicator is visible
        /// </summary>
        public bool AttitudeVisible
        {
            // There is no backing field; the flag lives in the widget and is read again for every
            // observation item to decide whether to push values.
            set { m_WpfAttitude.AttitudeVisible = value; }
            get { return m_WpfAttitude.AttitudeVisible; }
        }


        /// <summary>
        /// Determines whether the compass is visible
        /// </summary>
        public bool CompassVisible
        {
            set { m_WpfAttitude.CompassVisible = value; }
            get { return m_WpfAttitude.CompassVisible; }
        }

        #endregion

        #region Event processing

        /// <summary>
        /// We have to look for and separate out the pitch and roll from the heading because we will get them from two different observations.
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {
            // A null argument is ignored, and an empty DeviceObservations list simply loops zero
            // times.
            if (args == null) return;
            PropertyContainer.LookupDevice();
            foreach (IDataItem di in args.DeviceObservations)
            {
                // If the device is advertising its pitch, roll and heading in one Data Objec then we can just update both.....
                IPitchRollHeadingObs prhObs = di as IPitchRollHeadingObs;
                // A combined item never falls through to the individual path, so one whose
                // attitude type is rejected below updates nothing at all.
                if (prhObs != null)
                {
                    // Only Sensors and SensorsAndGyro are accepted here, while the individual path
                    // accepts any type except Unknown.
                    if (((IPitchRollObs)prhObs).AttitudeType == AttitudeType.Directly_Measured ||
                        ((IPitchRollObs)prhObs).AttitudeType == AttitudeType.GyroCompassed)
                    {
                        if (CompassVisible)
                        {
                            m_WpfAttitude.UpdateHeading(prhObs.Heading, 1);
                        }
                        if (AttitudeVisible)
                        {
                            double roll = ((IPitchRollObs)prhObs).Roll;
                            double pitch = ((IPitchRollObs)prhObs).Pitch;
                            m_WpfAttitude.UpdateRollPitch(roll, pitch, 2);
                        }
                    }
                }
                else
                {
                    // This path receives items that implement IPitchRollObs or IHeadingObs without
                    // the combined interface, as well as items that implement neither, which are
                    // passed over.
                    UpdatePitchRoll_HeadingIndividual(di);
                }
            }
        }

        /// <summary>
        /// But if we dont.. then we might get them from different observations.. so we will pick out the info
        /// that we are inttered in.
        /// </summary>
        /// <param name="di"> device observation Data Object</param>
        private void UpdatePitchRoll_HeadingIndividual(IDataItem di)
        {
            // Now see if we are after the roll and pitch, OK and we are showing the attitude indicator.. so update it....
            if (di is IPitchRollObs pitchRollData && AttitudeVisible &&
                (pitchRollData).AttitudeType != AttitudeType.Unknown)
            {
                // Updating both because we dont know what data might have come in
                double roll = pitchRollData.Roll;
                // The two checks in this method are independent. An item that implements both
                // single interfaces updates both parts, and the heading check never looks at
                // AttitudeType.
                double pitch = pitchRollData.Pitch;
                m_WpfAttitude.UpdateRollPitch(roll, pitch, 2);
            }
            // Now see if we are after the compass OK and we are showing the compass.. so update it....
            if (di is IHeadingObs hdgObs && CompassVisible)
                m_WpfAttitude.UpdateHeading(hdgObs.Heading, 1);
        }

        /// <summary>
        /// The base handler runs first, then every widget brush is rebuilt from
        /// ApplicationColours.Scheme as it is at the time of the call.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            m_WpfAttitude.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartLinesColor, 255);
            m_WpfAttitude.Background = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.MainBackColor, 255); ;
            m_WpfAttitude.CompassArrowBrush = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.MRAMsArrow, 255);
            m_WpfAttitude.ScaleTextBrush = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ForeColor, 255);
            m_WpfAttitude.TopLeftDescription.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.TopRightDescription.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.BottomLeftDescription.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.BottomRightDescription.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255); ;
            m_WpfAttitude.TopLeft.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.TopRight.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.BottomLeft.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            m_WpfAttitude.BottomRight.Foreground = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.ChartTextColor, 255);
            // The large fill uses alpha 164 of 255, about 64% opaque, while the small fill reuses
            // the same colour fully opaque.
            m_WpfAttitude.MainPointLargeFill = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.MRAMsBubble1, 164);
            m_WpfAttitude.MainPointSmallFill = GetSolidBrushFromDrawingColor(
                ApplicationColours.Scheme.MRAMsBubble1, 255);
            // This is called only after every brush property has been assigned, so the widget gets
            // the complete set at once.
            m_WpfAttitude.UpdateColors();
        }
        private System.Windows.Media.SolidColorBrush GetSolidBrushFromDrawingColor(System.Drawing.Color dwgColor, byte transparency)
        {
            // The drawing colour's own alpha is dropped and replaced by transparency. For example,
            // ARGB (128,10,20,30) with 255 gives an opaque (255,10,20,30). Each call creates a new
            // brush.
            return new System.Windows.Media.SolidColorBrush(Color.FromArgb(transparency, dwgColor.R, dwgColor.G, dwgColor.B));
        }
        #endregion
    }
}
