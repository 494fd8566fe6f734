/*
 * Collects accept/reject results for survey observations and plots them by observation type
 * against time, with a green channel for accepted points and a red channel for rejected points per
 * type. ReceiveNewObsValid converts each observation's timestamp through the time provider. The
 * first time a type appears, it creates a legend entry and both channels. UpdateValid then buffers
 * each point under the type's description plus "Valid" or "Invalid". PublishPoints runs on the UI
 * thread, shows the legend sorted by type number, pushes the buffered points into the matching
 * channels and fits the view, while hover results are turned into time, source and filter text.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;

#endregion

namespace Ixmebex.DAT.TravelTimePlot
{
    public class ObsValidPlotControl : UserControl
    {
        /// <summary>
        /// Set by Subscribe and dereferenced for every observation in ReceiveNewObsValid, so
        /// Subscribe must be called before the first batch arrives.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;

        /// <summary>
        /// Raised when the time axis changes, whether from the scale itself or from the viewport,
        /// so other views can follow.
        /// </summary>
        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        /// <summary>
        /// Pixel gap between the graph group box top and the viewport; the resize handler also
        /// subtracts it from the viewport width.
        /// </summary>
        private const int m_ViewPortGap = 23;

        /// <summary>
        /// Base marker size: accepted channels use 2 + 1 = 3 and rejected channels use 2 × 2.5 = 5.
        /// </summary>
        private const int MARKER_SIZE = 2;

        private IContainer components = null;
        private Scale_DateTime m_XScaleObsValid_DateTime;
        private FlowLayoutPanel m_LegendFlowControl;
        private GroupBox m_LegendGroupBox;
        private GroupBox m_GraphGroupBox;
        private StandardLabel m_XLabelInfo;
        private StandardTextBox m_YValueInfo;
        private ViewPortWithDateTime m_ViewPortObsValid;
        private Scale_Base10 m_YScaleObsValid_Base10;

        /// <summary>
        /// Legend entries are created as types first appear, but they only reach the flow panel in
        /// PublishPoints, which re-adds them all whenever new entries are pending.
        /// </summary>
        private List<BSMLegendItem> m_LegendItems = new List<BSMLegendItem>();

        /// <summary>
        /// Descriptions of types whose two channels were both added; a type is recorded only after
        /// both AddChannel calls return, so a failure leaves it unrecorded and the next observation
        /// of that type tries again.
        /// </summary>
        private List<string> m_ObsValidSubscribedTo = new List<string>();

        private int m_Padding = 3;

        /// <summary>
        /// Keyed by a device id as a base64 string; used only to turn hover sources into reference
        /// frame names, and replaced whole whenever a non-null map is passed in.
        /// </summary>
        private Dictionary<string, RefFrameProperties> m_UID2Rfrm = new Dictionary<string, RefFrameProperties>();

        /// <summary>
        /// Buffered points keyed by channel name (description + "Valid"/"Invalid"), written by
        /// UpdateValid, read by PublishPoints, removed per name once published and emptied by
        /// ClearGraphs.
        /// </summary>
        Dictionary<string, List<GraphingChannelItemWithDateTime>> m_ObsValidPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>(); 

        /// <summary>
        /// Lets UpdateValid re-invoke itself on the UI thread with the same arguments.
        /// </summary>
        private delegate void UpdateValidHandler(string sName, CommonTime displayTime, IObsValid ObsValid);

        public ObsValidPlotControl()
        {
            InitializeComponent();

            ApplicationColours.SetContainerControlColours(this);
        }

        /// <summary>
        /// Empties channels, known types, on-screen and pending legend entries and buffered points,
        /// so the next batch rebuilds everything; the time provider and the reference frame map are
        /// kept.
        /// </summary>
        public void ClearGraphs()
        {
            m_ViewPortObsValid.RemoveAllChannels();
            m_ObsValidSubscribedTo.Clear();

            m_LegendFlowControl.Controls.Clear();
            foreach (BSMLegendItem legendItem in m_LegendItems)
            {
                legendItem.Dispose();
            }
            m_LegendItems.Clear();
            m_ObsValidPoints.Clear();
        }

        public void Subscribe(ITimeProvider time)
        {
            m_TimeProvider = time;
        }

        /// <summary>
        /// Adds NumberOfCores over every processor returned by the WMI Win32_Processor query; two
        /// processors of four cores give 8, trimmed to 7 below, and no results give 0.
        /// </summary>
        private int GetNumberOfCores()
        {
            int coreCount = 0;
            foreach (var item in new System.Management.ManagementObjectSearcher("Select * from Win32_Processor").Get())
            {
                coreCount += int.Parse(item["NumberOfCores"].ToString());
            }

            // If there is more than 1 core, remove 1 to make sure the UI is snappy
            if (coreCount > 1)
                coreCount--;

            return coreCount;
        }

        /// <summary>
        /// Any event args that are not NewObsValidEventArgs are ignored entirely; each observation
        /// in the batch is handled in order.
        /// </summary>
        public void ReceiveNewObsValid(object sender, EventArgs ea, Dictionary<string, RefFrameProperties> uid2rfrm)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => ReceiveNewObsValid(sender, ea, uid2rfrm)));
                return;
            }

            NewObsValidEventArgs args = ea as NewObsValidEventArgs;

            if (args != null)
            {
                // A null map keeps the previous one, so later batches may omit it.
                if (uid2rfrm != null)
                {
                    m_UID2Rfrm = uid2rfrm;
                }

                foreach (IObsValid obsValid in args.ObsValid)
                {
                    CommonTime displayTime = m_TimeProvider.ConvertToCommonTime(obsValid.TimeStamp);
                    // This description is the shared key for the checkbox tag, both channel names
                    // and the point buffer, so two types with the same description would share
                    // channels.
                    string sName = EnumSupport.GetDescriptionAttributeFromEnumValue(obsValid.ObsType);
                    if (!m_ObsValidSubscribedTo.Contains(sName))
                    {
                        BSMLegendItem legendItem = new BSMLegendItem();
                        // The text must start with the numeric type and a space, because
                        // PublishPoints parses the first word to sort the legend.
                        legendItem.Text = ((int)obsValid.ObsType).ToString() + " " + sName;
                        // The tag carries the description so the checkbox handler can rebuild both
                        // channel names from it.
                        legendItem.CheckBox.Tag = sName;
                        legendItem.CheckBox.Checked = true;
                        legendItem.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
                        legendItem.Swatch.BackColor = Color.Black;
                        legendItem.Swatch.Visible = false;
                        m_LegendItems.Add(legendItem);
                        try
                        {
                            // Accepted channel: green with round markers, paired with the shared X
                            // and Y scales and starting at this first observation's time.
                            GraphingChannelWithDateTime newChannel = new GraphingChannelWithDateTime(
                                GraphingChannelWithDateTime.Content.Unknown,
                                true, // Visible
                                true, // Line
                                true, // Shape
                                false, // Fill
                                true, // Legend
                                sName+"Valid", // Name
                                1, // Thickness
                                Color.Green, // LineColor
                                Color.Green, // ShapeColor
                                Color.Green, // FillColor
                                MARKER_SIZE + 1, // ShapeSize
                                GraphingChannelWithDateTime.Style.Bars, // PlottingStyle
                                Orientation.Vertical,
                                2,                  // ScaleEndMarginPixels
                                false, // AbsMean
                                0,						// Rotation
                                0,						// Scale
                            m_XScaleObsValid_DateTime, // The Scale object to pair the channel with
                                m_YScaleObsValid_Base10,	// The Scale object to pair the channel with
                                displayTime.DateTime, // TOC
                                new TimeSpan(), // Conversion Time
                                0,                  // ConversionAmount
                                15,                 // AbsoluteMinimumMarkerGapPixels
                                false,              // Force re-draw
                                true               // Animate when added to view
                                );

                            newChannel.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Circle;
                            m_ViewPortObsValid.AddChannel(newChannel);

                            // Rejected channel: red, larger shape size and no marker shape; its
                            // name differs from the accepted channel only by the suffix.
                            newChannel = new GraphingChannelWithDateTime(
                                GraphingChannelWithDateTime.Content.Unknown,
                                true, // Visible
                                true, // Line
                                true, // Shape
                                false, // Fill
                                true, // Legend
                                sName+"Invalid", // Name
                                1, // Thickness
                                Color.Red, // LineColor
                                Color.Red, // ShapeColor
                                Color.Red, // FillColor
                                (float)(MARKER_SIZE * 2.5), // ShapeSize
                                GraphingChannelWithDateTime.Style.Bars, // PlottingStyle
                                Orientation.Vertical,
                                2,                  // ScaleEndMarginPixels
                                false, // AbsMean
                                0,						// Rotation
                                0,						// Scale
                            m_XScaleObsValid_DateTime, // The Scale object to pair the channel with
                                m_YScaleObsValid_Base10,	// The Scale object to pair the channel with
                                displayTime.DateTime, // TOC
                                new TimeSpan(), // Conversion Time
                                0,                  // ConversionAmount
                                15,                 // AbsoluteMinimumMarkerGapPixels
                                false,              // Force re-draw
                                true               // Animate when added to view
                                );

                            newChannel.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.None;
                            m_ViewPortObsValid.AddChannel(newChannel);

                            m_ObsValidSubscribedTo.Add(sName);
                        }
                        catch (Exception Ex)
                        {
                            // The failure is only logged; the point is still buffered below even
                            // though its channels may not exist.
                            WindowsEvent.Log(Ex);
                        }
                    }

                    // Runs for every observation, whether or not its type was new.
                    UpdateValid(sName, displayTime, obsValid);
                }
            }
        }

        /// <summary>
        /// One checkbox controls both channels of its type, found by rebuilding the names from the
        /// tag; the view is refreshed after each change.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox cb = sender as StandardCheckBox;
            if (cb != null)
            {
                GraphingChannelWithDateTime channel = m_ViewPortObsValid.GetChannel((cb.Tag as string) + "Valid");
                if (channel != null)
                {
                    channel.ChannelVisible = cb.Checked;
                    m_ViewPortObsValid.Refresh();
                }

                GraphingChannelWithDateTime channel2 = m_ViewPortObsValid.GetChannel((cb.Tag as string) + "Invalid");
                if (channel2 != null)
                {
                    channel2.ChannelVisible = cb.Checked;
                    m_ViewPortObsValid.Refresh();
                }
            }
        }

        public void PublishPoints(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                // Re-posts asynchronously to the UI thread, so the calling thread does not wait
                // for the plot to update.
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(PublishPoints), sender, eaList);
            }
            else
            {
                if (m_LegendItems.Count > 0 && m_LegendFlowControl.Controls.Count != m_LegendItems.Count)
                {
                    m_LegendFlowControl.Controls.Clear();
                    // Sorting parses the numeric prefix, so "3 …" comes before "12 …", which plain
                    // string order would reverse.
                    m_LegendFlowControl.Controls.AddRange(m_LegendItems.OrderBy(x => int.Parse(x.Text.Split(' ')[0])).ToArray());
                }

                // Rejected channels get their points in this first pass and accepted channels in
                // the second; a buffered name with no channel is skipped and kept for a later
                // publish.
                foreach (string name in m_ObsValidPoints.Keys.ToList())
                {
                    GraphingChannelWithDateTime ch = m_ViewPortObsValid.GetChannel(name.ToString());
                    if (ch == null)
                        continue;
                    if (ch.Name.Contains("Invalid"))
                    {
                        ch.AddRange(m_ObsValidPoints[name]);
                        m_ObsValidPoints.Remove(name);
                    }
                }

                foreach (string name in m_ObsValidPoints.Keys.ToList())
                {
                    GraphingChannelWithDateTime ch = m_ViewPortObsValid.GetChannel(name.ToString());
                    if (ch == null)
                        continue;
                    // Contains is case-sensitive, so "Invalid" alone does not match "Valid"; the
                    // EndsWith test also keeps out rejected channels whose description itself
                    // contains "Valid".
                    if (ch.Name.Contains("Valid") && !ch.Name.EndsWith("Invalid"))
                    {
                        ch.AddRange(m_ObsValidPoints[name]);
                        m_ObsValidPoints.Remove(name);
                    }
                }

                // The view is fitted only after both passes have added their points.
                m_ViewPortObsValid.ZoomToFit(true, false);
            }
        }

        /// <summary>
        /// Uses a blocking Invoke, so the buffer dictionary is only ever touched on the UI thread
        /// and the caller waits until the point is stored.
        /// </summary>
        private void UpdateValid(string sName, CommonTime displayTime,
            IObsValid ObsValid)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateValidHandler(UpdateValid),
                    new object[] { sName, displayTime, ObsValid });
            }
            else
            {
                try
                {
                    // The Y value is the numeric observation type, so each type plots along its
                    // own level, for example type 4 at y = 4.
                    GraphingChannelItemWithDateTime item = new GraphingChannelItemWithDateTime(
                       new ReferenceFrameUID(), "",
                       displayTime.DateTime, (double)ObsValid.ObsType, "");
                    
                    // The validity flag picks the suffix, and so the red or green channel the
                    // point will be published to.
                    if (ObsValid.Valid)
                    {
                        sName = sName + "Valid";
                    }
                    else
                    {
                        sName = sName + "Invalid";
                    }
                    if (!m_ObsValidPoints.ContainsKey(sName))
                    {
                        m_ObsValidPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    }

                    item.Status = ObsValid.Description;
                    m_ObsValidPoints[sName].Add(item);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Relays the time scale's own change event unchanged to outside listeners.
        /// </summary>
        private void m_XScaleObsValid_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (DateTimeScaleChangedEvent != null)
            {
                DateTimeScaleChangedEvent(sender, ea);
            }
        }

        /// <summary>
        /// Runs the resize layout once on load so the viewport fits the designer sizes before any
        /// resize happens.
        /// </summary>
        private void ObsValidSeriesPlotControl_Load(object sender, EventArgs e)
        {
            ObsValidSeriesPlotControl_Resize(null, null);
        }

        /// <summary>
        /// The viewport is redrawn so plotted points follow the new Y range.
        /// </summary>
        private void m_YScaleObsValid_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortObsValid.Refresh();
        }

        /// <summary>
        /// With designer sizes (group box 993 × 614, viewport Left 81, X scale height 61), width =
        /// 912, height = 614 − 23 − 61 − 36 = 494, and the viewport goes to y = 3 + 23 = 26 with
        /// width 912 − 23 = 889.
        /// </summary>
        private void ObsValidSeriesPlotControl_Resize(object sender, EventArgs e)
        {
            int width = m_GraphGroupBox.Width - m_ViewPortObsValid.Left;

            int viewportheight = m_GraphGroupBox.Height - m_ViewPortGap - m_XScaleObsValid_DateTime.Height - m_Padding * 12;
            Rectangle newbounds = new Rectangle(m_YScaleObsValid_Base10.Right, m_GraphGroupBox.Top + m_ViewPortGap, width - m_ViewPortGap, viewportheight);
            m_ViewPortObsValid.Bounds = newbounds;

            // Both scales are realigned after the bounds change so their edges match the new
            // viewport.
            m_ViewPortObsValid.AlignScaleToSide(m_YScaleObsValid_Base10, AnchorStyles.Left);
            m_ViewPortObsValid.AlignScaleToSide(m_XScaleObsValid_DateTime, AnchorStyles.Bottom);
        }

        /// <summary>
        /// Each entry is read as time at index 0, an ObsType name at index 1 and value text at
        /// index 3; the time is taken from the first entry only and per-point texts are joined with
        /// " | ".
        /// </summary>
        private void m_ViewPortObsValid_HitTestInfoListEvent(List<string[]> InfoList)
        {
            if (InfoList.Count > 0)
            {

                m_XLabelInfo.Text = "Time: " + InfoList[0][0];
                m_YValueInfo.Text = string.Empty;
                foreach (string[] sArray in InfoList)
                {
                    // Enum.Parse throws if the second field is not an ObsType name.
                    ObsType type = (ObsType)Enum.Parse(typeof(ObsType), sArray[1]);
                    string sValue = sArray[3];

                    // An empty value shows only the type's description.
                    if (sValue == "")
                    {
                        if (m_YValueInfo.Text != string.Empty)
                        {
                            m_YValueInfo.Text += " | ";
                        }
                        m_YValueInfo.Text += type.GetDescriptionAttributeFromEnumValue();
                    }
                    else if (sValue.Contains("|"))
                    {
                        // The part before the first '|' holds tagged fields and the second part is
                        // shown as text, for example "Src:123,F:2|text".
                        string[] vals = sValue.Split('|');
                        string srcVal = string.Empty;
                        string FID = string.Empty;

                        int srcIndex = vals[0].IndexOf("Src:");
                        if (srcIndex >= 0)
                        {
                            long srcUID;
                            // The digits after "Src:" up to the next comma are a numeric device
                            // id, converted to base64 and looked up; an unknown id shows the
                            // base64 string itself.
                            if (long.TryParse(vals[0].Substring(srcIndex + 4).Split(',')[0], out srcUID))
                            {
                                string srcStr = new DeviceUID(srcUID).ValueAsBase64String();
                                RefFrameProperties rfrm = null;
                                if (m_UID2Rfrm.TryGetValue(srcStr, out rfrm))
                                {
                                    srcVal = rfrm.Name;
                                }
                                else
                                {
                                    srcVal = srcStr;
                                }
                            }
                        }
                        srcIndex = vals[0].IndexOf("F:");
                        if (srcIndex >= 0)
                        {
                            int fidFilter;
                            // The integer after the first "F:" is cast to eFilterID and shown as
                            // its description in parentheses; a failed parse leaves the filter
                            // text empty.
                            if (int.TryParse(vals[0].Substring(srcIndex + 2).Split(',')[0], out fidFilter))
                            {
                                FID = "(" + ((Observations.eFilterID)fidFilter).GetDescriptionAttributeFromEnumValue() + ")";
                            }
                        }
                        if (m_YValueInfo.Text != string.Empty)
                        {
                            m_YValueInfo.Text += " | ";
                        }
                        // Joins source name, filter and text with no separator between them.
                        m_YValueInfo.Text += srcVal + FID + vals[1];
                    }
                    else
                    {
                        if (m_YValueInfo.Text != string.Empty)
                        {
                            m_YValueInfo.Text += " | ";
                        }
                        m_YValueInfo.Text += sValue;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the time window to the given start and span, and resets Y to start at 0 with the Y
        /// scale's minimum span (15 in the designer), enough for type values up to 15.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_XScaleObsValid_DateTime.StartUnits = start;
            m_XScaleObsValid_DateTime.SpanUnits = span;

            m_YScaleObsValid_Base10.StartUnits = 0;
            m_YScaleObsValid_Base10.SpanUnits = m_YScaleObsValid_Base10.MinSpanUnits;
        }

        /// <summary>
        /// Viewport pans and zooms are reported as a model-property change, with the time scale as
        /// sender.
        /// </summary>
        private void m_ViewPortObsValid_ViewChangedEvent(object sender, EventArgs args)
        {
            if (DateTimeScaleChangedEvent != null)
            {
                DateTimeScaleChangedEvent(m_XScaleObsValid_DateTime,
                    new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
            }
        }

        /// <summary>
        /// Disposes the component container when disposing; child controls are released by the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the child controls; the viewport bounds set here are only starting
        /// values, because the resize handler recomputes them.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_XScaleObsValid_DateTime = new Scale_DateTime();
            this.m_LegendFlowControl = new FlowLayoutPanel();
            this.m_LegendGroupBox = new GroupBox();
            this.m_GraphGroupBox = new GroupBox();
            this.m_ViewPortObsValid = new ViewPortWithDateTime();
            this.m_YScaleObsValid_Base10 = new Scale_Base10();
            this.m_XLabelInfo = new StandardLabel();
            this.m_YValueInfo = new StandardTextBox();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_XScaleObsValid_DateTime
            // 
            this.m_XScaleObsValid_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleObsValid_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleObsValid_DateTime.AbsoluteMinimumMarkerGapUnits = TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleObsValid_DateTime.AllowUserInteraction = true;
            this.m_XScaleObsValid_DateTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.m_XScaleObsValid_DateTime.BackColor = Color.Black;
            this.m_XScaleObsValid_DateTime.ForeColor = Color.SteelBlue;
            this.m_XScaleObsValid_DateTime.InvertMarkers = true;
            this.m_XScaleObsValid_DateTime.Label = "";
            this.m_XScaleObsValid_DateTime.Location = new Point(81, 550);
            this.m_XScaleObsValid_DateTime.Margin = new Padding(0);
            this.m_XScaleObsValid_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleObsValid_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleObsValid_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleObsValid_DateTime.MinMarkerGapPixels = 18.5076465606689D;
            this.m_XScaleObsValid_DateTime.MinSpanUnits = TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleObsValid_DateTime.Name = "m_XScaleObsValid_DateTime";
            this.m_XScaleObsValid_DateTime.ReverseScale = false;
            this.m_XScaleObsValid_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleObsValid_DateTime.ScaleLinesColor = Color.SteelBlue;
            this.m_XScaleObsValid_DateTime.ScaleOrientation = Orientation.Horizontal;
            this.m_XScaleObsValid_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleObsValid_DateTime.ScaleTextColor = Color.SteelBlue;
            this.m_XScaleObsValid_DateTime.ScaleTextOrientation = Orientation.Horizontal;
            this.m_XScaleObsValid_DateTime.Size = new Size(895, 61);
            this.m_XScaleObsValid_DateTime.SpanUnits = TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleObsValid_DateTime.StartUnits = new DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleObsValid_DateTime.TabIndex = 3;
            this.m_XScaleObsValid_DateTime.Visited = false;
            this.m_XScaleObsValid_DateTime.ZoomReference = Scale_DateTime.ZoomReferencePoint.MidPoint;
            this.m_XScaleObsValid_DateTime.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(this.m_XScaleObsValid_DateTime_ScaleChangedEvent);
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.AutoScroll = true;
            this.m_LegendFlowControl.Dock = DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new Point(3, 16);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new Size(276, 537);
            this.m_LegendFlowControl.TabIndex = 5;
            this.m_LegendFlowControl.AutoScroll = true;
            // 
            // m_LegendGroupBox
            // 
            this.m_LegendGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.m_LegendGroupBox.Controls.Add(this.m_LegendFlowControl);
            this.m_LegendGroupBox.ForeColor = Color.SteelBlue;
            this.m_LegendGroupBox.Location = new Point(1002, 3);
            this.m_LegendGroupBox.Name = "m_LegendGroupBox";
            this.m_LegendGroupBox.Size = new Size(282, 500);
            this.m_LegendGroupBox.TabIndex = 6;
            this.m_LegendGroupBox.TabStop = false;
            this.m_LegendGroupBox.Text = "Legend";
            // 
            // m_GraphGroupBox
            // 
            this.m_GraphGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortObsValid);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleObsValid_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleObsValid_DateTime);
            this.m_GraphGroupBox.ForeColor = Color.SteelBlue;
            this.m_GraphGroupBox.Location = new Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortObsValid
            // 
            this.m_ViewPortObsValid.AlternateLabelPosition = false;
            this.m_ViewPortObsValid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_ViewPortObsValid.AxisColor = Color.SteelBlue;
            this.m_ViewPortObsValid.BackColor = Color.Black;
            this.m_ViewPortObsValid.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortObsValid.BottomColor = Color.Black;
            this.m_ViewPortObsValid.DisableContextMenu = false;
            this.m_ViewPortObsValid.DisableUserInteraction = false;
            this.m_ViewPortObsValid.Font = new Font("Arial", 8F);
            this.m_ViewPortObsValid.GridVisible = true;
            this.m_ViewPortObsValid.HitTestEvents = false;
            this.m_ViewPortObsValid.HitTestInformation = false;
            this.m_ViewPortObsValid.HitTestInfoList = true;
            this.m_ViewPortObsValid.HitTestCompatiblityMode = false;
            this.m_ViewPortObsValid.Location = new Point(81, 26);
            this.m_ViewPortObsValid.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortObsValid.Margin = new Padding(0);
            this.m_ViewPortObsValid.Name = "m_ViewPortObsValid";
            this.m_ViewPortObsValid.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortObsValid.Size = new Size(895, 524);
            this.m_ViewPortObsValid.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortObsValid.TabIndex = 2;
            this.m_ViewPortObsValid.TopColor = Color.Black;
            this.m_ViewPortObsValid.XCursor = -1;
            this.m_ViewPortObsValid.YCursor = -1;
            this.m_ViewPortObsValid.ZoomToFitOnRestore = true;
            this.m_ViewPortObsValid.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortObsValid_ViewChangedEvent);
            this.m_ViewPortObsValid.HitTestInfoListEvent += new ViewPortWithDateTime.HitTestInfoListDelegate(this.m_ViewPortObsValid_HitTestInfoListEvent);
            // 
            // m_YScaleObsValid_Base10
            // 
            this.m_YScaleObsValid_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleObsValid_Base10.AbsoluteMinimumMarkerGapUnits = 0.1D;
            this.m_YScaleObsValid_Base10.AllowScaleUserInteraction = false;
            this.m_YScaleObsValid_Base10.AllowUserInteraction = false;
            this.m_YScaleObsValid_Base10.BackColor = Color.Black;
            this.m_YScaleObsValid_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleObsValid_Base10.GuideColor = Color.Orange;
            this.m_YScaleObsValid_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleObsValid_Base10.GuideExtensionVisible = false;
            this.m_YScaleObsValid_Base10.GuideSize = 1D;
            this.m_YScaleObsValid_Base10.GuideUnits = 1D;
            this.m_YScaleObsValid_Base10.GuideVisible = false;
            this.m_YScaleObsValid_Base10.InvertMarkers = false;
            this.m_YScaleObsValid_Base10.Label = "Valid";
            this.m_YScaleObsValid_Base10.Location = new Point(3, 16);
            this.m_YScaleObsValid_Base10.Margin = new Padding(0);
            this.m_YScaleObsValid_Base10.MarkerLengthMajor = 16;
            this.m_YScaleObsValid_Base10.MarkerLengthMinor = 4;
            this.m_YScaleObsValid_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleObsValid_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleObsValid_Base10.MinSpanUnits = 15D;
            this.m_YScaleObsValid_Base10.Name = "m_YScaleObsValid_Base10";
            this.m_YScaleObsValid_Base10.ReverseScale = true;
            this.m_YScaleObsValid_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleObsValid_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleObsValid_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleObsValid_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleObsValid_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleObsValid_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleObsValid_Base10.Size = new Size(78, 534);
            this.m_YScaleObsValid_Base10.SpanUnits = 15D;
            this.m_YScaleObsValid_Base10.StartUnits = 0D;
            this.m_YScaleObsValid_Base10.TabIndex = 4;
            this.m_YScaleObsValid_Base10.Visited = false;
            this.m_YScaleObsValid_Base10.ZoomReference = Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_XLabelInfo
            // 
            this.m_XLabelInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.m_XLabelInfo.AutoSize = true;
            this.m_XLabelInfo.BackColor = Color.Black;
            this.m_XLabelInfo.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_XLabelInfo.ForeColor = Color.SteelBlue;
            this.m_XLabelInfo.Location = new Point(1001, 506);
            this.m_XLabelInfo.Name = "m_XLabelInfo";
            this.m_XLabelInfo.Size = new Size(38, 15);
            this.m_XLabelInfo.TabIndex = 7;
            this.m_XLabelInfo.Text = "Time:";
            // 
            // m_YValueInfo
            // 
            this.m_YValueInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.m_YValueInfo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.m_YValueInfo.BackColor = Color.Black;
            this.m_YValueInfo.BorderStyle = BorderStyle.None;
            this.m_YValueInfo.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_YValueInfo.ForeColor = Color.SteelBlue;
            this.m_YValueInfo.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_YValueInfo.HighlightForeColor = Color.Black;
            this.m_YValueInfo.HighlightOnUserModify = true;
            this.m_YValueInfo.Location = new Point(1001, 521);
            this.m_YValueInfo.Margin = new Padding(5);
            this.m_YValueInfo.MultilineSupportsEnter = true;
            this.m_YValueInfo.Multiline = true;
            this.m_YValueInfo.WordWrap = true;
            this.m_YValueInfo.Name = "m_YValueInfo";
            this.m_YValueInfo.Size = new Size(286, 100);
            this.m_YValueInfo.TabIndex = 7;
            this.m_YValueInfo.Text = "Value:";
            this.m_YValueInfo.UserModified = false;
            // 
            // ObsValidPlotControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new Size(800, 250);
            this.Name = "ObsValidPlotControl";
            this.Size = new Size(1295, 620);
            this.Load += new EventHandler(this.ObsValidSeriesPlotControl_Load);
            this.Resize += new EventHandler(this.ObsValidSeriesPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
