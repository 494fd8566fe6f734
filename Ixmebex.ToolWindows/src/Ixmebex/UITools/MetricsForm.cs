/*
 * Shows a histogram, hosted through an element host, of how many fix points have each count of
 * out-of-proximity results. The histogram control is created in OnLoad, so
 * CalculateHistogramOfNotWithinProximityCounts must run after the form has loaded.
 */
using Ixmebex.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Ixmebex.UITools
{
    public class MetricsForm : Form
    {
        private HistogramControl m_Histogram;
        private System.ComponentModel.IContainer components = null;
        private ElementHost m_elementHost;
        private readonly int m_nNumberOfBins = 100;
    

        public MetricsForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            m_Histogram = new HistogramControl();
            m_elementHost.Child = m_Histogram;
            base.OnLoad(e);
        }

        public void CalculateHistogramOfNotWithinProximityCounts(List<FixPoint> m_fixPoints)
        {
            int nFixPoints = m_fixPoints.Count;
            int nBins = m_nNumberOfBins;
            // Bin width is the number of points over 100, so 250 points give width 2.5; with fewer
            // than 100 points width becomes 1 and there is one bin per point, and no points give
            // no bins.
            double dSizeOfBin = ((double)(nFixPoints / (double)nBins));
            if (dSizeOfBin < 1.0)
            {
                dSizeOfBin = 1;
                nBins = (int)Math.Ceiling((nFixPoints / dSizeOfBin));
            }

            System.Windows.Point[] arrSerie = new System.Windows.Point[nBins];
            for (int i = 0; i < nBins; i++)
            {
                // X holds each bin's left edge.
                arrSerie[i].X = 0 + (i * dSizeOfBin);
                arrSerie[i].Y = 0;
            }

            //count up fixpoints into bins
            for (int i = 0; i < nFixPoints; i++)
            {
                // A count of 7 with width 2.5 lands in bin floor(2.8) = 2.
                int nIndex = (int)Math.Floor((m_fixPoints[i].NotWithinProximityCount / dSizeOfBin));
                arrSerie[nIndex].Y += 1.0;
            }

          
            //update histogram
            m_Histogram.UpdateBars(arrSerie);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // m_elementHost
            // 
            this.m_elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_elementHost.Location = new System.Drawing.Point(0, 0);
            this.m_elementHost.Name = "m_elementHost";
            this.m_elementHost.Size = new System.Drawing.Size(572, 481);
            this.m_elementHost.TabIndex = 0;
            this.m_elementHost.Text = "elementHost1";
            this.m_elementHost.Child = null;
            // 
            // MetricsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 481);
            this.Controls.Add(this.m_elementHost);
            this.MinimizeBox = false;
            this.Name = "MetricsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Metrics";
            this.ResumeLayout(false);
        }
    }
}
