/*
 * Hosts one graph control that fills the window and passes the form's lifecycle on to it.
 * Subscribe only stores the proxy, and the graph control receives it when its Load event fires.
 * Unsubscribe, save and load each call the graph control alongside the form's base behaviour, and
 * the form and the graph both write to and read from one form element.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Summary description for LiveGraphTool.
    /// Tool for graphing live data
    /// </summary>
    public class LiveGraphTool : BaseForm
    {
        private IUISubscriptionProxy m_iSP;
        private System.ComponentModel.IContainer components;
        private GraphTool m_GraphTool;

        public LiveGraphTool()
        {
            InitializeComponent();
            base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// initialise graph tool with the subscription proxy
        /// </summary>
        private void m_GraphTool_Load(object sender, EventArgs e)
        {
            // Runs when the control loads and passes whatever proxy is stored at that moment, so
            // Subscribe must be called before then or the graph receives null.
            m_GraphTool.Subscribe(m_iSP);
        }

        /// <summary>
        /// Set up the graph tool to recieve data through the subscription proxy
        /// </summary>
        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_iSP = iSP;
        }

        /// <summary>
        /// Unsubscribe the graph tool
        /// </summary>
        public override void UnSubscribe()
        {
            // The graph control is detached before the form's own unsubscribe runs.
            m_GraphTool.UnSubscribe();
            base.UnSubscribe();
        }

        /// <inheritdoc/>
        public override void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bVisible)
        {
            // With no element there is nowhere to write, so neither the form settings nor the
            // graph settings are saved.
            if (null == formElement) { return; }

            base.SaveXML(ref doc, ref formElement, bVisible);

            m_GraphTool.SaveXML(ref doc, ref formElement);
        }

        /// <inheritdoc/>
        public override void LoadXML(System.Xml.XmlElement formElement)
        {
            if (null == formElement) { return; }
            
            // Form settings are read before graph settings, in the same order SaveXML writes them.
            base.LoadXML(formElement);

            m_GraphTool.LoadXML(formElement);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code  / Initialisation
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
      this.m_GraphTool = new Ixmebex.UIControls.GraphTool();
      this.SuspendLayout();
      // 
      // m_GraphTool
      // 
      this.m_GraphTool.BackColor = System.Drawing.Color.Black;
      this.m_GraphTool.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_GraphTool.Location = new System.Drawing.Point(0, 0);
      this.m_GraphTool.Margin = new System.Windows.Forms.Padding(0);
      this.m_GraphTool.Name = "m_GraphTool";
      this.m_GraphTool.Size = new System.Drawing.Size(992, 466);
      this.m_GraphTool.TabIndex = 0;
      this.m_GraphTool.Load += new System.EventHandler(this.m_GraphTool_Load);
      // 
      // LiveGraphTool
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(992, 466);
      this.Controls.Add(this.m_GraphTool);
      this.MinimumSize = new System.Drawing.Size(850, 300);
      this.Name = "LiveGraphTool";
      this.Text = "Live Graphs";
      this.ResumeLayout(false);

        }
        #endregion
    }
}
