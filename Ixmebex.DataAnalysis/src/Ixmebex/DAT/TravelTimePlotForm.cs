/*
 * Builds a travel-time plot control from the given database manager, time provider and time range,
 * then docks it to fill the viewer panel so it resizes with the window. Either click handler
 * closes the form.
 */
using Ixmebex.DAT.DatabaseManager;
using Ixmebex.Time;
using System;
using System.Windows.Forms;

namespace Ixmebex.DAT
{
    public partial class TravelTimePlotForm : UIControls.BaseForm
    {
        /// <summary>
        /// Created and initialised once in the constructor, then hosted in the viewer panel.
        /// </summary>
        TravelTimePlot.TravelTimePlotControl m_TravelTimePlotControl;
        public TravelTimePlotForm(IDBManager dbmanager,ITimeProvider iTimeC, DateTime timefrom,DateTime timeto)
        {
            InitializeComponent();
         
            m_TravelTimePlotControl = new TravelTimePlot.TravelTimePlotControl();

            if (m_TravelTimePlotControl != null)
            {
                m_TravelTimePlotControl.Initialise(dbmanager, iTimeC, timefrom, timeto);

                ShowUserControlInContainerControl(m_TravelTimePlotControl);
            }
        }

        private void ClosePB_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Setting TopLevel to false is required before a form can be added as a child control.
        /// </summary>
        public void ShowFormInContainerControl(Form frm)
        {
            // add the required code to ensure form will display properly
            frm.TopLevel = false;
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.Dock = DockStyle.Fill;
            frm.Visible = true;
            m_ObservationViewerFormPanel.Controls.Add(frm);
        }

        /// <summary>
        /// Fill docking keeps the control matched to the panel, which is anchored on all four
        /// sides.
        /// </summary>
        public void ShowUserControlInContainerControl(UserControl usercontrol)
        {
            // add the required code to ensure form will display properly
            
            usercontrol.Dock = DockStyle.Fill;
            usercontrol.Visible = true;
            m_ObservationViewerFormPanel.Controls.Add(usercontrol);
        }

        /// <summary>
        /// Hooked up in the designer to the Close button's Click event.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
