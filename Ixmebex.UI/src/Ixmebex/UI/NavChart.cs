/*
 * Hosts a chart core (D2DChartCore) next to a side toolbar of mode buttons and a vertical zoom
 * slider, and keeps the buttons, slider and chart core in agreement. Toolbar clicks set the core's
 * InteractionMode, and the core's ZoomChangeEvent and UIInteractionCompleteEvent feed back into
 * the slider and the checked button. Job settings are saved and loaded through the core's own XML
 * methods, plus the last position of the properties window. Brightness comes in as a 0–1 level and
 * is turned into a brightening offset and a gamma. Those two values recolour every button border
 * and rebuild every icon from the resource images. Loading settings needs the core's IsInitialized
 * to be true, and the Load handler initialises the core.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ixmebex;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    public class NavChart : UserControl
    {
        /// <summary>
        /// The four constants below define two straight-line mappings: the 0–1 brightness level
        /// maps onto an offset from BrightnessDim to BrightnessBright, and that offset maps onto a
        /// gamma from GammaDim to GammaBright.
        /// </summary>
        private static readonly double BrightnessDim = -0.2;
        private static readonly double BrightnessBright = 0.2;
        private static readonly double GammaDim = 1.2;
        private static readonly double GammaBright = 0.2;

        private static readonly Color ButtonNormalBorderColor = Color.FromArgb(25, 90, 200);
        private static readonly Color ButtonPressedBorderColour = Color.FromArgb(123, 180, 240);
        private static readonly Color BarColor = Color.FromArgb(16, 40, 160);
        private static readonly Color LabelTextColour = Color.SteelBlue;
        private static readonly Color GroupBoxTextColour = Color.SkyBlue;

        /// <summary>
        /// Reads the icon bitmaps by name so that each icon can be redrawn with a gamma. It is
        /// released and cleared in Dispose.
        /// </summary>
        private ResourceManager m_ResourceManager;
        private ChartPropertiesForm m_PropertyForm;
        /// <summary>
        /// Remembers where the properties window last was, so it reopens in the same place. It is
        /// also written to and read from the job XML.
        /// </summary>
        private Point m_LastPropertyFormLocation = new Point(0, 0);

        /// <summary>
        /// Shows the orientation picker popup and raises PopupClosed, which applies the orientation
        /// the user chose.
        /// </summary>
        private readonly PopupWindowHelper m_PopupHelper = new PopupWindowHelper();

        /// <summary>
        /// m_Brightness is the level last passed to SetBrightness. m_CurrentAmountBrighter is the
        /// derived offset that every colour and gamma calculation reads, and it stays 0 until
        /// SetBrightness is first called.
        /// </summary>
        private double m_Brightness;
        private double m_CurrentAmountBrighter;

        private License m_Lc;
        private IUserTransactionLog m_Log;

        private IContainer components;
        private FlowLayoutPanel m_FlowLayoutPanel;
        private TouchScreenSlider m_SliderPad;
        private SimpleButton m_UIModeNormalButton;
        private SimpleButton m_UIModeMouseCoordinatesButton;
        private SimpleButton m_UIModeDrawRangeBearingButton;
        private SimpleButton m_UIModeAddWayPointButton;
        private SimpleButton m_UIModeMoveObjectButton;
        private SimpleButton m_UIModeAddRunLineTemplateButton;
        private SimpleButton m_PinnedOrientationButton;
        private SimpleButton m_ChartPropertiesButton;
        private ToolTip m_ToolTipHelp;
        private SimpleButton m_AutoScaleButton;
        private D2DChartCore m_ChartCore;
        private SimpleButton m_UIModeDrawRegionButton;

        public bool StickyMode { get; set; }

        private int m_maxSliderRange = 10000;
        /// <summary>
        /// Upper limit of the zoom slider range, shared with the chart core and the slider. The
        /// setter pushes the value to both only once the core exists. The constructor copies the
        /// default of 10000 into the core after InitializeComponent.
        /// </summary>
        public int MaxSliderRange
        {
            get{return m_maxSliderRange;}
            set
            {
                m_maxSliderRange = value;
                if (m_ChartCore != null)
                {
                    m_ChartCore.MaxSliderRange = value;
                    m_SliderPad.MaxSliderRange = value;
                }
            }
        }

        public IUserTransactionLog UserTransactionLog
        {
            get
            {
                return m_Log;
            }
            set
            {
                m_Log = value;
            }
        }

        public D2DChartCore ChartCore
        {
            get { return m_ChartCore; }
        }

        /// <summary>
        /// Builds the controls first, because every later line uses m_ChartCore and the toolbar
        /// fields that InitializeComponent creates.
        /// </summary>
        public NavChart()
        {
            InitializeComponent();

            m_Log = null;

            m_ChartCore.MaxSliderRange = MaxSliderRange;
            m_ChartCore.ZoomChangeEvent += m_ChartCore_ZoomChangeEvent;
            m_ChartCore.PinnedObjectChangedEvent += m_ChartCore_PinnedObjectChangedEvent;
            m_ChartCore.UIInteractionCompleteEvent += m_ChartCore_UIInteractionCompleteEvent;
            // LicenseManager.Validate throws a LicenseException when no valid license can be
            // granted, so construction stops here in that case. The returned license is disposed
            // in Dispose.
            m_Lc = LicenseManager.Validate(typeof(D2DChartCore), this);

            m_ResourceManager = new ResourceManager("Ixmebex.UI.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

            m_PopupHelper.PopupClosed += m_PopupHelper_PopupClosed;

            // Disabled controls do not raise mouse events or show their own tooltips, so the
            // toolbar panel tracks the mouse itself. This lets it explain why the orientation
            // button is disabled.
            m_FlowLayoutPanel.MouseMove += m_FlowLayoutPanel_MouseMove;
            m_FlowLayoutPanel.MouseLeave += m_FlowLayoutPanel_MouseLeave;

            // The region button starts off the toolbar. SetSimpleToolBar is the only shown place
            // that adds it back.
            m_FlowLayoutPanel.Controls.Remove(m_UIModeDrawRegionButton);
        }

        public void InjectGeodesyInterface( IGeodesyHelper geodesy )
        {
            m_ChartCore.InjectGeodesyInterface(geodesy);
        }

        /// <summary>
        /// Uses m_ToolTipHelp.Tag as the marker of the control this handler is currently showing a
        /// tooltip for. A non-null Tag stops the tooltip being shown again on every mouse move.
        /// Moving onto empty panel space, where GetChildAtPoint returns null, hides the tooltip and
        /// clears the marker.
        /// </summary>
        void m_FlowLayoutPanel_MouseMove(object sender, MouseEventArgs e)
        {
            Control parent = sender as Control;
            if (parent == null)
            {
                return;
            }
            Control c = parent.GetChildAtPoint(e.Location);
            if (c != null)
            {
                // Only the pinned orientation button gets this manual tooltip, and only while it
                // is visible and disabled. The -130 x offset places the text to the left of the
                // button.
                if (c.Visible && c.Enabled == false && c == m_PinnedOrientationButton && m_ToolTipHelp.Tag == null)
                {
                    string text = "Current Pinned Object\r\nhas no heading";
                    m_ToolTipHelp.Show(text, c, -130, 4);
                    m_ToolTipHelp.Tag = c;
                }
            }
            else
            {
                c = m_ToolTipHelp.Tag as Control;
                if (c != null)
                {
                    m_ToolTipHelp.Hide(c);
                    m_ToolTipHelp.Tag = null;
                }
            }
        }

        /// <summary>
        /// Leaving the panel clears the same Tag marker, so the tooltip can show again the next
        /// time the pointer enters.
        /// </summary>
        void m_FlowLayoutPanel_MouseLeave(object sender, EventArgs e)
        {
            Control c = m_ToolTipHelp.Tag as Control;
            if (c != null)
            {
                m_ToolTipHelp.Hide(c);
                m_ToolTipHelp.Tag = null;
            }
        }

        /// <summary>
        /// The license and the designer container are disposed only on an explicit Dispose call
        /// that has a container. The resource manager is released on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                if (m_Lc != null)
                {
                    m_Lc.Dispose();
                    m_Lc = null;
                }
                components.Dispose();
            }
            if (m_ResourceManager != null)
            {
                m_ResourceManager.ReleaseAllResources();
                m_ResourceManager = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Switches to a reduced layout with four buttons, a simple grid and no mini north-up
        /// symbol. The panel shrinks by six button heights, 6 × 40 = 240 pixels, so 409 becomes
        /// 169, which still holds four 42-pixel rows. The slider moves up by 240 and grows by 240,
        /// from 359 to 599, to fill the freed space. A second call would shrink the panel again.
        /// </summary>
        public void SetSimpleToolBar()
        {
            m_ChartCore.ShowMiniNorthUpSymbol = false;
            m_ChartCore.GridStyle = GridStyle.Simple;

            m_FlowLayoutPanel.Controls.Clear();
            m_FlowLayoutPanel.Controls.Add(m_UIModeNormalButton);
            m_FlowLayoutPanel.Controls.Add(m_UIModeDrawRegionButton);
            m_FlowLayoutPanel.Controls.Add(m_UIModeMoveObjectButton);
            m_FlowLayoutPanel.Controls.Add(m_UIModeMouseCoordinatesButton);
            m_FlowLayoutPanel.Height -= (6 * (m_PinnedOrientationButton.Height));
            m_SliderPad.Location = new Point(m_SliderPad.Location.X, m_SliderPad.Location.Y - (6 * (m_PinnedOrientationButton.Height)));
            m_SliderPad.Height += (6 * (m_PinnedOrientationButton.Height));
        }

        /// <summary>
        /// Adds a ChartCore child element holding the core's own settings, then stores the
        /// properties window location under the element passed in. Exceptions are traced and
        /// swallowed. If the core throws partway through, the ChartCore child may already have been
        /// appended, and the location is then not saved.
        /// </summary>
        public void SaveJobSpecifiXML(ref XmlDocument doc, ref XmlElement element)
        {
            if (element == null) { return; }

            if (m_ChartCore != null)
            {
                try
                {
                    XmlElement chartCoreElement = doc.CreateElement("ChartCore");
                    element.AppendChild(chartCoreElement);
                    m_ChartCore.SaveJobSpecifiXML(ref doc, ref chartCoreElement);
                    XMLHelper.SavePoint(ref doc, ref element, "ChartPropertyFormLocation", m_LastPropertyFormLocation);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Exception Saving NavChart: \r\n" + ex);
                }
            }
        }

        /// <summary>
        /// Returns false when the element is null, or when the core is missing or not yet
        /// initialised. Otherwise it returns the core's own load result. A missing ChartCore child
        /// is passed to the core as null.
        /// </summary>
        public bool LoadJobSpecificXML(XmlElement element, bool bLogEventIfAttributeNotPresent)
        {
            if (element == null)
            {
                return false;
            }

            bool loadSuccess = false;
                
            if (m_ChartCore != null && m_ChartCore.IsInitialized)
            {
                try
                {
                    XmlElement chartCoreElement = element.SelectSingleNode("ChartCore") as XmlElement;
                    loadSuccess = m_ChartCore.LoadJobSpecificXML(chartCoreElement, ProductSettings.SupportsRadarChartOnly,
                        bLogEventIfAttributeNotPresent);
                    // The location falls back to (0, 0) when it is absent from the XML.
                    m_LastPropertyFormLocation = XMLHelper.LoadPoint(element, "ChartPropertyFormLocation", new Point(0, 0));
                    // Loading may change the interaction mode and orientation inside the core, so
                    // the toolbar state is rebuilt from the core instead of being read from the
                    // XML again.
                    m_UIModeNormalButton.Checked = m_ChartCore.InteractionMode == UIMode.Normal;
                    m_UIModeDrawRangeBearingButton.Checked = m_ChartCore.InteractionMode == UIMode.RangeBearing;
                    m_UIModeAddWayPointButton.Checked = m_ChartCore.InteractionMode == UIMode.AddWayPoint;
                    m_UIModeMoveObjectButton.Checked = m_ChartCore.InteractionMode == UIMode.MoveObject;
                    m_UIModeDrawRegionButton.Checked = m_ChartCore.InteractionMode == UIMode.DrawRegion;
                    m_UIModeAddRunLineTemplateButton.Checked = m_ChartCore.InteractionMode == UIMode.AddRunLine;
                    m_UIModeMouseCoordinatesButton.Checked = m_ChartCore.InteractionMode == UIMode.MouseCoords;
                    ChartOrientation orientation = m_ChartCore.ChartOrientation;
                    m_PinnedOrientationButton.Image = GetImageForPinnedOrientation(orientation);
                    // Sends the core's current scale through the zoom handler as if a zoom had
                    // happened. This moves the slider to match the loaded scale. The zoom point is
                    // not used by that handler.
                    m_ChartCore_ZoomChangeEvent(new Point(0, 0), m_ChartCore.PixelsPerUnit);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Exception Loading NavChart: \r\n" + ex);
                }
            }

            return loadSuccess;
        }

        public Double GetBrightness()
        {
            return m_Brightness;
        }

        /// <summary>
        /// The level is mapped linearly: offset = -0.2 + 0.4 × brightness. So 0 gives -0.2, 0.5
        /// gives 0.0 and 1 gives 0.2. The level is not clamped, so 2 gives 0.6. The offset must be
        /// stored before GetCurrentGamma and the colour calls, because they all read
        /// m_CurrentAmountBrighter.
        /// </summary>
        public void SetBrightness(Double brightness)
        {
            m_Brightness = brightness;
            m_CurrentAmountBrighter = BrightnessDim + ((BrightnessBright - BrightnessDim) * (brightness - 0) / (1 - 0));

            // Set the gamma appropriate to the brightness level such that the graphic colours do not glitch at low brightness levels.
            float gamma = GetCurrentGamma();

            m_UIModeNormalButton.Image = GetImage("Hand24x24", gamma);
            m_UIModeAddRunLineTemplateButton.Image = GetImage("RunLine24x24", gamma);
            m_UIModeAddWayPointButton.Image = GetImage("WPa24x24", gamma);
            m_UIModeMoveObjectButton.Image = GetImage("Move24x24", gamma);
            m_UIModeDrawRegionButton.Image = GetImage("DrawRegion24x24", gamma);
            m_UIModeDrawRangeBearingButton.Image = GetImage("Ruler24x24", gamma);
            m_UIModeMouseCoordinatesButton.Image = GetImage("MousePosition24x24", gamma);
            m_ChartPropertiesButton.Image = GetImage("ChartProp24x24", gamma);
            m_AutoScaleButton.Image = GetImage("AutoScale24x24", gamma);

            // MyCheckBox and MyRadioButton images are set through the type names rather than
            // through instances, so these images are shared by every check box and radio button
            // that uses them.
            MyCheckBox.CheckedImage = GetImage("CheckboxLarge_Checked20x20", gamma);
            MyCheckBox.CheckedDisabledImage = GetImage("CheckboxLarge_Checked20x20_Disabled", gamma);
            MyCheckBox.UnCheckedImage = GetImage("CheckboxLarge_UnChecked20x20", gamma);
            MyCheckBox.UnCheckedDisabledImage = GetImage("CheckboxLarge_UnChecked20x20_Disabled", gamma);

            MyRadioButton.CheckedImage = GetImage("RadioButtonLarge_Checked20x20", gamma);
            MyRadioButton.CheckedDisabledImage = GetImage("RadioButtonLarge_Checked20x20_Disabled", gamma);
            MyRadioButton.UnCheckedImage = GetImage("RadioButtonLarge_UnChecked20x20", gamma);
            MyRadioButton.UnCheckedDisabledImage = GetImage("RadioButtonLarge_UnChecked20x20_Disabled", gamma);

                // The orientation icon is rebuilt from the core's current orientation so that it
                // picks up the new gamma.
                m_PinnedOrientationButton.Image = GetImageForPinnedOrientation(m_ChartCore.ChartOrientation);

                m_UIModeNormalButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeNormalButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeAddRunLineTemplateButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeAddRunLineTemplateButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeAddWayPointButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeAddWayPointButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeMoveObjectButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeMoveObjectButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeDrawRegionButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeDrawRegionButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeDrawRangeBearingButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeDrawRangeBearingButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_UIModeMouseCoordinatesButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_UIModeMouseCoordinatesButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_AutoScaleButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_AutoScaleButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_ChartPropertiesButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_ChartPropertiesButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_PinnedOrientationButton.ButtonNormalBorderColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_PinnedOrientationButton.ButtonPressedBorderColour = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);

                m_SliderPad.ButtonColourActive = Utilities.GetBrightenedColor(ButtonPressedBorderColour, m_CurrentAmountBrighter);
                // The inactive button colour, range text and label are all given the same
                // brightened normal border colour in one chained assignment.
                m_SliderPad.ButtonColourInActive = m_SliderPad.SliderRangeColour = m_SliderPad.SliderLabelColour = Utilities.GetBrightenedColor(ButtonNormalBorderColor, m_CurrentAmountBrighter);
                m_SliderPad.BarColour = Utilities.GetBrightenedColor(BarColor, m_CurrentAmountBrighter);

                // An open properties window is recoloured straight away. A window opened later
                // picks up the same colours in m_ChartPropertiesButton_Click.
                if(m_PropertyForm != null)
                {
                    m_PropertyForm.TextColor = Utilities.GetBrightenedColor(LabelTextColour, m_CurrentAmountBrighter);
                    m_PropertyForm.GroupTextColor = Utilities.GetBrightenedColor(GroupBoxTextColour, m_CurrentAmountBrighter);
                    m_PropertyForm.BackgroundColor = this.BackColor;
                }

                // The core receives the offset, not the 0–1 level.
                m_ChartCore.SetBrightness(m_CurrentAmountBrighter);
            }
        
        /// <summary>
        /// Only opens the properties window. When it is already open, nothing happens, because
        /// calling the click handler while the button is checked would close it.
        /// </summary>
        public void ShowChartProperties()
        {
            if (m_ChartPropertiesButton.Checked == false )
            {
                m_ChartPropertiesButton_Click(null, null);
            }
        }

        /// <summary>
        /// Initialises the core before selecting Normal mode, so the mode is set on an initialised
        /// core. The properties window's default location is this control's position converted to
        /// screen coordinates through the parent form.
        /// </summary>
        private void NavChart_Load(object sender, EventArgs e)
        {
            m_ChartCore.Initialize();
            m_UIModeNormalButton_Click(null,null);
            if (this.ParentForm != null)
            {
                m_LastPropertyFormLocation = this.ParentForm.PointToScreen(this.Location);
            }
        }

        /// <summary>
        /// ChartOrientation.Undefined from the popup means no choice was made, so the chart and
        /// icon are left unchanged. Popups of any other type are ignored.
        /// </summary>
        void m_PopupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
        {
            PopupOrientationsConfirmForm confirmForm = e.Popup as PopupOrientationsConfirmForm;
            if (confirmForm != null)
            {
                if (confirmForm.SelectedVesselOrientation != ChartOrientation.Undefined)
                {
                    m_ChartCore.ChartOrientation = confirmForm.SelectedVesselOrientation;
                    m_PinnedOrientationButton.Image = GetImageForPinnedOrientation(confirmForm.SelectedVesselOrientation);
                }
            }
        }

        /// <summary>
        /// Maps the brightening offset onto gamma: gamma = 1.2 − 2.5 × (offset + 0.2). An offset of
        /// -0.2 gives 1.2, 0.0 gives 0.7 and 0.2 gives 0.2. A level of 1.5 gives offset 0.4 and
        /// gamma −0.3, which the clamp below raises to 0.001.
        /// </summary>
        private float GetCurrentGamma()
        {
            float gamma = (float)(GammaDim + ((GammaBright - GammaDim) * (m_CurrentAmountBrighter - BrightnessDim) / (BrightnessBright - BrightnessDim)));

            // Trim the gamma to a minimum of 0.001 (0 == no image!)
            if (gamma < 0.001f)
            {
                gamma = 0.001f;
            }
            return gamma;
        }

        /// <summary>
        /// Undefined, and any value not listed, falls back to the north-up icon. So the button
        /// always gets an icon as long as the resource exists.
        /// </summary>
        private Image GetImageForPinnedOrientation(ChartOrientation orientation)
        {
            // Set the gamma appropriate to the brightness level such that the graphic colours do not glitch at low brightness levels.
            float gamma = GetCurrentGamma();

            Image image = null;
            switch (orientation)
            {
                case ChartOrientation.Undefined:
                case ChartOrientation.NorthUp:
                default:
                    {
                        image = GetImage("NorthUpOff24x24", gamma);
                        break;
                    }
                case ChartOrientation.ShipBowUp:
                    {
                        image = GetImage("BowUpOff24x24", gamma);
                        break;
                    }
                case ChartOrientation.ShipSternUp:
                    {
                        image = GetImage("SternUpOff24x24", gamma);
                        break;
                    }
            }
            return image;
        }

        /// <summary>
        /// Returns null when the resource name is not found or is not an Image, because ApplyGamma
        /// passes null through.
        /// </summary>
        private Image GetImage(string name, float gamma)
        {
            using (Image image = m_ResourceManager.GetObject(name) as Image)
            {
                return ApplyGamma(image, gamma);
            }
        }

        /// <summary>
        /// Redraws the source onto a new bitmap of the same size and pixel format, with a gamma
        /// correction applied by ImageAttributes. Each call makes a new bitmap, so every brightness
        /// change replaces all icon images.
        /// </summary>
        private Image ApplyGamma(Image image, float gamma)
        {
            Image gammaImage = null;

            if (image != null)
            {
                gammaImage = new Bitmap(image.Width, image.Height, image.PixelFormat);
                ImageAttributes imageAttributes = new ImageAttributes();
                // This floor is lower than the 0.001 floor in GetCurrentGamma, so it only matters
                // for values passed in from elsewhere.
                if (gamma <= 0.000000001f)
                {
                    gamma = 0.000000001f;
                }
                imageAttributes.SetGamma(gamma);
                Graphics graphics = Graphics.FromImage(gammaImage);
                var imageRectangle = new Rectangle(0, 0, image.Width, image.Height);
                graphics.DrawImage(image, imageRectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
                graphics.Dispose();
                imageAttributes.Dispose();
            }
            return gammaImage;
        }

        /// <summary>
        /// Also hides the timed hint shown over the chart core, so switching modes removes the
        /// previous mode's instruction.
        /// </summary>
        private void UnCheckAllButtons()
        {
            m_UIModeNormalButton.Checked = false;
            m_UIModeDrawRangeBearingButton.Checked = false;
            m_UIModeAddWayPointButton.Checked = false;
            m_UIModeMoveObjectButton.Checked = false;
            m_UIModeDrawRegionButton.Checked = false;
            m_UIModeAddRunLineTemplateButton.Checked = false;
            m_UIModeMouseCoordinatesButton.Checked = false;
            m_ToolTipHelp.Hide(m_ChartCore);
        }

        /// <summary>
        /// Normal mode is always set, even if it is already active. Every other mode button falls
        /// back to it when clicked a second time.
        /// </summary>
        private void m_UIModeNormalButton_Click(object sender, EventArgs e)
        {
            UnCheckAllButtons();
            m_ChartCore.InteractionMode = UIMode.Normal;
            m_UIModeNormalButton.Checked = true;
        }

        /// <summary>
        /// The mode buttons work as toggles: clicking the active mode returns to Normal. The hint
        /// is placed 200 pixels left of the chart core's right edge, at the top, for 3000 ms. With
        /// a chart 970 pixels wide, it appears at x = 770.
        /// </summary>
        private void m_UIModeDrawRangeBearingButton_Click( object sender, EventArgs e )
        {
            if ( m_ChartCore.InteractionMode != UIMode.RangeBearing )
            {
                UnCheckAllButtons();
                m_UIModeDrawRangeBearingButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.RangeBearing;
                Point pos = new Point( m_ChartCore.Size.Width - 200, 0 );
                m_ToolTipHelp.Show("\n  Click and Drag Range line \n   between two objects.   \n\n", m_ChartCore, pos, 3000 );
            }
            else
            {
                m_UIModeNormalButton_Click( null, null );
            }
        }

        /// <summary>
        /// Follows the same toggle pattern as the range/bearing button, with its own hint text.
        /// </summary>
        private void m_UIModeAddWayPointButton_Click(object sender, EventArgs e)
        {
            if ( m_ChartCore.InteractionMode != UIMode.AddWayPoint )
            {
                UnCheckAllButtons();
                m_UIModeAddWayPointButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.AddWayPoint;
                Point pos = new Point( m_ChartCore.Size.Width - 200, 0 );
                m_ToolTipHelp.Show("\n  Click to add new Way Point \n    under cursor.\n\n", m_ChartCore, pos, 3000 );
            }
            else
            {
                m_UIModeNormalButton_Click( null, null );
            }
        }

        /// <summary>
        /// Follows the same toggle pattern. The core is put in MoveObject mode.
        /// </summary>
        private void m_UIModeMoveObjectButton_Click(object sender, EventArgs e)
        {
            if ( m_ChartCore.InteractionMode != UIMode.MoveObject )
            {
                UnCheckAllButtons();
                m_UIModeMoveObjectButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.MoveObject;
                Point pos = new Point( m_ChartCore.Size.Width - 200, 0 );
                m_ToolTipHelp.Show("\n  Click and Drag Way Point.\n\n", m_ChartCore, pos, 3000);
            }
            else
            {
                m_UIModeNormalButton_Click( null, null );
            }
        }

        /// <summary>
        /// Follows the same toggle pattern, for DrawRegion mode.
        /// </summary>
        private void m_UIModeDrawRegionButton_Click(object sender, EventArgs e)
        {
            if ( m_ChartCore.InteractionMode != UIMode.DrawRegion )
            {
                UnCheckAllButtons();
                m_UIModeDrawRegionButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.DrawRegion;
                Point pos = new Point(m_ChartCore.Size.Width - 200, 0);
                m_ToolTipHelp.Show("\n  Click and Drag to draw region.\n\n", m_ChartCore, pos, 3000);
            }
            else
            {
                m_UIModeNormalButton_Click(null, null);
            }
        }

        /// <summary>
        /// Follows the same toggle pattern, for AddRunLine mode.
        /// </summary>
        private void m_UIModeAddRunLineTemplateButton_Click(object sender, EventArgs e)
        {
            if ( m_ChartCore.InteractionMode != UIMode.AddRunLine )
            {
                UnCheckAllButtons();
                m_UIModeAddRunLineTemplateButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.AddRunLine;
                Point pos = new Point(m_ChartCore.Size.Width - 200, 0);
                m_ToolTipHelp.Show("\n  Click and Drag RunLine over \n    Way Point or Beacon.\n\n", m_ChartCore, pos, 3000 );
            }
            else
            {
                m_UIModeNormalButton_Click( null, null );
            }
        }

        /// <summary>
        /// Follows the same toggle pattern, but shows no hint tooltip.
        /// </summary>
        private void m_UIModeMouseCoordinatesButton_Click(object sender, EventArgs e)
        {
            if ( m_ChartCore.InteractionMode != UIMode.MouseCoords )
            {
                UnCheckAllButtons();
                m_UIModeMouseCoordinatesButton.Checked = true;
                m_ChartCore.InteractionMode = UIMode.MouseCoords;
            }
            else
            {
                m_UIModeNormalButton_Click( null, null );
            }
        }

        /// <summary>
        /// Fills the popup's three buttons so that ButtonC always carries the current orientation
        /// and ButtonA and ButtonB carry the other two. Each button's Tag holds the orientation it
        /// selects. For an orientation not listed, such as Undefined, the buttons are left as the
        /// popup created them.
        /// </summary>
        private void m_PinnedOrientationButton_Click(object sender, EventArgs e)
        {
            PopupOrientationsConfirmForm popup = new PopupOrientationsConfirmForm();
            ChartOrientation currentOrientation = m_ChartCore.ChartOrientation;
            Image imageNorthUp = GetImageForPinnedOrientation(ChartOrientation.NorthUp);
            Image imageBowUp = GetImageForPinnedOrientation(ChartOrientation.ShipBowUp);
            Image imageSternUp = GetImageForPinnedOrientation(ChartOrientation.ShipSternUp);
            switch (currentOrientation)
            {
                case ChartOrientation.NorthUp:
                    {
                        popup.ButtonA.Tag = ChartOrientation.ShipBowUp;
                        popup.ButtonA.Image = imageBowUp;
                        popup.ButtonB.Tag = ChartOrientation.ShipSternUp;
                        popup.ButtonB.Image = imageSternUp;
                        popup.ButtonC.Tag = ChartOrientation.NorthUp;
                        popup.ButtonC.Image = imageNorthUp;
                        break;
                    }
                case ChartOrientation.ShipBowUp:
                    {
                        popup.ButtonA.Tag = ChartOrientation.NorthUp;
                        popup.ButtonA.Image = imageNorthUp;
                        popup.ButtonB.Tag = ChartOrientation.ShipSternUp;
                        popup.ButtonB.Image = imageSternUp;
                        popup.ButtonC.Tag = ChartOrientation.ShipBowUp;
                        popup.ButtonC.Image = imageBowUp;
                        break;
                    }
                case ChartOrientation.ShipSternUp:
                    {
                        popup.ButtonA.Tag = ChartOrientation.NorthUp;
                        popup.ButtonA.Image = imageNorthUp;
                        popup.ButtonB.Tag = ChartOrientation.ShipBowUp;
                        popup.ButtonB.Image = imageBowUp;
                        popup.ButtonC.Tag = ChartOrientation.ShipSternUp;
                        popup.ButtonC.Image = imageSternUp;
                        break;
                    }
            }
            popup.OriginatingButton = m_PinnedOrientationButton;
            Size size = new Size(popup.ClientSize.Width, popup.ClientSize.Height);
            // Have the popup positioned so that it appears to flip over the button, this requires the
            // co-operation of callers of the popup as the popup automatically flips up (by default) if 
            // it cannot fit below the relevant pop location.
            Point pos = m_PinnedOrientationButton.PointToScreen(new Point(0, 0));
            // Moves the popup left by its width minus ButtonC's width minus 1. The popup's right
            // edge then lies ButtonC-width + 1 pixels to the right of the button's left edge. For
            // example, a 150-pixel popup with a 50-pixel ButtonC moves left by 99 pixels. The
            // 4-pixel lift offsets the popup vertically.
            pos.X -= size.Width - popup.ButtonC.Width - 1;
            pos.Y -= 4;

            m_PopupHelper.ShowPopup(this, popup, pos);
        }

		/// <summary>
		/// The core decides the extent. The slider follows through the core's ZoomChangeEvent.
		/// </summary>
		private void m_AutoScaleButton_Click(object sender, EventArgs e)
		{
			m_ChartCore.ZoomToFit();
		}

		/// <summary>
		/// The button's Checked state decides whether to open or close the window. Close must run
		/// before m_PropertyForm is set to null, because the FormClosing handler reads
		/// m_PropertyForm.Location. That handler also clears the field, so the null assignment
		/// after it repeats that step.
		/// </summary>
		private void m_ChartPropertiesButton_Click(object sender, EventArgs e)
		{
			if (m_ChartPropertiesButton.Checked)
			{
                if (m_PropertyForm != null)
                {
                    if (m_Log != null)
                    {
                        m_Log.LogUserTransaction("Chart Properties Closed");
                    }
                    m_PropertyForm.Close();
                    m_PropertyForm = null;
                }
                m_ChartPropertiesButton.Checked = false;
			}
			else
			{
                if (m_Log != null)
                {
                    m_Log.LogUserTransaction("Chart Properties Opened");
                }
                m_PropertyForm = new ChartPropertiesForm();
                m_PropertyForm.FormClosing += m_PropertyForm_FormClosing;
                // Owner is the parent form, which may be null if this control is not yet on a
                // form.
                m_PropertyForm.Owner = this.ParentForm;
                m_PropertyForm.Location = m_LastPropertyFormLocation;
                m_PropertyForm.TextColor = Utilities.GetBrightenedColor(LabelTextColour, m_CurrentAmountBrighter);
                m_PropertyForm.GroupTextColor = Utilities.GetBrightenedColor(GroupBoxTextColour, m_CurrentAmountBrighter);
                m_PropertyForm.BackgroundColor = this.BackColor;
                m_PropertyForm.ChartCore = m_ChartCore;
                m_PropertyForm.NavChart = this;
                m_PropertyForm.Show();
                m_ChartPropertiesButton.Checked = true;
			}
		}

        /// <summary>
        /// Runs both when the button closes the window and when the user closes the window
        /// directly. In both cases the button becomes unchecked and the location is kept for the
        /// next opening.
        /// </summary>
        private void m_PropertyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_LastPropertyFormLocation = m_PropertyForm.Location;
            m_PropertyForm = null;
            m_ChartPropertiesButton.Checked = false;
        }

        /// <summary>
        /// The slider range is the distance shown across the chart's shorter side. With a 970 × 768
        /// chart and a range of 20, the scale is 768 / 20 = 38.4 pixels per unit. The zoom is
        /// always centred on the chart's middle, (485, 384).
        /// </summary>
        private void m_SliderPad_SliderMoved(object sender, TouchScreenSliderEventArgs e)
        {
            double currSliderRange = m_SliderPad.SliderRange;

            Size formSize = this.m_ChartCore.ClientSize;
            // Zoom Range is small end of form (e.g. 20m to 10km)
            float ppu = formSize.Width > formSize.Height ? (float)(formSize.Height / currSliderRange) : (float)(formSize.Width / currSliderRange);

            // Always zoom about centre of form
            Point centralPt = new Point(formSize.Width / 2, formSize.Height / 2);

            m_ChartCore.ZoomAtPoint( centralPt, ppu );
        }

        /// <summary>
        /// Does the opposite of the slider handler: range = shorter side / pixels per unit, so 768
        /// / 38.4 = 20. The result is clamped to between 1 and MaxSliderRange. At 1000 pixels per
        /// unit the raw value 0.768 becomes 1, and at 0.01 pixels per unit the raw value 76800
        /// becomes 10000 with the default maximum.
        /// </summary>
        private void m_ChartCore_ZoomChangeEvent(Point zoomPoint, float pixelsPerUnits)
        {
            Size formSize = this.m_ChartCore.ClientSize;
            // Zoom Range is small end of form (e.g. 20m to 10km)
            double currSliderRange = formSize.Width > formSize.Height ? (formSize.Height / pixelsPerUnits) : (formSize.Width / pixelsPerUnits);

            if (currSliderRange < 1.0)
            {
                currSliderRange = 1.0;
            }
            else if (currSliderRange > MaxSliderRange)
            {
                currSliderRange = MaxSliderRange;
            }
            
            m_SliderPad.SliderRange = currSliderRange;
        }

        private void m_ChartCore_PinnedObjectChangedEvent(long uid, ObjectType objectType)
        {
        }

        /// <summary>
        /// Unless StickyMode is set, finishing one interaction returns the toolbar and core to
        /// Normal mode, so each tool applies once per click.
        /// </summary>
        private void m_ChartCore_UIInteractionCompleteEvent(UIMode interactionCompleted)
        {
            if( this.StickyMode == false )
            {
                m_UIModeNormalButton_Click(null, null);
            }
        }

        /// <summary>
        /// Lays out a 1024 × 768 control. The chart core takes the left 970 pixels and is anchored
        /// on all sides. The toolbar panel sits at x = 970 from the top and is 409 pixels tall. The
        /// zoom slider lies below it from y = 409. The chart properties button has a 32-pixel top
        /// margin that separates it from the mode buttons. Only some buttons are given hover
        /// tooltips.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavChart));
			this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_ToolTipHelp = new System.Windows.Forms.ToolTip(this.components);
			this.m_ChartCore = new Ixmebex.UI.D2DChartCore(this.components);
			this.m_SliderPad = new Ixmebex.UI.TouchScreenSlider();
			this.m_UIModeNormalButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeDrawRegionButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeDrawRangeBearingButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeAddWayPointButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeMoveObjectButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeMouseCoordinatesButton = new Ixmebex.UI.SimpleButton();
			this.m_UIModeAddRunLineTemplateButton = new Ixmebex.UI.SimpleButton();
			this.m_ChartPropertiesButton = new Ixmebex.UI.SimpleButton();
			this.m_PinnedOrientationButton = new Ixmebex.UI.SimpleButton();
			this.m_AutoScaleButton = new Ixmebex.UI.SimpleButton();
			this.m_FlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_FlowLayoutPanel
			// 
			this.m_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeNormalButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeDrawRegionButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeDrawRangeBearingButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeAddWayPointButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeMoveObjectButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeMouseCoordinatesButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_UIModeAddRunLineTemplateButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_ChartPropertiesButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_PinnedOrientationButton);
			this.m_FlowLayoutPanel.Controls.Add(this.m_AutoScaleButton);
			this.m_FlowLayoutPanel.Location = new System.Drawing.Point(970, 0);
			this.m_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
			this.m_FlowLayoutPanel.Size = new System.Drawing.Size(54, 409);
			this.m_FlowLayoutPanel.TabIndex = 1;
			// 
			// m_ToolTipHelp
			// 
			this.m_ToolTipHelp.AutoPopDelay = 2000;
			this.m_ToolTipHelp.InitialDelay = 0;
			this.m_ToolTipHelp.ReshowDelay = 0;
			this.m_ToolTipHelp.ShowAlways = true;
			this.m_ToolTipHelp.UseAnimation = false;
			// 
			// m_ChartCore
			// 
			this.m_ChartCore.AllowPanning = true;
			this.m_ChartCore.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ChartCore.Bannermessage = "";
			this.m_ChartCore.BottomLeftData = "";
			this.m_ChartCore.BottomLeftInfoTextDataFontHeight = 48F;
			this.m_ChartCore.BottomLeftInfoTextLabelFontHeight = 18F;
			this.m_ChartCore.BottomLeftLabel = "";
			this.m_ChartCore.BottomRightData = "";
			this.m_ChartCore.BottomRightInfoTextDataFontHeight = 48F;
			this.m_ChartCore.BottomRightInfoTextLabelFontHeight = 18F;
			this.m_ChartCore.BottomRightLabel = "";
			this.m_ChartCore.ChartOrientation = Ixmebex.UI.ChartOrientation.NorthUp;
			this.m_ChartCore.GridStyle = Ixmebex.UI.GridStyle.Full;
			this.m_ChartCore.HighQualityRendering = true;
			this.m_ChartCore.InteractionMode = Ixmebex.UI.UIMode.Normal;
			this.m_ChartCore.Location = new System.Drawing.Point(0, 0);
			this.m_ChartCore.MaximumHistoryForAllObjects = 200;
			this.m_ChartCore.Name = "m_ChartCore";
            this.m_ChartCore.PinnedObject = -1;
			this.m_ChartCore.SelectedRunLineCount = 8;
			this.m_ChartCore.SelectedRunLineSpacingMetres = 20D;
            this.m_ChartCore.SelectedRunLineType = RunLineType.Standard;
			this.m_ChartCore.ShowAcousticPaths = true;
			this.m_ChartCore.ShowAnimatedAcousticPaths = true;
			this.m_ChartCore.ShowBackdrop = true;
			this.m_ChartCore.ShowBannerMessage = true;
			this.m_ChartCore.ShowBeaconLabels = true;
			this.m_ChartCore.ShowCalibratingBeaconAnimation = true;
			this.m_ChartCore.ShowCourseMadeGoodArrows = false;
			this.m_ChartCore.ShowCurvedAcousticPaths = false;
			this.m_ChartCore.ShowErrorEllipses = true;
			this.m_ChartCore.ShowHeadingArrows = true;
			this.m_ChartCore.ShowHistory = true;
			this.m_ChartCore.ShowInfoText = true;
			this.m_ChartCore.ShowMiniNorthUpSymbol = true;
			this.m_ChartCore.ShowPolarCompassRing = false;
			this.m_ChartCore.ShowPolarGrid = false;
			this.m_ChartCore.ShowPolarNSEWAxes = false;
			this.m_ChartCore.ShowPulsedAcousticPaths = true;
			this.m_ChartCore.ShowRangeBearingLargeFont = false;
			this.m_ChartCore.ShowRangeBearingLines = true;
			this.m_ChartCore.ShowRawAcousticPositions = false;
			this.m_ChartCore.ShowRunLines = true;
			this.m_ChartCore.ShowVehicleReferencePointLabels = true;
			this.m_ChartCore.ShowVehicleReferencePoints = true;
			this.m_ChartCore.ShowWatchCircles = true;
			this.m_ChartCore.ShowWayPointLabels = true;
			this.m_ChartCore.ShowWayPoints = true;
			this.m_ChartCore.Size = new System.Drawing.Size(970, 768);
			this.m_ChartCore.TabIndex = 3;
			this.m_ChartCore.TopLeftData = "";
			this.m_ChartCore.TopLeftInfoTextDataFontHeight = 48F;
			this.m_ChartCore.TopLeftInfoTextLabelFontHeight = 18F;
			this.m_ChartCore.TopLeftLabel = "";
			this.m_ChartCore.TopRightData = "";
			this.m_ChartCore.TopRightInfoTextDataFontHeight = 48F;
			this.m_ChartCore.TopRightInfoTextLabelFontHeight = 18F;
			this.m_ChartCore.TopRightLabel = "";
			this.m_ChartCore.Unit = Ixmebex.UI.Unit.IntlNauticalMiles;
			this.m_ChartCore.ZoomToFitDistanceRelativeToPinnedObject = 7500D;
			// 
			// m_SliderPad
			// 
			this.m_SliderPad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SliderPad.BackColor = System.Drawing.Color.Black;
			this.m_SliderPad.BarColour = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(25)))), ((int)(((byte)(80)))));
			this.m_SliderPad.BarWidth = 13;
			this.m_SliderPad.ButtonColourActive = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_SliderPad.ButtonColourInActive = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_SliderPad.ButtonSize = new System.Drawing.Size(46, 36);
			this.m_SliderPad.ForeColor = System.Drawing.Color.Black;
			this.m_SliderPad.Horizontal = false;
			this.m_SliderPad.Location = new System.Drawing.Point(970, 409);
			this.m_SliderPad.Margin = new System.Windows.Forms.Padding(0);
			this.m_SliderPad.Name = "m_SliderPad";
			this.m_SliderPad.Size = new System.Drawing.Size(49, 359);
			this.m_SliderPad.SliderBorderColour = System.Drawing.Color.Red;
			this.m_SliderPad.SliderBorderVisible = false;
			this.m_SliderPad.SliderBorderWidth = 2F;
			this.m_SliderPad.SliderButtonBorderWidth = 2F;
			this.m_SliderPad.SliderEnabled = true;
			this.m_SliderPad.SliderLabel = "Zoom";
			this.m_SliderPad.SliderLabelColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_SliderPad.SliderLabelFont = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.m_SliderPad.SliderPosition = 0.16462295099833182D;
			this.m_SliderPad.SliderRange = 20D;
			this.m_SliderPad.SliderRangeColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_SliderPad.SliderRangeFont = null;
			this.m_SliderPad.SliderRangeUnits = Ixmebex.UI.DistanceUnits.Metres;
			this.m_SliderPad.SliderRangeUnitsFont = null;
			this.m_SliderPad.SliderRangeVisible = false;
			this.m_SliderPad.TabIndex = 2;
			this.m_SliderPad.SliderMoved += new Ixmebex.UI.TouchScreenSlider.TouchScreenSliderMove(this.m_SliderPad_SliderMoved);
			// 
			// m_UIModeNormalButton
			// 
			this.m_UIModeNormalButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeNormalButton.BorderWidth = 2;
			this.m_UIModeNormalButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeNormalButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeNormalButton.Checked = false;
			this.m_UIModeNormalButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeNormalButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeNormalButton.HideImageWhenDisabled = false;
			this.m_UIModeNormalButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeNormalButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeNormalButton.Image")));
			this.m_UIModeNormalButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeNormalButton.InsideBorderMargin = 2;
			this.m_UIModeNormalButton.Label = "";
			this.m_UIModeNormalButton.Location = new System.Drawing.Point(1, 1);
			this.m_UIModeNormalButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeNormalButton.Name = "m_UIModeNormalButton";
			this.m_UIModeNormalButton.PressShift = 2;
			this.m_UIModeNormalButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeNormalButton.TabIndex = 0;
			this.m_UIModeNormalButton.TabStop = false;
			this.m_UIModeNormalButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeNormalButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeNormalButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeNormalButton, "Normal / Pan");
			this.m_UIModeNormalButton.UseButtonPressedBorderColour = true;
			this.m_UIModeNormalButton.VerticalTextShift = 0;
			this.m_UIModeNormalButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeNormalButton_Click);
			// 
			// m_UIModeDrawRegionButton
			// 
			this.m_UIModeDrawRegionButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeDrawRegionButton.BorderWidth = 2;
			this.m_UIModeDrawRegionButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeDrawRegionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeDrawRegionButton.Checked = false;
			this.m_UIModeDrawRegionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeDrawRegionButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeDrawRegionButton.HideImageWhenDisabled = false;
			this.m_UIModeDrawRegionButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeDrawRegionButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeDrawRegionButton.Image")));
			this.m_UIModeDrawRegionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeDrawRegionButton.InsideBorderMargin = 2;
			this.m_UIModeDrawRegionButton.Label = "";
			this.m_UIModeDrawRegionButton.Location = new System.Drawing.Point(1, 43);
			this.m_UIModeDrawRegionButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeDrawRegionButton.Name = "m_UIModeDrawRegionButton";
			this.m_UIModeDrawRegionButton.PressShift = 2;
			this.m_UIModeDrawRegionButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeDrawRegionButton.TabIndex = 0;
			this.m_UIModeDrawRegionButton.TabStop = false;
			this.m_UIModeDrawRegionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeDrawRegionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeDrawRegionButton.Toggle = false;
			this.m_UIModeDrawRegionButton.UseButtonPressedBorderColour = true;
			this.m_UIModeDrawRegionButton.VerticalTextShift = 0;
			this.m_UIModeDrawRegionButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeDrawRegionButton_Click);
			// 
			// m_UIModeDrawRangeBearingButton
			// 
			this.m_UIModeDrawRangeBearingButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeDrawRangeBearingButton.BorderWidth = 2;
			this.m_UIModeDrawRangeBearingButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeDrawRangeBearingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeDrawRangeBearingButton.Checked = false;
			this.m_UIModeDrawRangeBearingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeDrawRangeBearingButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeDrawRangeBearingButton.HideImageWhenDisabled = false;
			this.m_UIModeDrawRangeBearingButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeDrawRangeBearingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeDrawRangeBearingButton.Image")));
			this.m_UIModeDrawRangeBearingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeDrawRangeBearingButton.InsideBorderMargin = 2;
			this.m_UIModeDrawRangeBearingButton.Label = "";
			this.m_UIModeDrawRangeBearingButton.Location = new System.Drawing.Point(1, 85);
			this.m_UIModeDrawRangeBearingButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeDrawRangeBearingButton.Name = "m_UIModeDrawRangeBearingButton";
			this.m_UIModeDrawRangeBearingButton.PressShift = 2;
			this.m_UIModeDrawRangeBearingButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeDrawRangeBearingButton.TabIndex = 0;
			this.m_UIModeDrawRangeBearingButton.TabStop = false;
			this.m_UIModeDrawRangeBearingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeDrawRangeBearingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeDrawRangeBearingButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeDrawRangeBearingButton, "Add Range/Bearing Line");
			this.m_UIModeDrawRangeBearingButton.UseButtonPressedBorderColour = true;
			this.m_UIModeDrawRangeBearingButton.VerticalTextShift = 0;
			this.m_UIModeDrawRangeBearingButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeDrawRangeBearingButton_Click);
			// 
			// m_UIModeAddWayPointButton
			// 
			this.m_UIModeAddWayPointButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeAddWayPointButton.BorderWidth = 2;
			this.m_UIModeAddWayPointButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeAddWayPointButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeAddWayPointButton.Checked = false;
			this.m_UIModeAddWayPointButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeAddWayPointButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeAddWayPointButton.HideImageWhenDisabled = false;
			this.m_UIModeAddWayPointButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeAddWayPointButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeAddWayPointButton.Image")));
			this.m_UIModeAddWayPointButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeAddWayPointButton.InsideBorderMargin = 2;
			this.m_UIModeAddWayPointButton.Label = "";
			this.m_UIModeAddWayPointButton.Location = new System.Drawing.Point(1, 127);
			this.m_UIModeAddWayPointButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeAddWayPointButton.Name = "m_UIModeAddWayPointButton";
			this.m_UIModeAddWayPointButton.PressShift = 2;
			this.m_UIModeAddWayPointButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeAddWayPointButton.TabIndex = 0;
			this.m_UIModeAddWayPointButton.TabStop = false;
			this.m_UIModeAddWayPointButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeAddWayPointButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeAddWayPointButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeAddWayPointButton, "Add WayPoint");
			this.m_UIModeAddWayPointButton.UseButtonPressedBorderColour = true;
			this.m_UIModeAddWayPointButton.VerticalTextShift = 0;
			this.m_UIModeAddWayPointButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeAddWayPointButton_Click);
			// 
			// m_UIModeMoveObjectButton
			// 
			this.m_UIModeMoveObjectButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeMoveObjectButton.BorderWidth = 2;
			this.m_UIModeMoveObjectButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeMoveObjectButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeMoveObjectButton.Checked = false;
			this.m_UIModeMoveObjectButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeMoveObjectButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeMoveObjectButton.HideImageWhenDisabled = false;
			this.m_UIModeMoveObjectButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeMoveObjectButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeMoveObjectButton.Image")));
			this.m_UIModeMoveObjectButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeMoveObjectButton.InsideBorderMargin = 2;
			this.m_UIModeMoveObjectButton.Label = "";
			this.m_UIModeMoveObjectButton.Location = new System.Drawing.Point(1, 169);
			this.m_UIModeMoveObjectButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeMoveObjectButton.Name = "m_UIModeMoveObjectButton";
			this.m_UIModeMoveObjectButton.PressShift = 2;
			this.m_UIModeMoveObjectButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeMoveObjectButton.TabIndex = 0;
			this.m_UIModeMoveObjectButton.TabStop = false;
			this.m_UIModeMoveObjectButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeMoveObjectButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeMoveObjectButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeMoveObjectButton, "Move WayPoint");
			this.m_UIModeMoveObjectButton.UseButtonPressedBorderColour = true;
			this.m_UIModeMoveObjectButton.VerticalTextShift = 0;
			this.m_UIModeMoveObjectButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeMoveObjectButton_Click);
			// 
			// m_UIModeMouseCoordinatesButton
			// 
			this.m_UIModeMouseCoordinatesButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeMouseCoordinatesButton.BorderWidth = 2;
			this.m_UIModeMouseCoordinatesButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeMouseCoordinatesButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeMouseCoordinatesButton.Checked = false;
			this.m_UIModeMouseCoordinatesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeMouseCoordinatesButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeMouseCoordinatesButton.HideImageWhenDisabled = false;
			this.m_UIModeMouseCoordinatesButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeMouseCoordinatesButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeMouseCoordinatesButton.Image")));
			this.m_UIModeMouseCoordinatesButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeMouseCoordinatesButton.InsideBorderMargin = 2;
			this.m_UIModeMouseCoordinatesButton.Label = "";
			this.m_UIModeMouseCoordinatesButton.Location = new System.Drawing.Point(1, 211);
			this.m_UIModeMouseCoordinatesButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeMouseCoordinatesButton.Name = "m_UIModeMouseCoordinatesButton";
			this.m_UIModeMouseCoordinatesButton.PressShift = 2;
			this.m_UIModeMouseCoordinatesButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeMouseCoordinatesButton.TabIndex = 0;
			this.m_UIModeMouseCoordinatesButton.TabStop = false;
			this.m_UIModeMouseCoordinatesButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeMouseCoordinatesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeMouseCoordinatesButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeMouseCoordinatesButton, "Show Mouse Coordinates");
			this.m_UIModeMouseCoordinatesButton.UseButtonPressedBorderColour = true;
			this.m_UIModeMouseCoordinatesButton.VerticalTextShift = 0;
			this.m_UIModeMouseCoordinatesButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeMouseCoordinatesButton_Click);
			// 
			// m_UIModeAddRunLineTemplateButton
			// 
			this.m_UIModeAddRunLineTemplateButton.BackColor = System.Drawing.Color.Transparent;
			this.m_UIModeAddRunLineTemplateButton.BorderWidth = 2;
			this.m_UIModeAddRunLineTemplateButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_UIModeAddRunLineTemplateButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_UIModeAddRunLineTemplateButton.Checked = false;
			this.m_UIModeAddRunLineTemplateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_UIModeAddRunLineTemplateButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_UIModeAddRunLineTemplateButton.HideImageWhenDisabled = false;
			this.m_UIModeAddRunLineTemplateButton.HorizontalImageOverlapWithText = 0;
			this.m_UIModeAddRunLineTemplateButton.Image = ((System.Drawing.Image)(resources.GetObject("m_UIModeAddRunLineTemplateButton.Image")));
			this.m_UIModeAddRunLineTemplateButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeAddRunLineTemplateButton.InsideBorderMargin = 2;
			this.m_UIModeAddRunLineTemplateButton.Label = "";
			this.m_UIModeAddRunLineTemplateButton.Location = new System.Drawing.Point(1, 253);
			this.m_UIModeAddRunLineTemplateButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_UIModeAddRunLineTemplateButton.Name = "m_UIModeAddRunLineTemplateButton";
			this.m_UIModeAddRunLineTemplateButton.PressShift = 2;
			this.m_UIModeAddRunLineTemplateButton.Size = new System.Drawing.Size(50, 40);
			this.m_UIModeAddRunLineTemplateButton.TabIndex = 0;
			this.m_UIModeAddRunLineTemplateButton.TabStop = false;
			this.m_UIModeAddRunLineTemplateButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_UIModeAddRunLineTemplateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_UIModeAddRunLineTemplateButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_UIModeAddRunLineTemplateButton, "Add/Edit RunLine");
			this.m_UIModeAddRunLineTemplateButton.UseButtonPressedBorderColour = true;
			this.m_UIModeAddRunLineTemplateButton.VerticalTextShift = 0;
			this.m_UIModeAddRunLineTemplateButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_UIModeAddRunLineTemplateButton_Click);
			// 
			// m_ChartPropertiesButton
			// 
			this.m_ChartPropertiesButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ChartPropertiesButton.BorderWidth = 2;
			this.m_ChartPropertiesButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_ChartPropertiesButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
			this.m_ChartPropertiesButton.Checked = false;
			this.m_ChartPropertiesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ChartPropertiesButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ChartPropertiesButton.HideImageWhenDisabled = false;
			this.m_ChartPropertiesButton.HorizontalImageOverlapWithText = 0;
			this.m_ChartPropertiesButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ChartPropertiesButton.Image")));
			this.m_ChartPropertiesButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ChartPropertiesButton.InsideBorderMargin = 2;
			this.m_ChartPropertiesButton.Label = "";
			this.m_ChartPropertiesButton.Location = new System.Drawing.Point(1, 326);
			this.m_ChartPropertiesButton.Margin = new System.Windows.Forms.Padding(1, 32, 1, 1);
			this.m_ChartPropertiesButton.Name = "m_ChartPropertiesButton";
			this.m_ChartPropertiesButton.PressShift = 2;
			this.m_ChartPropertiesButton.Size = new System.Drawing.Size(50, 40);
			this.m_ChartPropertiesButton.TabIndex = 0;
			this.m_ChartPropertiesButton.TabStop = false;
			this.m_ChartPropertiesButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ChartPropertiesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ChartPropertiesButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_ChartPropertiesButton, "Chart Properties");
			this.m_ChartPropertiesButton.UseButtonPressedBorderColour = true;
			this.m_ChartPropertiesButton.VerticalTextShift = 0;
			this.m_ChartPropertiesButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_ChartPropertiesButton_Click);
			// 
			// m_PinnedOrientationButton
			// 
			this.m_PinnedOrientationButton.BackColor = System.Drawing.Color.Transparent;
			this.m_PinnedOrientationButton.BorderWidth = 2;
			this.m_PinnedOrientationButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_PinnedOrientationButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(210)))), ((int)(((byte)(240)))));
			this.m_PinnedOrientationButton.Checked = false;
			this.m_PinnedOrientationButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_PinnedOrientationButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_PinnedOrientationButton.HideImageWhenDisabled = false;
			this.m_PinnedOrientationButton.HorizontalImageOverlapWithText = 0;
			this.m_PinnedOrientationButton.Image = ((System.Drawing.Image)(resources.GetObject("m_PinnedOrientationButton.Image")));
			this.m_PinnedOrientationButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_PinnedOrientationButton.InsideBorderMargin = 2;
			this.m_PinnedOrientationButton.Label = "";
			this.m_PinnedOrientationButton.Location = new System.Drawing.Point(1, 368);
			this.m_PinnedOrientationButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_PinnedOrientationButton.Name = "m_PinnedOrientationButton";
			this.m_PinnedOrientationButton.PressShift = 2;
			this.m_PinnedOrientationButton.Size = new System.Drawing.Size(50, 40);
			this.m_PinnedOrientationButton.TabIndex = 0;
			this.m_PinnedOrientationButton.TabStop = false;
			this.m_PinnedOrientationButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_PinnedOrientationButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_PinnedOrientationButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_PinnedOrientationButton, "Set Orientation of\r\ncurrent pinned object");
			this.m_PinnedOrientationButton.UseButtonPressedBorderColour = true;
			this.m_PinnedOrientationButton.VerticalTextShift = 0;
			this.m_PinnedOrientationButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_PinnedOrientationButton_Click);
			// 
			// m_AutoScaleButton
			// 
			this.m_AutoScaleButton.BackColor = System.Drawing.Color.Transparent;
			this.m_AutoScaleButton.BorderWidth = 2;
			this.m_AutoScaleButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
			this.m_AutoScaleButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
			this.m_AutoScaleButton.Checked = false;
			this.m_AutoScaleButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AutoScaleButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_AutoScaleButton.HideImageWhenDisabled = false;
			this.m_AutoScaleButton.HorizontalImageOverlapWithText = 0;
			this.m_AutoScaleButton.Image = ((System.Drawing.Image)(resources.GetObject("m_AutoScaleButton.Image")));
			this.m_AutoScaleButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_AutoScaleButton.InsideBorderMargin = 2;
			this.m_AutoScaleButton.Label = "";
			this.m_AutoScaleButton.Location = new System.Drawing.Point(1, 410);
			this.m_AutoScaleButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_AutoScaleButton.Name = "m_AutoScaleButton";
			this.m_AutoScaleButton.PressShift = 2;
			this.m_AutoScaleButton.Size = new System.Drawing.Size(50, 40);
			this.m_AutoScaleButton.TabIndex = 0;
			this.m_AutoScaleButton.TabStop = false;
			this.m_AutoScaleButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_AutoScaleButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_AutoScaleButton.Toggle = false;
			this.m_ToolTipHelp.SetToolTip(this.m_AutoScaleButton, "Zoom to Fit");
			this.m_AutoScaleButton.UseButtonPressedBorderColour = true;
			this.m_AutoScaleButton.VerticalTextShift = 0;
			this.m_AutoScaleButton.Click += new Ixmebex.UI.SimpleButton.SimpleButtonDelegate(this.m_AutoScaleButton_Click);
			// 
			// NavChart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.m_ChartCore);
			this.Controls.Add(this.m_SliderPad);
			this.Controls.Add(this.m_FlowLayoutPanel);
			this.Name = "NavChart";
			this.Size = new System.Drawing.Size(1024, 768);
			this.Load += new System.EventHandler(this.NavChart_Load);
			this.m_FlowLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
