/*
 * Shows a borderless popup with three image buttons and returns the chosen chart orientation. Each
 * button's Tag is cast to ChartOrientation when it is clicked. The click stores that value in
 * SelectedVesselOrientation, sets DialogResult to OK and closes the form. The caller reads
 * SelectedVesselOrientation after the dialog returns. If the form closes without a click, the
 * property keeps its ShipBowUp default. InitializeComponent assigns no Tag, so each button needs
 * one set through its accessor before it is clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UI
{
	public class PopupOrientationsConfirmForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private SimpleButton m_ButtonA;
		private SimpleButton m_ButtonB;
		private SimpleButton m_ButtonC;
		protected System.Windows.Forms.GroupBox m_GeneralGroupBox;

		public System.Windows.Forms.Control OriginatingButton { get; set; }

		public ChartOrientation SelectedVesselOrientation { get; set; }
		/// <summary>
		/// Accessor to the button.
		/// </summary>
		public SimpleButton ButtonA
		{
			get { return m_ButtonA; }
		}

		/// <summary>
		/// Accessor to the button.
		/// </summary>
		public SimpleButton ButtonB
		{
			get { return m_ButtonB; }
		}

		/// <summary>
		/// Accessor to the button.
		/// </summary>
		public SimpleButton ButtonC
		{
			get { return m_ButtonC; }
		}

		public PopupOrientationsConfirmForm()
		{
			InitializeComponent();

            // Default result, which stays in place when the popup is closed without any button
            // being clicked.
            SelectedVesselOrientation = ChartOrientation.ShipBowUp;
		}

		/// <summary>
		/// Set the selected orientation and close
		/// </summary>
		private void m_ButtonA_Click(object sender, EventArgs e)
		{
            // The Tag must hold a boxed ChartOrientation, since unboxing a null or differently
            // typed Tag throws here.
            SelectedVesselOrientation = (ChartOrientation)m_ButtonA.Tag;
            // DialogResult is set before Close so that a ShowDialog caller sees OK rather than
            // Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

		/// <summary>
		/// Set the selected orientation and close
		/// </summary>
		private void m_ButtonB_Click(object sender, EventArgs e)
		{
            SelectedVesselOrientation = (ChartOrientation)m_ButtonB.Tag;
            DialogResult = DialogResult.OK;
            Close();
        }

		/// <summary>
		/// Set the selected orientation and close
		/// </summary>
		private void m_ButtonC_Click(object sender, EventArgs e)
		{
            SelectedVesselOrientation = (ChartOrientation)m_ButtonC.Tag;
            DialogResult = DialogResult.OK;
            Close();
        }
 
        /// <summary>
        /// Returning null gives an infinite remoting lease, so this object is never collected
        /// through lease expiry.
        /// </summary>
        public override Object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if ( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PopupOrientationsConfirmForm));
            this.m_GeneralGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ButtonC = new SimpleButton();
            this.m_ButtonB = new SimpleButton();
            this.m_ButtonA = new SimpleButton();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_ButtonC);
            this.m_GeneralGroupBox.Controls.Add(this.m_ButtonB);
            this.m_GeneralGroupBox.Controls.Add(this.m_ButtonA);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(0, -7);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(158, 52);
            this.m_GeneralGroupBox.TabIndex = 80;
            this.m_GeneralGroupBox.TabStop = false;
            // 
            // m_ButtonC
            // 
            this.m_ButtonC.BackColor = System.Drawing.Color.Black;
            this.m_ButtonC.BorderWidth = 2;
            this.m_ButtonC.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonC.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonC.Checked = false;
            this.m_ButtonC.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ButtonC.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ButtonC.HideImageWhenDisabled = false;
            this.m_ButtonC.HorizontalImageOverlapWithText = 0;
            this.m_ButtonC.Image = ((System.Drawing.Image)(resources.GetObject("m_ButtonC.Image")));
            this.m_ButtonC.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonC.InsideBorderMargin = 2;
            this.m_ButtonC.Label = "";
            this.m_ButtonC.Location = new System.Drawing.Point(107, 10);
            this.m_ButtonC.Margin = new System.Windows.Forms.Padding(1);
            this.m_ButtonC.Name = "m_ButtonC";
            this.m_ButtonC.PressShift = 2;
            this.m_ButtonC.Size = new System.Drawing.Size(50, 40);
            this.m_ButtonC.TabIndex = 79;
            this.m_ButtonC.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonC.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ButtonC.Toggle = false;
            this.m_ButtonC.UseButtonPressedBorderColour = false;
            this.m_ButtonC.VerticalTextShift = 0;
            this.m_ButtonC.Click += new SimpleButton.SimpleButtonDelegate(this.m_ButtonC_Click);
            // 
            // m_ButtonB
            // 
            this.m_ButtonB.BackColor = System.Drawing.Color.Black;
            this.m_ButtonB.BorderWidth = 2;
            this.m_ButtonB.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonB.Checked = false;
            this.m_ButtonB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ButtonB.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ButtonB.HideImageWhenDisabled = false;
            this.m_ButtonB.HorizontalImageOverlapWithText = 0;
            this.m_ButtonB.Image = ((System.Drawing.Image)(resources.GetObject("m_ButtonB.Image")));
            this.m_ButtonB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonB.InsideBorderMargin = 2;
            this.m_ButtonB.Label = "";
            this.m_ButtonB.Location = new System.Drawing.Point(55, 10);
            this.m_ButtonB.Margin = new System.Windows.Forms.Padding(1);
            this.m_ButtonB.Name = "m_ButtonB";
            this.m_ButtonB.PressShift = 2;
            this.m_ButtonB.Size = new System.Drawing.Size(50, 40);
            this.m_ButtonB.TabIndex = 79;
            this.m_ButtonB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ButtonB.Toggle = false;
            this.m_ButtonB.UseButtonPressedBorderColour = false;
            this.m_ButtonB.VerticalTextShift = 0;
            this.m_ButtonB.Click += new SimpleButton.SimpleButtonDelegate(this.m_ButtonB_Click);
            // 
            // m_ButtonA
            // 
            this.m_ButtonA.BackColor = System.Drawing.Color.Black;
            this.m_ButtonA.BorderWidth = 2;
            this.m_ButtonA.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonA.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(60)))), ((int)(((byte)(175)))));
            this.m_ButtonA.Checked = false;
            this.m_ButtonA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ButtonA.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ButtonA.HideImageWhenDisabled = false;
            this.m_ButtonA.HorizontalImageOverlapWithText = 0;
            this.m_ButtonA.Image = ((System.Drawing.Image)(resources.GetObject("m_ButtonA.Image")));
            this.m_ButtonA.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonA.InsideBorderMargin = 2;
            this.m_ButtonA.Label = "";
            this.m_ButtonA.Location = new System.Drawing.Point(3, 10);
            this.m_ButtonA.Margin = new System.Windows.Forms.Padding(1, 4, 1, 1);
            this.m_ButtonA.Name = "m_ButtonA";
            this.m_ButtonA.PressShift = 2;
            this.m_ButtonA.Size = new System.Drawing.Size(50, 40);
            this.m_ButtonA.TabIndex = 78;
            this.m_ButtonA.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ButtonA.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ButtonA.Toggle = false;
            this.m_ButtonA.UseButtonPressedBorderColour = false;
            this.m_ButtonA.VerticalTextShift = 0;
            this.m_ButtonA.Click += new SimpleButton.SimpleButtonDelegate(this.m_ButtonA_Click);
            // 
            // PopupOrientationsConfirmForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(158, 44);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupOrientationsConfirmForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
