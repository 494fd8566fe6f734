/*
 * One block of a nav text read-out: a group label line (frame picture, name, state picture and the
 * stopwatch age) over the group's info lines (picture, label and data) and a status scroller strip.
 * The owning INavText sizes the fonts; CalcTotalSize measures the block with them and Bounds is
 * set from the result, and NavTextGroup_Paint draws the block inside Bounds with the owner's fonts
 * and colours. A label "Name%%%Parent" shows the part after the marker in the qualifier font.
 * String and line changes are passed up to the owner, which lays out again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class NavTextGroup
    {
        private const string c_QualifierMarker = "%%%";
        private const int c_ImageGap = 3;

        private readonly NavTextStringCollection m_InfoLines;
        private readonly StatusScroller m_StatusScroller;
        private Rectangle m_Bounds;
        private readonly HashSet<DepthThresholdReferenceFrameUID> m_ActiveDepthAlarms = new HashSet<DepthThresholdReferenceFrameUID>();

        public NavTextGroup()
        {
            m_InfoLines = new NavTextStringCollection(this);
            m_StatusScroller = new StatusScroller(this);
            GroupLabel = string.Empty;
            CurrentGroupImageType = ImageProvider.ImageType.None;
            CurrentStateImageType = ImageProvider.ImageType.None;
            StopwatchVisible = true;
            IsDataChanging = true;
        }

        public INavText Parent { get; set; }
        public ReferenceFrameUID SourceUID { get; set; }
        public string GroupLabel { get; set; }
        public ImageProvider.ImageType CurrentGroupImageType { get; set; }
        public ImageProvider.ImageType CurrentStateImageType { get; set; }
        public Color DeviceColor { get; set; }
        public bool StopwatchVisible { get; set; }
        public bool IsDataChanging { get; set; }

        public NavTextStringCollection InfoLines
        {
            get { return m_InfoLines; }
        }

        public Rectangle Bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public Point Location
        {
            get { return m_Bounds.Location; }
            set { m_Bounds.Location = value; }
        }

        public Image GroupImage32x32
        {
            get { return GetImage(CurrentGroupImageType, ImageProvider.ImageSize.Large); }
        }

        /// <summary>
        /// The oldest age among the lines that drive the stopwatch, or 0 when none does.
        /// </summary>
        public double AgeSeconds
        {
            get
            {
                double dAge = 0.0;
                foreach (NavTextString line in m_InfoLines)
                {
                    if (line.AgeAffectsStopwatch && line.AgeSeconds > dAge)
                    {
                        dAge = line.AgeSeconds;
                    }
                }
                return dAge;
            }
        }

        private static Image GetImage(ImageProvider.ImageType type, ImageProvider.ImageSize size)
        {
            if (type == ImageProvider.ImageType.None)
            {
                return null;
            }
            return ImageProvider.GetJobImage(type, size, ImageProvider.ImageState.Undamaged);
        }

        /// <summary>
        /// Measures text drawn without GDI+ padding. bounds gets the width and the height from the
        /// top of the tallest letters to the bottom of the descenders; fVerticalTab gets the blank
        /// band above the letters (the font's internal leading), which a caller subtracts from y
        /// so that the letters start where the line starts.
        /// </summary>
        public static void GetLineStats(Graphics g, Font font, string text, ref float fVerticalTab, ref SizeF bounds)
        {
            FontFamily family = font.FontFamily;
            float fEm = family.GetEmHeight(font.Style);
            float fCell = family.GetCellAscent(font.Style) + family.GetCellDescent(font.Style);
            float fScale = font.GetHeight(g) / family.GetLineSpacing(font.Style);

            fVerticalTab = Math.Max(0.0f, (fCell - fEm) * fScale);
            SizeF size = g.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
            bounds = new SizeF(size.Width, fCell * fScale - fVerticalTab);
        }

        private static SizeF Measure(Graphics g, Font font, string text)
        {
            SizeF bounds = new SizeF(0, 0);
            if (!string.IsNullOrEmpty(text))
            {
                float fVerticalTab = 0;
                GetLineStats(g, font, text, ref fVerticalTab, ref bounds);
            }
            return bounds;
        }

        private void SplitLabel(out string sName, out string sQualifier)
        {
            string label = GroupLabel ?? string.Empty;
            int nMarker = label.IndexOf(c_QualifierMarker, StringComparison.Ordinal);
            sName = nMarker < 0 ? label : label.Substring(0, nMarker);
            sQualifier = nMarker < 0 ? string.Empty : " (" + label.Substring(nMarker + c_QualifierMarker.Length) + ")";
        }

        /// <summary>
        /// Size of the whole block with the given fonts; nVerticalSpacing gets the part of the
        /// height that does not scale with the fonts (borders, line gaps, status scroller).
        /// </summary>
        public SizeF CalcTotalSize(Graphics g, Font groupLabelFont, Font infoLineLabelFont, Font infoLineDataFont, out int nVerticalSpacing)
        {
            int nBorder = Parent != null ? Parent.BorderWidth : 0;
            int nHorizontal = Parent != null ? Parent.HorizontalSpacing : 0;
            int nLineSpacing = Parent != null ? Parent.InterLineVerticalSpacing : 0;
            int nIndent = Parent != null ? Parent.Indent : 0;
            int nLabelToData = Parent != null ? Parent.LabelToDataMinHorizontalSpace : 0;

            SizeF label = Measure(g, groupLabelFont, GroupLabel);
            float fWidth = label.Width + (Parent != null ? Parent.AgeRegionWidth : 0);
            if (GroupImage32x32 != null)
            {
                fWidth += GroupImage32x32.Width + c_ImageGap;
            }
            float fHeight = label.Height;
            nVerticalSpacing = nLineSpacing;

            foreach (NavTextString line in m_InfoLines)
            {
                if (!line.Visible)
                {
                    continue;
                }
                SizeF lineLabel = Measure(g, infoLineLabelFont, line.LabelText);
                SizeF lineData = Measure(g, infoLineDataFont, line.DataText);
                Image image = line.Image24x24;
                float fLineWidth = nIndent + (image != null ? image.Width + c_ImageGap : 0) + lineLabel.Width + nLabelToData + lineData.Width;
                fWidth = Math.Max(fWidth, fLineWidth);
                fHeight += Math.Max(lineLabel.Height, lineData.Height);
                nVerticalSpacing += nLineSpacing;
            }

            nVerticalSpacing += (Parent != null ? Parent.StatusScrollerHeight : 0) + nBorder * 2;
            return new SizeF(fWidth + (nHorizontal + nBorder) * 2, fHeight + nVerticalSpacing);
        }

        public void NavTextGroup_Paint(object sender, PaintEventArgs e)
        {
            if (Parent == null || Parent.GroupLabelFont == null || Parent.InfoLineLabelFont == null || Parent.InfoLineDataFont == null)
            {
                return;
            }

            Graphics g = e.Graphics;
            INavText nav = Parent;
            Rectangle rc = m_Bounds;

            using (SolidBrush back = new SolidBrush(nav.BackColor))
            {
                g.FillRectangle(back, rc);
            }
            if (nav.GroupingStyle != GroupingStyle.SeparatorLine && nav.BorderWidth > 0)
            {
                using (Pen border = new Pen(nav.BorderColour, nav.BorderWidth))
                {
                    Rectangle rcBorder = rc;
                    rcBorder.Inflate(-nav.BorderWidth / 2 - 1, -nav.BorderWidth / 2 - 1);
                    if (nav.GroupingStyle == GroupingStyle.RoundedRectangleGroup)
                    {
                        SmoothingMode oldMode = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        using (GraphicsPath path = GraphicsSupport.CreateRoundedRectanglePath(rcBorder, 8.0f))
                        {
                            g.DrawPath(border, path);
                        }
                        g.SmoothingMode = oldMode;
                    }
                    else
                    {
                        g.DrawRectangle(border, rcBorder);
                    }
                }
            }

            float fLeft = rc.Left + nav.BorderWidth + nav.HorizontalSpacing;
            float fRight = rc.Right - nav.BorderWidth - nav.HorizontalSpacing;
            float y = rc.Top + nav.BorderWidth;

            // Group label line: picture, name, qualifier, state picture, then the age at the right.
            string sName;
            string sQualifier;
            SplitLabel(out sName, out sQualifier);
            float fLabelTab = 0;
            SizeF labelSize = new SizeF(0, 0);
            GetLineStats(g, nav.GroupLabelFont, sName.Length > 0 ? sName : " ", ref fLabelTab, ref labelSize);

            float x = fLeft;
            Image groupImage = GroupImage32x32;
            if (groupImage != null)
            {
                float fSide = Math.Min(groupImage.Width, labelSize.Height);
                g.DrawImage(groupImage, x, y + (labelSize.Height - fSide) / 2, fSide, fSide);
                x += groupImage.Width + c_ImageGap;
            }
            using (SolidBrush labelBrush = new SolidBrush(nav.GroupLabelColour))
            {
                g.DrawString(sName, nav.GroupLabelFont, labelBrush, x, y - fLabelTab, StringFormat.GenericTypographic);
                x += g.MeasureString(sName, nav.GroupLabelFont, PointF.Empty, StringFormat.GenericTypographic).Width;
                if (sQualifier.Length > 0 && nav.GroupLabelQualifierFont != null)
                {
                    g.DrawString(sQualifier, nav.GroupLabelQualifierFont, labelBrush, x, y + labelSize.Height - nav.GroupLabelQualifierFont.GetHeight(g), StringFormat.GenericTypographic);
                    x += g.MeasureString(sQualifier, nav.GroupLabelQualifierFont, PointF.Empty, StringFormat.GenericTypographic).Width;
                }
            }
            Image stateImage = GetImage(CurrentStateImageType, ImageProvider.ImageSize.Size16x16);
            if (stateImage != null)
            {
                g.DrawImage(stateImage, x + c_ImageGap, y + (labelSize.Height - stateImage.Height) / 2);
            }
            if (StopwatchVisible && nav.AgeFont != null)
            {
                string sAge = string.Format(nav.AgeFormat, Math.Min(AgeSeconds, nav.MaxAgeSeconds));
                SizeF ageSize = g.MeasureString(sAge, nav.AgeFont, PointF.Empty, StringFormat.GenericTypographic);
                using (SolidBrush ageBrush = new SolidBrush(IsDataChanging ? nav.AgeColour : nav.InfoLineDataOldColour))
                {
                    g.DrawString(sAge, nav.AgeFont, ageBrush, fRight - ageSize.Width, y + (labelSize.Height - ageSize.Height) / 2, StringFormat.GenericTypographic);
                }
            }
            if (nav.TextBoundsVisible)
            {
                g.DrawRectangle(Pens.Gray, fLeft, y, fRight - fLeft, labelSize.Height);
            }
            y += labelSize.Height + nav.InterLineVerticalSpacing;

            // Info lines: picture and label from the indent, data right-aligned.
            foreach (NavTextString line in m_InfoLines)
            {
                if (!line.Visible)
                {
                    continue;
                }
                float fDataTab = 0;
                SizeF dataSize = new SizeF(0, 0);
                float fLineLabelTab = 0;
                SizeF lineLabelSize = new SizeF(0, 0);
                GetLineStats(g, nav.InfoLineLabelFont, line.LabelText.Length > 0 ? line.LabelText : " ", ref fLineLabelTab, ref lineLabelSize);
                GetLineStats(g, nav.InfoLineDataFont, line.DataText.Length > 0 ? line.DataText : " ", ref fDataTab, ref dataSize);
                float fLineHeight = Math.Max(lineLabelSize.Height, dataSize.Height);

                x = fLeft + nav.Indent;
                Image lineImage = line.Image24x24;
                if (lineImage != null)
                {
                    float fSide = Math.Min(lineImage.Width, fLineHeight);
                    g.DrawImage(lineImage, x, y + (fLineHeight - fSide) / 2, fSide, fSide);
                    x += lineImage.Width + c_ImageGap;
                }
                using (SolidBrush lineLabelBrush = new SolidBrush(nav.InfoLineLabelColour))
                {
                    g.DrawString(line.LabelText, nav.InfoLineLabelFont, lineLabelBrush, x, y + fLineHeight - lineLabelSize.Height - fLineLabelTab, StringFormat.GenericTypographic);
                }

                bool bOld = line.AgeSeconds > line.TimeToInvalidSeconds;
                if (!(bOld && line.HideDataWhenOld))
                {
                    Color dataColour = line.UseForcedAlwaysNewColour ? nav.InfoLineDataForceAlwaysNewColor : (bOld ? nav.InfoLineDataOldColour : nav.InfoLineDataNewColour);
                    bool bUnderline = (line.NavTextAttribute & NavTextAttribute.Underline) != 0;
                    Font dataFont = bUnderline ? new Font(nav.InfoLineDataFont, nav.InfoLineDataFont.Style | FontStyle.Underline) : nav.InfoLineDataFont;
                    try
                    {
                        using (SolidBrush dataBrush = new SolidBrush(dataColour))
                        {
                            g.DrawString(line.DataText, dataFont, dataBrush, fRight - dataSize.Width, y + fLineHeight - dataSize.Height - fDataTab, StringFormat.GenericTypographic);
                        }
                    }
                    finally
                    {
                        if (bUnderline)
                        {
                            dataFont.Dispose();
                        }
                    }
                }
                if (nav.TextBoundsVisible)
                {
                    g.DrawRectangle(Pens.Gray, fLeft + nav.Indent, y, fRight - fLeft - nav.Indent, fLineHeight);
                }
                y += fLineHeight + nav.InterLineVerticalSpacing;
            }

            m_StatusScroller.Bounds = new Rectangle((int)fLeft, (int)y, (int)(fRight - fLeft), nav.StatusScrollerHeight);
            m_StatusScroller.StatusScroller_Paint(sender, e);
        }

        /// <summary>
        /// Ages every line by the elapsed time and repaints the group when a shown whole second
        /// or a line's old/new state changes.
        /// </summary>
        public void UpdateAge(double dElapsedSeconds)
        {
            bool bRepaint = false;
            double dOldAge = AgeSeconds;
            foreach (NavTextString line in m_InfoLines)
            {
                bool bWasOld = line.AgeSeconds > line.TimeToInvalidSeconds;
                line.AgeSeconds += dElapsedSeconds;
                bRepaint |= bWasOld != (line.AgeSeconds > line.TimeToInvalidSeconds);
            }
            bRepaint |= StopwatchVisible && (int)dOldAge != (int)AgeSeconds;
            if (bRepaint && Parent != null)
            {
                Parent.ForceRepaint(this, false);
            }
        }

        public NavTextGroup Clone()
        {
            NavTextGroup clone = new NavTextGroup();
            clone.SourceUID = SourceUID;
            clone.GroupLabel = GroupLabel;
            clone.CurrentGroupImageType = CurrentGroupImageType;
            clone.CurrentStateImageType = CurrentStateImageType;
            clone.DeviceColor = DeviceColor;
            clone.StopwatchVisible = StopwatchVisible;
            clone.IsDataChanging = IsDataChanging;
            clone.Bounds = Bounds;
            foreach (NavTextString line in m_InfoLines)
            {
                clone.InfoLines.Add(line.Clone());
            }
            return clone;
        }

        public void AddStatusBlob(Color color)
        {
            m_StatusScroller.AddStatusBlob(color);
        }

        public void ClearStatusScroller()
        {
            m_StatusScroller.Clear();
        }

        public void StatusScrollerRefreshRequired()
        {
            if (Parent != null)
            {
                Parent.ForceRepaint(this, false);
            }
        }

        public void SetForceAlwaysNewColorForSpecificNavTextFields(bool bForce, List<NavTextField> fields)
        {
            foreach (NavTextString line in m_InfoLines)
            {
                if (fields.Contains(line.Field))
                {
                    line.UseForcedAlwaysNewColour = bForce;
                }
            }
        }

        public void SetImageTypeForSpecificNavTextFields(ImageProvider.ImageType imageType, List<NavTextField> fields)
        {
            foreach (NavTextString line in m_InfoLines)
            {
                if (fields.Contains(line.Field))
                {
                    line.CurrentImageType = imageType;
                }
            }
        }

        /// <summary>
        /// Records whether the given depth threshold alarm is raised for this group; the depth lines
        /// show the depth threshold picture while any alarm is raised. Returns true when the state
        /// changed.
        /// </summary>
        public bool SetDepthAlarmState(DepthThresholdReferenceFrameUID depthAlarmUid, bool bAlarmActive)
        {
            bool bChanged = bAlarmActive ? m_ActiveDepthAlarms.Add(depthAlarmUid) : m_ActiveDepthAlarms.Remove(depthAlarmUid);
            if (bChanged)
            {
                SetImageTypeForSpecificNavTextFields(m_ActiveDepthAlarms.Count > 0 ? ImageProvider.ImageType.DepthThreshold : ImageProvider.ImageType.None,
                    new List<NavTextField> { NavTextField.Depth, NavTextField.INSDepth });
                Parent?.ForceRepaint(this, false);
            }
            return bChanged;
        }

        public void SetLineAttributes(NavTextField field, NavTextAttribute attributes)
        {
            foreach (NavTextString line in m_InfoLines)
            {
                if (line.Field == field && line.NavTextAttribute != attributes)
                {
                    line.NavTextAttribute = attributes;
                    if (Parent != null)
                    {
                        Parent.ForceRepaint(this, false);
                    }
                }
            }
        }

        public void StringModified(NavTextString item)
        {
            if (Parent != null)
            {
                Parent.StringModified(this);
            }
        }

        public void StringAdded(NavTextString item)
        {
            StringModified(item);
        }

        public void StringRemoved(NavTextString item)
        {
            StringModified(item);
        }
    }
}
