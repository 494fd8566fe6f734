/*
 * Draws and drives a clickable tile for one reference frame, and supplies the ordering used to
 * sort tiles. Property setters store a value and usually invalidate, so all drawing happens in the
 * Paint handler, which reads the frame UIDs, tracking state, qualifier, power flag, label and
 * colour that callers have set. The mouse and key handlers share a pressed flag that shifts the
 * painted content, and they raise ButtonClick only when a left press is released inside the tile.
 * Ordering ranks frames by the position of their UID type in ReferenceFrameOrder.List, then by the
 * prefix, number and suffix that ExtractNumberFromString splits from the label. TrackingButtonInfo
 * reuses that split to sort plain name records the same way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Text.RegularExpressions;

using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Colours;
using Ixmebex.TypeInformation;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Tile control whose Paint, mouse, key and focus events are wired to the handlers below inside
    /// InitializeComponent, so renaming a handler also means updating that wiring.
    /// </summary>
    public class TrackingButton : BaseUserControl
    {
        /// <summary>
        /// Regular expression to extract number from beacon name
        /// </summary>
        private static Regex s_NumberRegex = new Regex(@"([^0-9.]*)([0-9]+)([^0-9.]*)", RegexOptions.Compiled);

        /// <summary>
        /// Fallback for labels with no digit: greedy backtracking splits on the last whitespace
        /// run, e.g. "Mother Ship One" gives prefix "Mother Ship" and suffix "One".
        /// </summary>
        private static Regex s_TwoAlphasRegex = new Regex(@"([^0-9.]*)\s+([^0-9.]*)", RegexOptions.Compiled);

        /// <summary>
        /// Last fallback: the pattern can match an empty string, so it always yields a match, and
        /// group 1 holds the leading run before any dot, e.g. "Ship.A" gives "Ship".
        /// </summary>
        private static Regex s_OneAlphaRegex = new Regex(@"([^0-9.]*)", RegexOptions.Compiled);

        /// <summary>
        /// Signature of ButtonClick; the args carry the tile that was clicked.
        /// </summary>
        public delegate void NavTrackBarButtonDelegate(object sender, TrackingButtonEventArgs e);
        /// <summary>
        /// Raised from the mouse-up handler, and through it from Enter or Space, only after a left
        /// press that began and ended inside the tile.
        /// </summary>
        public event NavTrackBarButtonDelegate ButtonClick;

        /// <summary>
        /// Pixels by which all content moves right and down while pressed; Paint trims this amount
        /// from the drawing area at all times, so the shifted content still fits inside the client
        /// rectangle.
        /// </summary>
        private int m_PressShift = 2;
        private int m_HorizontalIndent = 2;
        /// <summary>
        /// Pen width of the rounded border; zero or less skips both the border and the focus
        /// outline.
        /// </summary>
        private int m_BorderWidth = 2;
        /// <summary>
        /// Set and cleared by Enter and Leave only while TabStop is true; it gates both the focus
        /// outline and keyboard clicks.
        /// </summary>
        private bool m_bHasFocus = false;
        /// <summary>
        /// Pressed state shared by the mouse handlers, the key handler and Paint.
        /// </summary>
        private bool m_bLeftButtonDown = false;

        // Although the Nav Track Bar does not need to know the device type that it
        //  represents, the reference frame Uids can imply a device type:
        // BeaconDeviceUID, MetSensorDeviceUID, WorldReferenceFrameUID,
        //  VehicleReferenceFrameUID
        // Put these in an UIDs rather than individual members.
        private ReferenceFrameUID m_UID;
        /// <summary>
        /// Parent frame; a beacon whose parent is a vehicle frame gets a dotted connector between
        /// its two icons.
        /// </summary>
        private ReferenceFrameUID m_ParentUID;
        /// <summary>
        /// Top of the frame chain; a world frame here also draws the connector, for any tile type.
        /// </summary>
        private ReferenceFrameUID m_UltimateParentUID;
        /// <summary>
        /// Selects the border colour through m_StateQualifierColor, but only while m_State is
        /// Tracking.
        /// </summary>
        private StateQualifier m_StateQualifier;
        private BeaconCalibrationState m_BeaconCalibrationState = BeaconCalibrationState.NotSet;

        private string m_LabelText = "";

        /// <summary>
        /// Used both for the label and for the sample string that fixes the label's vertical
        /// position.
        /// </summary>
        private Font m_LabelFont = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point);

        private State m_State = State.Active;

        private Color m_ButtonNormalBorderColour = Color.DarkBlue;
        private Color m_ButtonSelectedBorderColour = Color.Orange;
        private Color m_ButtonTrackingBadBorderColour = Color.Red;
        private Color m_ButtonTrackingGoodBorderColour = Color.Green;
        /// <summary>
        /// Swatch colour; the default Color.Empty means no swatch is drawn.
        /// </summary>
        private Color m_DeviceColour;

        /// <summary>
        /// Maps each qualifier to its tracking border colour. It holds only OK, Warning and
        /// Notification, filled in the constructor and rewritten by the three matching colour
        /// setters, so the map never lags the properties.
        /// </summary>
        private Dictionary<StateQualifier, Color> m_StateQualifierColor = new Dictionary<StateQualifier, Color>();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip m_Tooltip;

        public TrackingButton()
            : base()
        {
            // Must run first because it creates m_Tooltip, which the LabelText setter uses.
            InitializeComponent();
            DoubleBuffered = true;
            m_bLeftButtonDown = false;
            PoweredUp = true;

            // Seeded with the field defaults; SettingDayTimeColorsChanged then replaces these with
            // scheme colours through the property setters.
            m_StateQualifierColor[StateQualifier.OK] = m_ButtonTrackingGoodBorderColour;
            m_StateQualifierColor[StateQualifier.Warning] = m_ButtonTrackingBadBorderColour;
            m_StateQualifierColor[StateQualifier.Notification] = m_ButtonSelectedBorderColour;

            SettingDayTimeColorsChanged();
            
        }

        /// <summary>
        /// This fixes a strange issue with remoting object lifetime management:
        /// It appears the GUI objects are considered to time out after a while,
        /// which result in Null reference exceptions on the GUI thread.
        /// This override effectively makes the object last forever.
        /// The alternative option of using the [Serializeable] attribute,
        /// would conflict with the deriving from UserControl.
        /// </summary>
        /// <returns></returns>
        public override Object InitializeLifetimeService()
        {
            return null; //never expire the license 
        }

        /// <summary>
        /// A value indicating that the device is powered up.
        /// This is really a Dev flag specifically for the emulator, like "power-down"
        /// this box.
        /// </summary>
        public bool PoweredUp
        {
            // When false, Paint greys the state icon and overlays the power-down hint. Unlike most
            // properties, setting it does not invalidate, so the change shows at the next repaint.
            get;
            set;
        }

        public Color ButtonNormalBorderColour
        {
            get { return m_ButtonNormalBorderColour; }
            set { m_ButtonNormalBorderColour = value; this.Invalidate(); }
        }

        public Color ButtonSelectedBorderColour
        {
            get { return m_ButtonSelectedBorderColour; }
            // Also updates the Notification entry, so border lookups pick up the new colour; the
            // two setters below do the same for Warning and OK.
            set { m_ButtonSelectedBorderColour = value; m_StateQualifierColor[StateQualifier.Notification] = m_ButtonSelectedBorderColour; this.Invalidate(); }
        }

        public Color ButtonTrackingBadBorderColour
        {
            get { return m_ButtonTrackingBadBorderColour; }
            set { m_ButtonTrackingBadBorderColour = value; m_StateQualifierColor[StateQualifier.Warning] = m_ButtonTrackingBadBorderColour; this.Invalidate(); }
        }

        public Color ButtonTrackingGoodBorderColour
        {
            get { return m_ButtonTrackingGoodBorderColour; }
            set { m_ButtonTrackingGoodBorderColour = value; m_StateQualifierColor[StateQualifier.OK] = m_ButtonTrackingGoodBorderColour; this.Invalidate(); }
        }

        public ReferenceFrameUID UID
        {
            get { return m_UID; }
            // Unlike most setters, this does not invalidate, so the device icon for a new frame
            // type appears only at the next repaint.
            set { m_UID = value; }
        }

        public ReferenceFrameUID ParentUID
        {
            get { return m_ParentUID; }
            set { m_ParentUID = value; this.Invalidate(); }
        }

        public ReferenceFrameUID UltimateParentUID
        {
            get { return m_UltimateParentUID; }
            set { m_UltimateParentUID = value; this.Invalidate(); }
        }

        public int BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; this.Invalidate(); }
        }
        public int HorizontalIndent
        {
            get { return m_HorizontalIndent; }
            set { m_HorizontalIndent = value; this.Invalidate(); }
        }
        public int PressShift
        {
            get { return m_PressShift; }
            set { m_PressShift = value; this.Invalidate(); }
        }

        public State State
        {
            get { return m_State; }
            // Only Tracking switches the border from the normal colour to the qualifier colour.
            set { m_State = value; this.Invalidate(); }
        }

        public StateQualifier StateQualifier
        {
            get { return m_StateQualifier; }
            set { m_StateQualifier = value; this.Invalidate(); }
        }
        public BeaconCalibrationState BeaconCalibrationState
        {
            get { return m_BeaconCalibrationState; }
            set { m_BeaconCalibrationState = value; this.Invalidate(); }
        }

        public string LabelText
        {
            get { return m_LabelText; }
            // The tooltip always carries the full label, so nothing is lost when Paint truncates
            // the drawn text.
            set { m_LabelText = value; m_Tooltip.SetToolTip(this, m_LabelText); this.Invalidate(); }
        }

        public Color DeviceColour
        {
            get { return m_DeviceColour; }
            set { m_DeviceColour = value; this.Invalidate(); }
        }

        public Font LabelFont
        {
            get { return m_LabelFont; }
            set { m_LabelFont = value; this.Invalidate(); }
        }

        /// <summary>
        /// Draws in a fixed order so that later items cover earlier ones: background, device icon,
        /// state icon, connector, label, colour swatch, then border and focus outline. Every
        /// position is offset by shift while pressed.
        /// </summary>
        private void NavTrackBarButton_Paint(object sender, PaintEventArgs e)
        {
            int shift = 0;
            if(m_bLeftButtonDown)
                shift = m_PressShift;
            
            
            // Width and height lose PressShift even when not pressed; e.g. the default 80x60 tile
            // paints into 78x58, so a pressed tile shifted by 2 still ends at the client edge.
            Rectangle r = this.ClientRectangle;
            r.Width -= m_PressShift;
            r.Height -= m_PressShift;
            
            Graphics g = e.Graphics;
            
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            SolidBrush fillBrush = new SolidBrush(this.BackColor);
            SolidBrush textBrush = new SolidBrush(this.ForeColor);
            SolidBrush deviceColorFillBrush = new SolidBrush(this.BackColor);
            Color penColor = Color.FromArgb(255, 0, 32, 64);
            

            bool isBeaconOnVehicle = false;
            bool isWorldConnected = false;
            // Work out if we need to add an arrow between the
            //  Vehicle and beacon
            if (m_UID is BeaconDeviceUID && m_ParentUID != null)
            {
                if (m_ParentUID is VehicleReferenceFrameUID)
                {
                    isBeaconOnVehicle = true;
                }
            }
            if (m_UltimateParentUID != null)
            {
                if (m_UltimateParentUID is WorldReferenceFrameUID)
                {
                    isWorldConnected = true;
                }
            }


            // Tracking tiles take the colour mapped to their qualifier; all other states use the
            // normal border colour. The same colour is later used for the connector and the
            // border.
            if (m_State == State.Tracking)
            {
                penColor = m_StateQualifierColor[StateQualifier];
            }
            else
            {
                penColor = m_ButtonNormalBorderColour;
            }

            try
            {
                // Clear the background of this button
                g.FillRectangle(fillBrush, r);

                // Rectangles for device type and state images and the device colour rectangle
                Rectangle rDevRect = Rectangle.Empty;
                Rectangle rStateRect = Rectangle.Empty;
                Rectangle rDevColorRect = Rectangle.Empty;

                // Get device type image
                Image imgDevice = ImageProvider.GetJobImage(GeneralUIHelpers.GetImageTypeForReferenceFrameUID(m_UID), 
                    ImageProvider.ImageSize.Medium, ImageProvider.ImageState.Normal);
                // The device icon sits top-right, 5 px in from the right and top edges; if no
                // image is returned, rDevRect stays empty.
                if(imgDevice != null)
                {            
                    // Paint the device type image.
                    Size sz = imgDevice.Size;
                    Point pDev = new Point(r.X + r.Width - sz.Width - 5, r.Y + 5);
                    rDevRect = new Rectangle(pDev, sz);
                    rDevRect.X += shift;
                    rDevRect.Y += shift;
                    g.DrawImage(imgDevice, rDevRect);
                }          

                // The state icon is the small image for the frame's type, calibration and connection.
                Image imgState = ImageProvider.GetJobImage(GeneralUIHelpers.GetStateImageTypeForReferenceFrameUID(m_UID, m_BeaconCalibrationState, m_ParentUID, m_UltimateParentUID), 
                    ImageProvider.ImageSize.Small, ImageProvider.ImageState.Normal);

                // Draw a State icon if need be
                Image powerDownHint = null;
                
                // A powered-down tile shows a greyscale copy of the state icon with the hint image
                // drawn over it.
                if (!PoweredUp)
                {
                    powerDownHint = ImageProvider.GetPoweredDownHintImage24x24();
                }
                
                Image img = CombineImageandOverlay(imgState, powerDownHint);
                if (img != null)
                {
                    Size sz = img.Size;
                    // Placed 12 px in and 8 px down; its rectangle also anchors the connector.
                    Point p = new Point(r.X + 12, r.Y + 8);
                    rStateRect = new Rectangle(p, sz);
                    rStateRect.X += shift;
                    rStateRect.Y += shift;
                    g.DrawImage(img, rStateRect);
                }


                if (isBeaconOnVehicle || isWorldConnected)
                {
                    using (Pen p = new Pen(penColor, 2f))
                    {
                        // The connector runs at the state icon's vertical middle, from just past
                        // its right edge to 2 px inside the device icon's left edge. An icon that
                        // was not drawn leaves an empty rectangle at the origin.
                        int y = rStateRect.Y + (rStateRect.Height / 2);
                        p.DashStyle = DashStyle.Dot;
                        g.DrawLine(p, new Point(rStateRect.Right + 1, y ), new Point(rDevRect.Left+2, y ));
                    }
                }
                
                // Draw the label text in the space available, truncating it if needed
                if ((!String.IsNullOrEmpty(m_LabelText)))
                {
                    String UIText = LabelText;
                    int indent = 3;
                    // The available width keeps a 3 px indent on each side, e.g. 78 - 6 = 72 on a
                    // default tile.
                    int bordermarginwidth = r.Width - (indent*2);
                    SizeF textSize = g.MeasureString(UIText, LabelFont);
                    // Measured on a sample string with tall, low and bracket characters, so the
                    // line height, and with it the label's vertical place, does not depend on
                    // which letters the label holds.
                    SizeF textSizeMargin = g.MeasureString("!yg_\\|?`HHH[]", LabelFont);
                    // Too wide: drop characters from the end one at a time and append "..." until
                    // the result fits. If even "..." alone does not fit, the loop ends and the
                    // full label is drawn.
                    if (textSize.Width > bordermarginwidth)
                    {
                        int c = LabelText.Length-1;
                        for (; c >= 0; c--)
                        {
                            textSize = g.MeasureString(LabelText.Substring(0, c) + "...", LabelFont);
                            if (textSize.Width <= bordermarginwidth)
                            {
                                UIText = LabelText.Substring(0, c) + "...";
                                break;
                            }
                        }
                    }
                    // Centres within the width left after the indent. On a 78 px area, a 40 px
                    // label starts at 3 + (78 - 3 - 40) / 2 = 20, plus r.X. The top sits 5 px
                    // above the bottom, less the sample height. When truncation found a fit,
                    // textSize holds the width of the shortened text.
                    Point pText = new Point(r.X + indent + (r.Width - indent - (int)Math.Ceiling(textSize.Width)) / 2, r.Y + r.Height - (int)Math.Ceiling(textSizeMargin.Height) - 5);
                    pText.X += shift;
                    pText.Y += shift;
                    g.DrawString(UIText, LabelFont, textBrush, pText);
                }

                
                // Draw the device colour rectangle
                if (!m_DeviceColour.IsEmpty && m_UID is BeaconDeviceUID)
                {
                    // The swatch is half the state image's size, placed at 8,8 and drawn after
                    // that image, so it covers the image's top-left corner. Only beacons with a
                    // colour set get one.
                    deviceColorFillBrush.Color = m_DeviceColour;
                    Size sz = img.Size;
                    sz.Height = sz.Height / 2;
                    sz.Width = sz.Width / 2;
                    Point pDevColor = new Point(r.X + 8, r.Y + 8);
                    rDevColorRect = new Rectangle(pDevColor, sz);
                    rDevColorRect.X += shift;
                    rDevColorRect.Y += shift;
                    g.FillRectangle(deviceColorFillBrush, rDevColorRect);
                }


                if (m_BorderWidth > 0)
                {
                    // The border box follows the shift, loses 1 px so the right and bottom strokes
                    // fall inside, then shrinks 2 px per side; e.g. 0,0,78,58 becomes 2,2,73,53.
                    Rectangle rBox = r;
                    rBox.X += shift;
                    rBox.Y += shift;
                    rBox.Width -= 1;
                    rBox.Height -= 1;
                    rBox.Inflate(-2, -2);

                    GraphicsPath pathBox = null;
                    GraphicsPath pathFocus = null;
                    Pen borderPen = null;
                    Pen focusPen = null;
                    
                    try
                    {
                        borderPen = new Pen(penColor, m_BorderWidth);
                        pathBox = GraphicsSupport.CreateRoundedRectanglePath(rBox, 3);
                        g.DrawPath(borderPen, pathBox);

                        // The focus outline is a half-transparent dotted rounded box 3 px inside
                        // the border.
                        if ((base.TabStop == true) && (m_bHasFocus == true))
                        {
                            focusPen = new Pen(Color.FromArgb(128, penColor), 1f);
                            focusPen.DashStyle = DashStyle.Dot;
                            Rectangle rFocus = rBox;
                            rFocus.Inflate(-3, -3);
                            pathFocus = GraphicsSupport.CreateRoundedRectanglePath(rFocus, 3);
                            g.DrawPath(focusPen, pathFocus);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Border failures are only logged, so the rest of the tile stays drawn and
                        // no dialog appears.
                        WindowsEvent.Log(ex);
                    }
                    finally
                    {
                        if (borderPen != null)
                        {
                            borderPen.Dispose();
                        }
                        if (focusPen != null)
                        {
                            focusPen.Dispose();
                        }

                        if (pathBox != null)
                        {
                            pathBox.Dispose();
                        }
                        if (pathFocus != null)
                        {
                            pathFocus.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
                // Any other drawing failure is logged and also shown in a dialog; the finally
                // block still frees the three brushes.
                MessageBox.Show(ex.ToString());
            }
            finally
            {
                fillBrush.Dispose();
                textBrush.Dispose();
                deviceColorFillBrush.Dispose();
            }
        }

        /// <summary>
        /// Both images give a greyscale copy of the image with the overlay added; only one gives
        /// that image unchanged; neither gives null. Paint therefore greys the state icon only when
        /// a power-down hint is present.
        /// </summary>
        private Image CombineImageandOverlay(Image image, Image overlay)
        {
            Image combinedImage = null;
            if (image != null)
            {
                if (overlay != null)
                {
                    combinedImage = ImageProvider.AddImageBToImageA(ImageProvider.CreateGreyScaleImage(image), overlay);
                }
                else
                {
                    combinedImage = image;
                }
            }
            else
            {
                if (overlay != null)
                {
                    combinedImage = overlay;
                }
                else
                {
                    combinedImage = null;
                }
            }
            return combinedImage;
        }

        /// <summary>
        /// A press starts only for the left button inside the client area.
        /// </summary>
        private void NavTrackBarButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.ClientRectangle.Contains(e.Location))
                {
                    m_bLeftButtonDown = true;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// While the left button is held, leaving the tile pops it back up and re-entering presses
        /// it again. Invalidating only on a change avoids a repaint on every move.
        /// </summary>
        private void NavTrackBarButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.ClientRectangle.Contains(e.Location))
                {
                    if (m_bLeftButtonDown == false)
                    {
                        m_bLeftButtonDown = true;
                        this.Invalidate();
                    }
                }
                else
                {
                    if (m_bLeftButtonDown == true)
                    {
                        m_bLeftButtonDown = false;
                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// The click fires only if the release is inside and the press flag is still set, so
        /// dragging out and releasing outside gives no click. Handlers run before the flag clears,
        /// so any repaint they cause still shows the tile pressed.
        /// </summary>
        private void NavTrackBarButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.ClientRectangle.Contains(e.Location) && m_bLeftButtonDown)
                {
                    if (ButtonClick != null)
                    {
                        ButtonClick(this, new TrackingButtonEventArgs(this));
                    }
                    m_bLeftButtonDown = false;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Focus is tracked only for tab-stop tiles, so a tile that is not a tab stop never shows
        /// the outline or reacts to keys.
        /// </summary>
        private void TrackingButton_Enter(object sender, EventArgs e)
        {
            if (this.TabStop == true)
            {
                m_bHasFocus = true;
                this.Invalidate();
            }
        }

        private void TrackingButton_Leave(object sender, EventArgs e)
        {
            if (this.TabStop == true)
            {
                m_bHasFocus = false;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Every key press is marked handled. Enter (13) or Space (32) on a focused tile runs the
        /// mouse-down and mouse-up handlers with a left press at 2,2, inside any tile larger than
        /// 2x2, so ButtonClick fires as it does for a mouse click.
        /// </summary>
        private void TrackingButton_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;

            if (m_bHasFocus == true)
            {
                if ((e.KeyChar == (char)13) || (e.KeyChar == (char)32))
                {
                    // Imitate a click
                    MouseEventArgs mea = new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0);
                    NavTrackBarButton_MouseDown(this, mea);
                    NavTrackBarButton_MouseUp(this, mea);
                }
            }
        }

        /// <summary>
        /// Reapplies the current colour scheme. Going through the border colour setters keeps
        /// m_StateQualifierColor in step; the background is always transparent.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            this.ForeColor = Ixmebex.Colours.ApplicationColours.Scheme.ForeColor;
            this.BackColor = Color.Transparent;
            ButtonNormalBorderColour = ApplicationColours.Scheme.ButtonBorderNormalColor;
            ButtonSelectedBorderColour = ApplicationColours.Scheme.ButtonBorderSelectedColor;
            ButtonTrackingBadBorderColour = ApplicationColours.Scheme.ButtonBorderTrackingBadColor;
            ButtonTrackingGoodBorderColour = ApplicationColours.Scheme.ButtonBorderTrackingGoodColor;
            this.Invalidate();
        }

        /// <summary>
        /// Splits a label into prefix, number and suffix for sorting. If the label has a digit, the
        /// first digit run is the number, e.g. "Beacon 12A" gives "Beacon ", 12, "A"; otherwise the
        /// two-word or one-word fallback fills prefix and suffix. A null input throws inside the
        /// try, is logged, and the defaults are returned.
        /// </summary>
        public static void ExtractNumberFromString(String inputString, out String sPrefix, out Int32 nNumber, out String sSuffix)
        {
            // Defaults that are returned on any path that does not overwrite them.
            nNumber = -1;
            sPrefix = String.Empty;
            sSuffix = String.Empty;

            try
            {
                // Only the first match is used, so in "B1-2" the later number is ignored: prefix
                // "B", number 1, suffix "-".
                MatchCollection matches = s_NumberRegex.Matches(inputString);
                if (matches.Count > 0)
                {
                    Match m = matches[0];
                    if (m.Success)
                    {
                        GroupCollection groups = m.Groups;
                        if (groups.Count > 1)
                        {
                            Group pre = groups[1];
                            sPrefix = pre.ToString();
                            String sNumber = groups[2].ToString();
                            Int32 nNum = -1;
                            // Digits too long for Int32, e.g. "99999999999", fail to parse and
                            // leave the number at -1, while prefix and suffix are still set.
                            if (Int32.TryParse(sNumber, out nNum) == true)
                            {
                                nNumber = nNum;
                            }
                            if (groups.Count == 4)
                            {
                                Group suf = groups[3];
                                sSuffix = suf.ToString();
                            }
                        }
                    }
                }
                else
                {
                    // No digit anywhere, so the number stays -1 and the label is split on
                    // whitespace instead.
                    nNumber = -1;
                    matches = s_TwoAlphasRegex.Matches(inputString);
                    if (matches.Count > 0)
                    {
                        Match m = matches[0];
                        if (m.Success)
                        {
                            GroupCollection groups = m.Groups;
                            if (groups.Count > 1)
                            {
                                Group pre = groups[1];
                                sPrefix = pre.ToString();
                                if (groups.Count == 3)
                                {
                                    Group suf = groups[2];
                                    sSuffix = suf.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        matches = s_OneAlphaRegex.Matches(inputString);

                        if (matches.Count > 0)
                        {
                            Match m = matches[0];
                            if (m.Success)
                            {
                                GroupCollection groups = m.Groups;
                                if (groups.Count > 1)
                                {
                                    Group pre = groups[1];
                                    sPrefix = pre.ToString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Orders tiles first by the index of each UID's type in ReferenceFrameOrder.List, then by
        /// the label parts from ExtractNumberFromString. A null other tile returns 1, so it sorts
        /// before this one.
        /// </summary>
        public int CompareTo(TrackingButton ny)
        {
            int result = 0;
            try
            {
                if (ny == null)
                {
                    return 1;
                }
                // YourOrder is this tile's rank and MyOrder the other tile's. A type missing from
                // the list becomes Int32.MaxValue, so unlisted types sort after listed ones and
                // tie with each other.
                int YourOrder = ReferenceFrameOrder.List.IndexOf(this.UID.GetType());
                int MyOrder = ReferenceFrameOrder.List.IndexOf(ny.UID.GetType());
                if (YourOrder == -1)
                {
                    YourOrder = Int32.MaxValue;
                }
                if (MyOrder == -1)
                {
                    MyOrder = Int32.MaxValue;
                }
                if (YourOrder < MyOrder)
                {
                    result = -1;
                }
                else if (YourOrder > MyOrder)
                {
                    result = 1;
                }
                else
                {
                    // Now deal with the literal text
                    String myText = this.LabelText;
                    String yourText = ny.LabelText;

                    Int32 myNumber = -1;
                    String mySuffix = String.Empty;
                    String myPrefix = String.Empty;
                    Int32 yourNumber = -1;
                    String yourPrefix = String.Empty;
                    String yourSuffix = String.Empty;
                    ExtractNumberFromString(myText, out myPrefix, out myNumber, out mySuffix);
                    ExtractNumberFromString(yourText, out yourPrefix, out yourNumber, out yourSuffix);
                    // An empty prefix sorts first, e.g. "12" before "Beacon 3"; two non-empty
                    // prefixes compare case-insensitively.
                    if (String.IsNullOrEmpty(myPrefix) && !String.IsNullOrEmpty(yourPrefix))
                    {
                        result = -1;
                    }
                    else if (!String.IsNullOrEmpty(myPrefix) && String.IsNullOrEmpty(yourPrefix))
                    {
                        result = 1;
                    }
                    else if (String.IsNullOrEmpty(myPrefix) && String.IsNullOrEmpty(yourPrefix))
                    {
                        result = 0;
                    }
                    else
                    {
                        result = String.Compare(myPrefix, yourPrefix, true);
                    }
                    // Equal prefixes fall through to numeric order, so "Beacon 2" precedes "Beacon
                    // 10", unlike plain text order; equal numbers fall through to a
                    // case-insensitive suffix compare.
                    if (result == 0)
                    {
                        if (myNumber < yourNumber)
                        {
                            result = -1;
                        }
                        else if (myNumber > yourNumber)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = String.Compare(mySuffix, yourSuffix, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as one from a tile with no UID, are logged, and the result set
                // so far is returned; that is 0 when the failure comes before any comparison.
                WindowsEvent.Log(ex);
            }
            return result;
        }


        #region Dispose 
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release Components
                if (components != null)
                {
                    // The container owns the tooltip, so disposing it also disposes m_Tooltip.
                    components.Dispose();
                    components = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_Tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_Tooltip
            // 
            this.m_Tooltip.AutomaticDelay = 100;
            this.m_Tooltip.AutoPopDelay = 7000;
            this.m_Tooltip.InitialDelay = 100;
            this.m_Tooltip.ReshowDelay = 20;
            this.m_Tooltip.ShowAlways = true;
            // 
            // NavTrackBarButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "TrackingButton";
            this.Size = new System.Drawing.Size(80, 60);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.NavTrackBarButton_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NavTrackBarButton_MouseMove);
            this.Leave += new System.EventHandler(this.TrackingButton_Leave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NavTrackBarButton_MouseDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TrackingButton_KeyPress);
            this.Enter += new System.EventHandler(this.TrackingButton_Enter);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NavTrackBarButton_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion

    }

    /// <summary>
    /// Holds a frame UID and name so frames can be sorted in tile order without creating controls;
    /// CompareTo ranks them the same way TrackingButton does, using Name as the label.
    /// </summary>
    public class TrackingButtonInfo : IComparable
    {
        private ReferenceFrameUID m_nUid;
        private String m_sName;

        public ReferenceFrameUID UID
        {
            get { return m_nUid; }
            set { m_nUid = value; }
        }
        public String Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public TrackingButtonInfo(ReferenceFrameUID nUid, String sRefFrameName)
        {
            UID = nUid;
            Name = sRefFrameName;
        }

        /// <summary>
        /// Same ranking as TrackingButton.CompareTo, with one more step: when prefix, number and
        /// suffix all tie, the full names compare case-insensitively, which separates "Beacon 1"
        /// from "beacon 01". An argument that is not a TrackingButtonInfo is treated like null and
        /// returns 1.
        /// </summary>
        public int CompareTo(Object nyObject)
        {
            int result = 0;
            try
            {
                TrackingButtonInfo ny = nyObject as TrackingButtonInfo;

                if (ny == null)
                {
                    return 1;
                }

                int YourOrder = ReferenceFrameOrder.List.IndexOf(this.UID.GetType());
                int MyOrder = ReferenceFrameOrder.List.IndexOf(ny.UID.GetType());
                if (YourOrder == -1)
                {
                    YourOrder = Int32.MaxValue;
                }
                if (MyOrder == -1)
                {
                    MyOrder = Int32.MaxValue;
                }
                if (YourOrder < MyOrder)
                {
                    result = -1;
                }
                else if (YourOrder > MyOrder)
                {
                    result = 1;
                }
                else
                {
                    // Now deal with the literal text
                    String myText = this.Name;
                    String yourText = ny.Name;

                    Int32 myNumber = -1;
                    String mySuffix = String.Empty;
                    String myPrefix = String.Empty;
                    Int32 yourNumber = -1;
                    String yourPrefix = String.Empty;
                    String yourSuffix = String.Empty;
                    TrackingButton.ExtractNumberFromString(myText, out myPrefix, out myNumber, out mySuffix);
                    TrackingButton.ExtractNumberFromString(yourText, out yourPrefix, out yourNumber, out yourSuffix);
                    if (String.IsNullOrEmpty(myPrefix) && !String.IsNullOrEmpty(yourPrefix))
                    {
                        result = -1;
                    }
                    else if (!String.IsNullOrEmpty(myPrefix) && String.IsNullOrEmpty(yourPrefix))
                    {
                        result = 1;
                    }
                    else if (String.IsNullOrEmpty(myPrefix) && String.IsNullOrEmpty(yourPrefix))
                    {
                        result = 0;
                    }
                    else
                    {
                        result = String.Compare(myPrefix, yourPrefix, true);
                    }
                    if (result == 0)
                    {
                        if (myNumber < yourNumber)
                        {
                            result = -1;
                        }
                        else if (myNumber > yourNumber)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = String.Compare(mySuffix, yourSuffix, true);
                            if (result == 0)
                            {
                                result = String.Compare(myText, yourText, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
    }

    /// <summary>
    /// Carries the clicked tile to ButtonClick handlers; the parameterless constructor leaves
    /// TrackingButton null.
    /// </summary>
    public class TrackingButtonEventArgs
    {
        public TrackingButtonEventArgs()
        {
        	this.TrackingButton = null;
        }
        public TrackingButtonEventArgs(TrackingButton btn)
        {
            this.TrackingButton = btn;
        }
        public TrackingButton TrackingButton { get; set; }
    }
}
