/*
 * Shows a dialog that hosts a WPF address selector and returns the operator's first chosen address
 * cell. The constructor subscribes to the selector's selection event and limits which band tabs
 * appear. The handler copies the first cell's address and band into the public properties and
 * closes the form, so callers should read them only after the dialog returns OK.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using Ixmebex;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Brush = System.Windows.Media.Brush;


namespace PingerTrackingTool
{
    public class ChannelSelector: BaseForm
    { /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// Set only when a non-empty selection arrives; otherwise it keeps its previous value.
    /// </summary>
    public string AddressCell { get; set; }
    /// <summary>
    /// Holds the selected cell's BandType cast to its underlying integer value.
    /// </summary>
    public int Band { get; set; }
    private System.Windows.Forms.Integration.ElementHost elementHost1;
    private WpfAddressSelector m_AddressSelector;

        public ChannelSelector()
        {
            InitializeComponent();
            m_AddressSelector.SelectionMadeEvent += AddressSelectorOnSelectionMadeEvent;
            // Engineering builds keep every tab except M, L and Wideband; other builds start with
            // no tabs and then show only those for the AODC beacon type.
            if (ProductSettings.SupportsEngineering)
            {
                m_AddressSelector.HideTab(BandType.M);
                m_AddressSelector.HideTab(BandType.L);
                m_AddressSelector.HideTab(BandType.Wideband);
            }
            else
            {
                m_AddressSelector.HideAllTabs();
                m_AddressSelector.ShowTabsForBeaconType("AODC");
            }
        }

        /// <summary>
        /// A null selection sets Cancel, while an empty list leaves DialogResult untouched here;
        /// the form closes in every case. From a longer list only the first cell is used.
        /// </summary>
        private void AddressSelectorOnSelectionMadeEvent(object sender, List<AddressCell> selection)
        {
            if (selection != null)
            {
                if (selection.Count > 0)
                {
                    AddressCell = selection[0].Address;
                    Band = (int)selection[0].BandType;
                    DialogResult = DialogResult.OK;
                    // Later selection events no longer reach this handler, so the stored result
                    // cannot be overwritten after a successful pick.
                    m_AddressSelector.SelectionMadeEvent -= AddressSelectorOnSelectionMadeEvent;
                }
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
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
        this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
        this.m_AddressSelector = new WpfAddressSelector();
        this.SuspendLayout();
        // 
        // elementHost1
        // 
        this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.elementHost1.Location = new System.Drawing.Point(13, 13);
        this.elementHost1.Name = "elementHost1";
        this.elementHost1.Size = new System.Drawing.Size(691, 542);
        this.elementHost1.TabIndex = 0;
        this.elementHost1.Text = "elementHost1";
        this.elementHost1.Child = this.m_AddressSelector;
        // 
        // ChannelSelector
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(716, 567);
        this.Controls.Add(this.elementHost1);
        this.Name = "ChannelSelector";
        this.Text = "ChannelSelector";
        this.ResumeLayout(false);

    }

        #endregion
    }
}
