/*
 * The common part of the labelled unit boxes (depth, heading, pitch and roll, positions and so
 * on): one row per value, each a caption label followed by a NumericBox of the given unit type,
 * stacked top to bottom and stretched to the control's width. The rows act as one unit-aware
 * control: it counts as modified when any row is, undo and clearing act on every row, settings
 * such as decimals, limits, read-only and highlight apply to every row, and each row's edit is
 * passed on as this control's change event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public abstract class UnitBoxBase : UserControl, IUnitAwareControl
    {
        private const int c_nGap = 4;

        private readonly Label[] m_Labels;
        private readonly NumericBox[] m_Boxes;

        protected UnitBoxBase(UnitType unitType, params string[] captions)
        {
            m_Labels = new Label[captions.Length];
            m_Boxes = new NumericBox[captions.Length];

            SuspendLayout();
            for (int i = 0; i < captions.Length; i++)
            {
                m_Labels[i] = new Label();
                m_Labels[i].AutoSize = false;
                m_Labels[i].Text = captions[i];
                m_Labels[i].TextAlign = ContentAlignment.MiddleLeft;

                m_Boxes[i] = new NumericBox();
                m_Boxes[i].UnitType = unitType;
                m_Boxes[i].BorderStyle = BorderStyle.FixedSingle;
                m_Boxes[i].TextAlign = HorizontalAlignment.Right;
                m_Boxes[i].UnitAwareControlChangeEvent += Box_UnitAwareControlChangeEvent;
                m_Boxes[i].Enter += Box_Enter;

                Controls.Add(m_Labels[i]);
                Controls.Add(m_Boxes[i]);
            }
            ResumeLayout(false);
        }

        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        protected NumericBox Row(int index)
        {
            return m_Boxes[index];
        }

        protected void SetCaption(int index, string caption)
        {
            m_Labels[index].Text = caption;
            PerformLayout();
        }

        protected string GetCaption(int index)
        {
            return m_Labels[index].Text;
        }

        /// <summary>
        /// Called when one of the boxes receives the focus.
        /// </summary>
        protected virtual void OnBoxEnter(EventArgs e)
        {
        }

        #region Settings shared by every row

        public bool UserModified
        {
            get { return Array.Exists(m_Boxes, b => b.UserModified); }
            set { Array.ForEach(m_Boxes, b => b.UserModified = value); }
        }

        public void UndoModification()
        {
            Array.ForEach(m_Boxes, b => b.UndoModification());
        }

        public bool Valid
        {
            get { return Array.TrueForAll(m_Boxes, b => b.Valid); }
            set { Array.ForEach(m_Boxes, b => b.Valid = value); }
        }

        public bool ReadOnly
        {
            get { return Array.TrueForAll(m_Boxes, b => b.ReadOnly); }
            set { Array.ForEach(m_Boxes, b => b.ReadOnly = value); }
        }

        public uint DecimalPlaces
        {
            get { return m_Boxes[0].DecimalPlaces; }
            set { Array.ForEach(m_Boxes, b => b.DecimalPlaces = value); }
        }

        public double MinValue
        {
            get { return m_Boxes[0].MinValue; }
            set { Array.ForEach(m_Boxes, b => b.MinValue = value); }
        }

        public double MaxValue
        {
            get { return m_Boxes[0].MaxValue; }
            set { Array.ForEach(m_Boxes, b => b.MaxValue = value); }
        }

        public bool HighlightOnUserModify
        {
            get { return m_Boxes[0].HighlightOnUserModify; }
            set { Array.ForEach(m_Boxes, b => b.HighlightOnUserModify = value); }
        }

        public Color HighlightBackColor
        {
            get { return m_Boxes[0].HighlightBackColor; }
            set { Array.ForEach(m_Boxes, b => b.HighlightBackColor = value); }
        }

        public Color HighlightForeColor
        {
            get { return m_Boxes[0].HighlightForeColor; }
            set { Array.ForEach(m_Boxes, b => b.HighlightForeColor = value); }
        }

        #endregion

        #region Layout

        private int CaptionWidth
        {
            get
            {
                int width = 0;
                foreach (Label label in m_Labels)
                {
                    if (!string.IsNullOrEmpty(label.Text))
                    {
                        width = Math.Max(width, label.PreferredWidth + c_nGap);
                    }
                }
                return width;
            }
        }

        private int RowHeight
        {
            get { return m_Boxes[0].PreferredHeight; }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int height = (m_Boxes.Length * (RowHeight + c_nGap)) - c_nGap + Padding.Vertical;
            return new Size(Math.Max(Width, CaptionWidth + 40), height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int captionWidth = CaptionWidth;
            int rowHeight = RowHeight;
            int boxWidth = Math.Max(0, ClientSize.Width - Padding.Horizontal - captionWidth);
            for (int i = 0; i < m_Boxes.Length; i++)
            {
                int y = Padding.Top + (i * (rowHeight + c_nGap));
                m_Labels[i].SetBounds(Padding.Left, y, captionWidth, rowHeight);
                m_Boxes[i].SetBounds(Padding.Left + captionWidth, y, boxWidth, rowHeight);
            }
        }

        #endregion

        private void Box_UnitAwareControlChangeEvent(object sender, UnitAwareControlChangeEventArgs args)
        {
            UnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void Box_Enter(object sender, EventArgs e)
        {
            OnBoxEnter(e);
        }
    }
}
