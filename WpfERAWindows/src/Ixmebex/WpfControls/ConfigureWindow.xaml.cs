/*
 * Edits the physical BOP heading held by the reference frame manager. On load the single box is
 * filled from ReferenceFrameManager. The OK button is enabled only while the box reports a user
 * modification, and OK writes the value back only in that case before closing with a true result.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.WpfControls
{
    public partial class ConfigureWindow : Ixmebex.UIControls.BaseWindow
    {
        public ConfigureWindow()
        {
            this.InitializeComponent();

            m_eAutoCloseCondition = Ixmebex.UIControls.BaseWindow.AutoCloseWindowCondition.OnUnload;

            this.ProductType = Ixmebex.ProductSettings.GetProductName();

            // Hide the minimize button
            HideMinimizeButton = true;

            Loaded += new RoutedEventHandler(ConfigureWindow_Loaded);

            // subscribe to UUT changed event
            m_BOPHeadingNumericBox.HighlightOnUserModify = true;
            // The change handler is attached in code rather than in markup, and it recomputes
            // whether OK is enabled on every change of the box.
            m_BOPHeadingNumericBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_BOPHeadingNumericBox_UnitAwareControlChangeEvent);

            // make the cancel button the default...
            m_OKButton.IsEnabled = false;  
        }

        /// <summary>
        /// Enables the OK button when the heading has been modified
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void m_BOPHeadingNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // OK follows the box's flag in both directions, so it is disabled again if the box
            // stops reporting a modification.
            if (m_BOPHeadingNumericBox.UserModified == true)
            {
                m_OKButton.IsEnabled = true;
            }
            else
            {
                m_OKButton.IsEnabled = false; 
            }
        }

        #region Public Properties

        /// <summary>
        /// Must be assigned before the window loads, because ConfigureWindow_Loaded calls it
        /// directly and a null value would throw there.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManager
        {
            get;
            set;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Fires when we load the window, hook up the display for the widow
        /// </summary>
        /// <param name="sender">the object this event came from</param>
        /// <param name="e">args for the base type events</param>
        private void ConfigureWindow_Loaded(object sender, RoutedEventArgs e)
        {
            m_BOPHeadingNumericBox.Value = ReferenceFrameManager.GetPhysicalBOPHeading();
        }

        /// <summary>
        /// Saves the BOP heading and closes the window
        /// </summary>
        /// <param name="sender">object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // An unmodified box writes nothing, leaving the stored heading untouched.
            if (m_BOPHeadingNumericBox.UserModified == true)
            {
                ReferenceFrameManager.SetPhysicalBOPHeading(m_BOPHeadingNumericBox.Value);
            }
            
            DialogResult = true;
        }

        /// <summary>
        /// Reverts changes and closes the window
        /// </summary>
        /// <param name="sender">object sending the event</param>
        /// <param name="e">The event arguments</param>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // Nothing is written before OK, so cancelling only needs to close the window.
            DialogResult = false;
        }
        #endregion
    }
}
