/*
 * Shows the most recent valid position from device observations on a map and in a read-only
 * latitude/longitude readout. The host hands each batch of observations to
 * UpdateUIWithDeviceObservation, which copies coordinates from any observation with a valid
 * latitude/longitude into both controls. The constructor builds the layout in InitializeComponent
 * before calling SettingDayTimeColorsChanged.
 */
using Ixmebex.Observations;
using System.Drawing;
using Ixmebex.Devices;

using System.Windows.Forms;
using System.ComponentModel;
using Ixmebex.UIControls;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.UIPropertyControls
{
    public class PositionPropertyAdvanced : PropertyBase
    {
        public PositionPropertyAdvanced()
            : base()
        {
            this.InitializeComponent();
            this.SettingDayTimeColorsChanged();
        }

        public override void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {
            // A null batch leaves the display unchanged.
            if (args == null) return;

            // Observations are applied in order, so the last valid one in a batch is what stays
            // shown; invalid ones keep the earlier values.
            foreach (IDataItem lObservation in args.DeviceObservations)
            {
                IGPSLatLongObs lPosition = lObservation as IGPSLatLongObs;
                ILatLongObs lLatLong = lObservation as ILatLongObs;

                // An object implementing both interfaces passes both checks and is applied twice.
                if (lLatLong != null)
                {
                    if (lLatLong.LatLongOnlyValid)
                    {
                        m_LatLong.DecimalLatitude = lLatLong.Latitude;
                        m_LatLong.DecimalLongitude = lLatLong.Longitude;
                        m_MapCS.Latitude = lLatLong.Latitude;
                        m_MapCS.Longitude = lLatLong.Longitude;
                    }
                }
                if (lPosition != null)
                {
                    if (lPosition.LatLongOnlyValid)
                    {
                        m_LatLong.DecimalLatitude = lPosition.Latitude;
                        m_LatLong.DecimalLongitude = lPosition.Longitude;
                        m_MapCS.Latitude = lPosition.Latitude;
                        m_MapCS.Longitude = lPosition.Longitude;
                    }
                }
            }
        }

        private IContainer components;

        private MapCS m_MapCS;
        private LatitudeLongitude m_LatLong;
        protected StandardGroupBox m_GeneralGroupBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Until a valid observation arrives, the map shows 88,88 and the readout shows 0,0.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_MapCS = new MapCS();
            this.m_LatLong = new Ixmebex.UIControls.LatitudeLongitude();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_MapCS
            // 
            this.m_MapCS.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_MapCS.Latitude = 88D;
            this.m_MapCS.Location = new System.Drawing.Point(3, 3);
            this.m_MapCS.Longitude = 88D;
            this.m_MapCS.Name = "m_MapCS";
            this.m_MapCS.Size = new System.Drawing.Size(420, 210);
            this.m_MapCS.TabIndex = 2;
            // 
            // m_LatLong
            // 
            this.m_LatLong.AutoSize = true;
            this.m_LatLong.BackColor = System.Drawing.Color.Black;
            this.m_LatLong.DecimalLatitude = 0D;
            this.m_LatLong.DecimalLongitude = 0D;
            this.m_LatLong.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LatLong.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LatLong.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LatLong.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LatLong.HighlightOnUserModify = true;
            this.m_LatLong.Location = new System.Drawing.Point(8, 22);
            this.m_LatLong.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.m_LatLong.Name = "m_LatLong";
            this.m_LatLong.ReadOnly = true;
            this.m_LatLong.Size = new System.Drawing.Size(278, 62);
            this.m_LatLong.TabIndex = 1;
            this.m_LatLong.UserModified = false;
            this.m_LatLong.Valid = true;
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_LatLong);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 216);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(420, 93);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "Device Data";
            // 
            // PositionPropertyAdvanced
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.m_MapCS);
            this.Name = "PositionPropertyAdvanced";
            this.Size = new System.Drawing.Size(430, 400);
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
