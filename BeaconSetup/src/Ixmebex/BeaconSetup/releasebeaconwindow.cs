/*
 * Asks whether to release a beacon normally or in an emergency and, in one mode, which command
 * address to use. The caller sets the public properties before showing the window; OnWindowLoaded
 * reads them to decide which controls appear. Each release button writes the choice into
 * IsEmergency and either SelectedRelease or PGTCommandAddress, then closes with a true result,
 * while Cancel closes with false. The address combobox takes its items from PGTCommandAddressList
 * through its on-demand enumeration handler.
 */
using System.Collections.Generic;
using System.Windows;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.BeaconSetup
{
   /// <summary>
   /// Release beacon window to allow the user to choose a standard release with release module 1,
   /// an emergency release with release module 2 or to cancel
   /// </summary>
   public partial class ReleaseBeaconWindow : BaseWindow
   {
      /// <summary>
      /// Release beacon window constructor.
      /// Interface logic compiled with wpf tools.
      /// </summary>
      public ReleaseBeaconWindow()
      {
         InitializeComponent();
         m_eAutoCloseCondition = BaseWindow.AutoCloseWindowCondition.X;
         ProductType           = ProductSettings.GetProductName();
         HideMaximizeButton    = true;
         HideMinimizeButton    = true;

         // With these defaults and no further setup, only the standard release and cancel buttons
         // are shown.
         InformationText       = string.Empty;

         PGTCommandAddressList = null;
         PGTCommandAddress     = null;

         IsEmergency = false;

         ReleaseInformations = null;

         // The address combobox is filled through this handler rather than a fixed list, reading
         // PGTCommandAddressList when it populates.
         m_PGTCommandAddresComboBox.ContentEnumerationEvent += new ContentEnumerationDelegate(this.m_PGTCommandAddresComboBox_ContentEnumerationEvent);

      }



      /// <summary>
      /// The information text to be displayed to the user
      /// </summary>
      public string InformationText { get; set; }

      /// <summary>
      /// List of the beacon addresses that are on attached arrays or pgts and are in the Umbilical state
      /// </summary>
      public List<Beacon_Address> PGTCommandAddressList { get; set; }

      /// <summary>
      /// The beacon address that was selected for the PGT in which to perform the standard release or emergency release
      /// </summary>
      public Beacon_Address PGTCommandAddress { get; set; }

      /// <summary>
      /// True if the emergency release was chosen
      /// </summary>
      public bool IsEmergency { get; set; }

      /// <summary>
      /// The release information allows the user to display a specific type of release type for the release modules
      /// If this item has a null value then the PGTCommandAddress is used instead
      /// </summary>
      public Dictionary<ReleaseModule, ReleaseType> ReleaseInformations { get; set; }

      /// <summary>
      /// The selected release process to be performed
      /// </summary>
      public KeyValuePair<ReleaseModule, ReleaseType> SelectedRelease { get; set; }

      /// <summary>
      /// callback fired when the standard release button is pressed to release the beacon
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_StandardReleaseButton_Click(object sender, System.EventArgs e)
      {
         // ReleaseInformations takes precedence: when it is set only SelectedRelease is filled and
         // PGTCommandAddress keeps whatever value it had.
         IsEmergency = false;
         if (ReleaseInformations != null)
         {
            ReleaseModule releaseModule = ReleaseModule.Primary;
            ReleaseType   releaseType   = ReleaseType.Standard;

            // TryGetValue always assigns its out value: the stored type when module 1 is present,
            // otherwise the default ReleaseType value.
            ReleaseInformations.TryGetValue(releaseModule, out releaseType);
            SelectedRelease = new KeyValuePair <ReleaseModule,ReleaseType>(releaseModule, releaseType);
         }
         else if (PGTCommandAddressList != null)
         {
            // The combobox selection, or null if nothing is selected or the item is not a
            // Beacon_Address.
            PGTCommandAddress = m_PGTCommandAddresComboBox.SelectedItem as Beacon_Address;
         }

         // Close the window with a positive result for the calling code
         this.DialogResult = true;
         this.Close();
      }


      /// <summary>
      /// callback fired when the emergency release button is pressed to release the beacon
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_EmergencyReleaseButton_Click(object sender, System.EventArgs e)
      {
         // Same pattern as the standard release, but with release module 2 and the emergency flag
         // set.
         IsEmergency = true;
         if (ReleaseInformations != null)
         {
            ReleaseModule releaseModule = ReleaseModule.Secondary;
            ReleaseType   releaseType   = ReleaseType.Standard;

            ReleaseInformations.TryGetValue(releaseModule, out releaseType);
            SelectedRelease = new KeyValuePair <ReleaseModule,ReleaseType>(releaseModule, releaseType);
         }
         else if (PGTCommandAddressList != null)
         {
            PGTCommandAddress = m_PGTCommandAddresComboBox.SelectedItem as Beacon_Address;
         }

         // Close the window with a positive result for the calling code
         this.DialogResult = true;
         this.Close();
      }

      /// <summary>
      /// callback fired when the cancel button is pressed
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void m_CancelButton_Click(object sender, System.EventArgs e)
      {
         // Reset so a cancelled dialog never reports an emergency, whatever was set before.
         IsEmergency = false;

         // Close the window with a negative result for the calling code
         this.DialogResult = false;
         this.Close();
      }


      /// <summary>
      /// fired when the window has finished loading
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void OnWindowLoaded(object sender, RoutedEventArgs e)
      {
         // The properties are read at load time, so they must be set before the window is shown.
         m_Information.Text = InformationText;

         // More than one release module shows both release buttons without the address list;
         // otherwise a non-empty address list shows both buttons and the list; otherwise only
         // Release and Cancel appear. A dictionary with one entry and no address list gives the
         // last case.
         if (ReleaseInformations != null && ReleaseInformations.Count > 1)
         {
            // With a list of more than one release module to choose from the Emergency release button must be shown
            // the release command combobox list must be hidden instead as it is not available in this context
            ShowHideEmergencyButton(Visibility.Visible);
            ShowHidePgtSpecificControl(Visibility.Hidden);
         }
         else if (PGTCommandAddressList != null && PGTCommandAddressList.Count > 0)
         {
            // With a PGT command list with a single or more than one element, the emergency button must be shown
            // and the combobox list of selectable addresses
            ShowHideEmergencyButton(Visibility.Visible);
            ShowHidePgtSpecificControl(Visibility.Visible);

            if (PGTCommandAddress != null)
            {
               // An address preset by the caller takes priority over the first list entry.
               m_PGTCommandAddresComboBox.SelectedItem = PGTCommandAddress;
            }
            else
            {
               // Index 0 exists because this branch needs Count > 0.
               m_PGTCommandAddresComboBox.SelectedItem = PGTCommandAddressList[0];
            }
         }
         else // Secifying only a list with a single release module release information inside
         {
            ShowHideEmergencyButton(Visibility.Hidden);
            ShowHidePgtSpecificControl(Visibility.Hidden);
         }

      }


      /// <summary>
      /// Show or hide the emergency release button based on visibility value
      /// </summary>
      /// <param name="visibility"></param>
      private void ShowHideEmergencyButton(Visibility visibility)
      {
         m_EmergencyReleaseButton.Visibility = visibility;
      }


      /// <summary>
      /// Show or hide the combobox items list and its label user to select a beacon command address on a beacon to interact with
      /// </summary>
      /// <param name="visibility"></param>
      private void ShowHidePgtSpecificControl(Visibility visibility)
      {
         m_PGTCommandAddressLabel.Visibility = visibility;
         m_PGTCommandAddresComboBox.Visibility = visibility;
      }


      /// <summary>
      /// Populate the beacon command address combobox
      /// </summary>
      /// <param name="sender"></param>
      /// <returns></returns>
      private List<object> m_PGTCommandAddresComboBox_ContentEnumerationEvent(object sender)
      {
         // List all available beacon command address on the beacon for all pressure housings
         // that are in the umbilical state
         List<object> oContents = new List<object>();
         try
         {
            // A null list throws in this loop, which is caught and logged, so the combobox gets an
            // empty list.
            foreach (Beacon_Address beaconCommandAddress in PGTCommandAddressList)
            {
               oContents.Add(beaconCommandAddress);
            }

         }
         catch (System.Exception exc) { WindowsEvent.Log(exc); }

         return oContents;
      }
   }
}
