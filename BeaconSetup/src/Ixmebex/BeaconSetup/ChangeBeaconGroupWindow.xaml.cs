/*
 * Lets the user move the selected beacon rows into the generic mobile category, an existing
 * user-defined mobile category or a newly named one. Initialize must be called before the window
 * loads, because Window_Loaded, the combobox handlers and OK all read the reference frame manager
 * and selected rows it stores. On load a default destination is picked and the selection handler
 * is run by hand to show or hide the new-name controls, while the combobox builds its list on
 * demand from the same helpers. OK checks any new name, enforces the group limit and creates the
 * category, then walks the selected beacons, changing and logging each move and reporting beacons
 * skipped because they hang off an array or vehicle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.WpfControls;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.ApplicationSettings;
using Ixmebex.UIControls;


namespace Ixmebex.BeaconSetup
{
   /// <summary>
   /// Interaction logic for ChangeBeaconGroupWindow.xaml
   /// </summary>
   public partial class ChangeBeaconGroupWindow : BaseWindow
   {
      /// <summary>
      /// Static, so every instance shares them; the CommandBindings in the markup route them to
      /// OKCommandHandler and CancelCommandHandler, and the constructor attaches the key gestures.
      /// </summary>
      public static RoutedCommand OKCommand = new RoutedCommand();
      public static RoutedCommand CancelCommand = new RoutedCommand();

      /// <summary>
      /// When the Change Group wizard susses out what to do, what mode is it in?
      /// </summary>
      public enum Destination
      {
        GenericMobileCategory, // Move the beacons to the "Mobiles" category
        SpecificMobileCategory, // Move the beacons to an existing or new mobile category
        ExistingArray, // Move the beacons to an existing array
        NewArray, // Move the beacons to a new array
        SubseaVehicle // Move the beacons to an existing or new subsea vehicle
      };

      /// <summary>
      /// Compared with GetNumberOfUserDefinedUICategories before a new category is created: with 19
      /// existing groups a new one is allowed, with 20 the check 20 &gt;= 20 refuses it.
      /// </summary>
      private const int MaxUserDefinedMobileGroups = 20;

      private IUserTransactionLog m_UserTransactionLog;
      /// <summary>
      /// Rows picked in the beacon table; each row's ID becomes a BeaconDeviceUID to find the
      /// beacon's reference frame, and the row count picks the singular or plural title.
      /// </summary>
      private List<WpfControls.DataRowState> m_SelectedBeaconRows;
      private ApplicationSerializer m_AppSerializer;
      private bool m_bAllowAddingBeaconsToSurfaceVessels;
      private BeaconControlPanel m_BeaconControlPanel;
      /// <summary>
      /// Source of categories, names and reference frames for every helper call; a new group name
      /// is refused while this is null.
      /// </summary>
      private IReferenceFrameManager m_ReferenceFrameManager;

      public ChangeBeaconGroupWindow()
      {
         InitializeComponent();

         try
         {
            m_eAutoCloseCondition = BaseWindow.AutoCloseWindowCondition.ESC;
            ProductType = ProductSettings.GetProductName();
            HideMaximizeButton = true;
            HideMinimizeButton = true;

            m_AppSerializer = ApplicationSettings.ApplicationSerializer.Open(false);
            if (m_AppSerializer != null)
            {
               // Boolean.TryParse accepts only "true" or "false" (case-insensitive); any other text,
               // or null, leaves the setting false.
               Boolean.TryParse(m_AppSerializer.GetSettingsData("Job", "AllowAddingBeaconsToSurfaceVessels"), out m_bAllowAddingBeaconsToSurfaceVessels);
            }


            // The combobox gets its items from this handler rather than from a fixed list, so they
            // are built from the current categories when it populates.
            m_DestinationUICategoryCombobox.ContentEnumerationEvent +=
                     new UIControls.ContentEnumerationDelegate(this.m_DestinationUICategoryCombobox_ContentEnumerationEvent);
            m_DestinationUICategoryCombobox.SelectionChangeEvent +=
                   new UIControls.SelectionChangeDelegate(this.m_DestinationUICategoryCombobox_SelectionChangeEvent);

            // The new-name controls start hidden and are shown only while the "new" entry is
            // selected.
            m_NewNameLabel.Visibility = Visibility.Hidden;
            m_NewNameTextBox.Visibility = Visibility.Hidden;


             // Return runs OK and Escape runs Cancel through the command bindings.
            if (OKCommand.InputGestures.Count == 0)
            {
               OKCommand.InputGestures.Add(new KeyGesture(Key.Return, ModifierKeys.None));
            }
            if (CancelCommand.InputGestures.Count == 0)
            {
               CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.None));
            }


            m_WarningTextBlock.Text = "";
            m_OKButton.IsEnabled = true;
         }
         catch (Exception e) { Ixmebex.Helpers.WindowsEvent.Log(e); }
      }


      /// <summary>
      /// Only stores references; it must run after construction and before the window is shown,
      /// since Window_Loaded reads the selected row count and a null list would end in its catch.
      /// </summary>
      public void Initialize(BeaconControlPanel   bcp,  
                             IReferenceFrameManager rfm,
                             List<WpfControls.DataRowState>  selectedRows,
                             IUserTransactionLog iLog)
      {
         m_BeaconControlPanel = bcp;
         m_ReferenceFrameManager = rfm;
         m_SelectedBeaconRows = selectedRows;
         m_UserTransactionLog = iLog;
      }



      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         try
         {

            // Do the is changed handling in the control the hard way, because we don't bother keeping track of the 
            // measurements explicitly. We just dump the text into the control highlight it and select it, ready
            // to work with if the UI is making a new category
            m_NewNameTextBox.HighlightOnUserModify = true;
            // With this false the change event fires on every edit, which lets
            // m_NewNameTextBox_UnitAwareControlChangeEvent clear an old warning as soon as the
            // user types.
            m_NewNameTextBox.OnlyFireUACChangeEventOnValidateOrUndo = false;

            // Exactly one row gives the singular wording; zero or several rows give the plural.
            if (m_SelectedBeaconRows.Count == 1)
            {
               m_Title.Text = "Move the selected beacon to:";
            }
            else
            {
               m_Title.Text = "Move all selected beacons to:";
            }


            // Which category do we default to?
            if (UICategoryHelper.AllSelectedBeaconsAreInTheMobilesGroup(m_ReferenceFrameManager, m_SelectedBeaconRows) == true)
            {
               // We're already in "Mobiles"... which will confuse the user, so default to an existing specific mobile group

               List<NameIDPair> userDefinedMobileUIDCategories = UICategoryHelper.GetUserDefinedCategoryNameUIDList(m_ReferenceFrameManager);

               // Matches the list order of the enumeration handler, where Mobiles is left out in
               // this case, so user-defined categories come first.
               if (userDefinedMobileUIDCategories.Count > 0)
               {
                  // Default to the first specific mobile group
                  this.m_DestinationUICategoryCombobox.SelectedItem = userDefinedMobileUIDCategories[0];
               }
               else
               {
                  // No specific categories, so default to the "New User category" item
                  this.m_DestinationUICategoryCombobox.SelectedItem = BeaconControlPanel.NewUserCategory;
               }
            }
            else // Not all beacons are in "Mobiles" so default to that.
            {
               // Mobiles is a valid item here because the enumeration handler lists it whenever at
               // least one selected beacon is outside it.
               this.m_DestinationUICategoryCombobox.SelectedItem = BeaconControlPanel.MobileCategory;
            }

            // Brute force the fresh, new selection through the UI stuff
            m_DestinationUICategoryCombobox_SelectionChangeEvent(null, null);
         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }
      }




      /// <param name="sender">The mobile group selection combobox</param>
      private void m_DestinationUICategoryCombobox_SelectionChangeEvent(object sender, object newValue)
      {
         try
         {
            // The "new" entry is recognised by reference to the shared
            // BeaconControlPanel.NewUserCategory object, not by its name; the state comes from the
            // combobox because Window_Loaded calls this with null arguments.
            if ((this.m_DestinationUICategoryCombobox.SelectedItem as NameIDPair) == BeaconControlPanel.NewUserCategory)
            {
               this.m_NewNameLabel.Visibility = Visibility.Visible;
               this.m_NewNameTextBox.Visibility = Visibility.Visible;

               
               // Using the suggested name, make up a new one that doesn't already exist
               this.m_NewNameTextBox.Text = UICategoryHelper.GetNewUniqueCategoryName(m_ReferenceFrameManager);

               // To get it to highlight and fire events from validation, make it look like the 
               // user has changed it
               this.m_NewNameTextBox.UserModified = true;
               // Selecting the whole suggested name means the first keystroke replaces it.
               this.m_NewNameTextBox.SelectAll();
               this.m_NewNameTextBox.Focus();

               // Clears any warning left from an earlier OK attempt, since the name has just been
               // reset.
               this.m_WarningTextBlock.Text = "";
            }
            else
            {
               this.m_NewNameLabel.Visibility = Visibility.Hidden;
               this.m_NewNameTextBox.Visibility = Visibility.Hidden;

               this.m_WarningTextBlock.Text = "";
            }

         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }
      }

      private void m_NewNameTextBox_UnitAwareControlChangeEvent(object sender, Ixmebex.WpfControls.WpfUnitAwareControlChangeEventArgs args)
      {
         try
         {
            // Any edit removes the previous warning; only the next OK attempt can set it again.
            this.m_WarningTextBlock.Text = "";
         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }
      }

      /// <summary>
      /// Populate the dropdown menu on demand right now...
      /// </summary>
      /// <param name="sender"></param>
      /// <returns></returns>
      private List<object> m_DestinationUICategoryCombobox_ContentEnumerationEvent(object sender)
      {
         // Order is Mobiles (only when some selected beacon is outside it), the user-defined
         // categories in helper order, then the "new" entry last; with two user groups and all
         // beacons already in Mobiles the list has three items.
         List<object> oContents = new List<object>();

         try
         {
            // Available classes are...
            // 1. Category "Mobiles" (if they didn't all originally come from this category)
            // 2. User defined mobile categories (+ a new empty unnamed category)

            // List all user defined mobile categories in the dropdown
            // 1. Put "Mobiles" at the start
            if (UICategoryHelper.AllSelectedBeaconsAreInTheMobilesGroup(m_ReferenceFrameManager, m_SelectedBeaconRows) == false)
            {
               oContents.Add(BeaconControlPanel.MobileCategory);
            }

            // 2. List all user defined mobile categories
            List<NameIDPair> userDefinedMobileUIDCategories = UICategoryHelper.GetUserDefinedCategoryNameUIDList(m_ReferenceFrameManager);
            foreach (NameIDPair userDefinedMobileUIDCategory in userDefinedMobileUIDCategories)
            {
               oContents.Add(userDefinedMobileUIDCategory);
            }

            // 3. Finally a new item to allow naming a new space
            oContents.Add(BeaconControlPanel.NewUserCategory);

         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }

         // If a helper throws, the items added so far are returned, so the list can lack the "new"
         // entry.
         return oContents;
      }




      private void OKCommandHandler(object sender, ExecutedRoutedEventArgs e)
      {
         // The button handlers ignore their arguments, so both command handlers pass null.
         m_OKButton_Click(null, null);
      }

      private void CancelCommandHandler(object sender, ExecutedRoutedEventArgs e)
      {
         m_CancelButton_Click(null, null);
      }


      private void m_OKButton_Click(object sender, EventArgs e)
      {
         try
         {
            // Make sure the user entered something
            NameIDPair destinationUICategory = this.m_DestinationUICategoryCombobox.SelectedItem as NameIDPair;

            // Starts at the deployment-defined category, which is also the value the Mobiles
            // destination uses; the branches below set both values for the chosen item.
            long uiCategory = ReferenceFrameData.UICategoryDefinedByDeployment;
            Destination destination = Destination.GenericMobileCategory;


            // The two shared sentinel objects are matched by reference; any other item counts as
            // an existing user category, and a null selection reaches the last branch, where
            // reading its ID throws and the catch logs it with the window left open.
            if (destinationUICategory == BeaconControlPanel.NewUserCategory)
            {
               // Name the UI group
               bool warning = false;
               // We've set them as 'user modified'. If the user didn't select something else, use the suggested new name
               string strNewGroupName = m_NewNameTextBox.Text.TrimStart();
               // Both ends are trimmed, so "  Survey A " is checked and stored as "Survey A".
               strNewGroupName = strNewGroupName.TrimEnd();

               if (m_NewNameTextBox.UserModified == true)
               {
                  // Writes the trimmed text back so the user sees exactly the name that was
                  // checked.
                  this.m_NewNameTextBox.Text = strNewGroupName;

                  // Make sure it's not empty 
                  if (String.IsNullOrWhiteSpace(strNewGroupName) == true)
                  {
                     this.m_WarningTextBlock.Text = "Empty names are not allowed";
                     warning = true;
                  }
                  // Make sure it doesn't already exist
                  else if (m_ReferenceFrameManager != null)
                  {
                     string sPosition = string.Empty;
                     // On a clash the helper's out text, not a fixed message, becomes the warning.
                     if (UICategoryHelper.NameAlreadyExists(m_ReferenceFrameManager, strNewGroupName, out sPosition) == true)
                     {
                        this.m_WarningTextBlock.Text = sPosition;
                        warning = true;
                     }
                  }
                  else
                  {
                     this.m_WarningTextBlock.Text = "No RFM";
                     warning = true;
                  }
               }
               else
               {
                  this.m_WarningTextBlock.Text = "";
               }


               // Returning here keeps the dialog open for correction; nothing has been created or
               // moved yet.
               if (warning == true)
               {
                  return;
               }


               // Limit the number of user created mobile groups
               if (m_ReferenceFrameManager.GetNumberOfUserDefinedUICategories() >= MaxUserDefinedMobileGroups)
               {
                  WpfMessage.ShowDialog("Cannot add new mobile group.\r\n\r\nA maximum of " + MaxUserDefinedMobileGroups.ToString() + " mobile groups are allowed.",
                     WpfMessageBoxStyle.Ok, Window.GetWindow(this).Owner, true);
                  return;
               }

               // Create New mobile UI Category
               m_UserTransactionLog.LogUserTransaction("Beacon Table : Change Groups : Creating new group : " + strNewGroupName);

               // Create New UI Group ID while avoiding others
               uiCategory = UICategoryHelper.GetNextAvailableUICategoryID(m_ReferenceFrameManager);
               // The category is added before any beacon is moved, so it stays even if every
               // selected beacon is then skipped as attached.
               m_ReferenceFrameManager.AddUICategory(uiCategory, strNewGroupName);
               destination = Destination.SpecificMobileCategory;
            }
            else if (destinationUICategory == BeaconControlPanel.MobileCategory)
            {
               // Move to the "Mobiles" category
               uiCategory = ReferenceFrameData.UICategoryDefinedByDeployment;
               destination = Destination.GenericMobileCategory;
            }
            else // Move to the user create UI category
            {
               // Ignore its name, use its ID
               uiCategory = destinationUICategory.ID;
               // Only the ID matters here; the category name is looked up again per beacon for the
               // log.
               destination = Destination.SpecificMobileCategory;
            }



            // Track the list of issues producing warnings for the user
            List<string> lWarnings = new List<string>();
               
            // Track if an issue relating to subsea vehicles or arrays arises. Some dialogs depend on it to
            // provide different instructions
            bool bVehicleOrArrayIssueArises = false;




            // Get each selected beacon
            foreach (WpfControls.DataRowState beaconDataRowState in m_SelectedBeaconRows)
            {
               // Each row ID names a beacon device; its reference frame supplies the name, parent
               // and current category used below.
               BeaconDeviceUID beaconDeviceUID = new BeaconDeviceUID(beaconDataRowState.ID);
               IReferenceFrame beaconReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconDeviceUID);
               string sName = beaconReferenceFrame.GetName();
               ReferenceFrameUID parentID;
               parentID = beaconReferenceFrame.GetParentUID();
               // Read before any change so the log can show the group the beacon came from.
               string oldUICategoryName = UICategoryHelper.GetUICategoryName(m_ReferenceFrameManager, beaconDeviceUID);

                  // Stays empty unless a case sets it, and is only read by the log line for a
                  // beacon that changed.
                  string UICategoryName = string.Empty;

               bool bItChanges = false;

               switch (destination)
               {
                  // A beacon whose parent is an array or vehicle is never moved, only reported.
                  // Otherwise only beacons in a user-defined mobile category are set back to the
                  // deployment category; beacons in neither group stay as they are and produce no
                  // log line.
                  case Destination.GenericMobileCategory:
                     if (((parentID != null && UICategoryHelper.IsAnArrayUID(m_ReferenceFrameManager, parentID.Value) == true) ||
                         (parentID != null && UICategoryHelper.IsAVehicleUID(m_ReferenceFrameManager, parentID.Value) == true)))
                     {
                        bVehicleOrArrayIssueArises = true;
                        lWarnings.Add(sName + " is attached to " + oldUICategoryName + ".");
                     }
                     else if (UICategoryHelper.IsUserDefinedMobileUID(m_ReferenceFrameManager, beaconDeviceUID) == true)
                     {
                        beaconReferenceFrame.SetUICategory(uiCategory);
                        UICategoryName = ReferenceFrameData.UINameMobile;
                        bItChanges = true;
                     }
                     break;


                  // Attached beacons are reported; a beacon already in a user-defined category
                  // moves only if that category differs from the target, so choosing its own group
                  // logs nothing; every other beacon is moved.
                  case Destination.SpecificMobileCategory:
                     UICategoryName = m_ReferenceFrameManager.GetUICategoryName(uiCategory);

                     if ((parentID != null && UICategoryHelper.IsAnArrayUID(m_ReferenceFrameManager, parentID.Value) == true) ||
                         (parentID != null && UICategoryHelper.IsAVehicleUID(m_ReferenceFrameManager, parentID.Value) == true))
                     {
                        bVehicleOrArrayIssueArises = true;
                        lWarnings.Add(sName + " is attached to " + oldUICategoryName + ".");
                     }
                     else if (UICategoryHelper.IsUserDefinedMobileUID(m_ReferenceFrameManager, beaconDeviceUID) == true)
                     {
                       if (beaconReferenceFrame.GetUICategory() != uiCategory)
                       {
                         beaconReferenceFrame.SetUICategory(uiCategory);
                         bItChanges = true;
                       }
                     }
                     else
                     {
                        beaconReferenceFrame.SetUICategory(uiCategory);
                        bItChanges = true;
                     }
                     break;

               }
               // Only real moves are logged, so skipped or unchanged beacons leave no entry.
               if(bItChanges == true)
               {
                 m_UserTransactionLog.LogUserTransaction("Beacon Table : Change Groups : Moving beacon : " + 
                     beaconReferenceFrame.GetName() + " : from group : " + oldUICategoryName + " : to group : " + UICategoryName);
               }

            }


            // Were there any issues? Then display them to the user
            if (lWarnings.Count > 0)
            {
               // One bullet per skipped beacon, such as "B12 is attached to Array 1.", followed
               // once by the general rule when any vehicle or array case occurred.
               StringBuilder sb = new StringBuilder();
               sb.Append("Some beacons were not moved for the following reasons:" + Environment.NewLine);

               foreach (string warning in lWarnings)
               {
                  sb.Append("    ● " + warning + Environment.NewLine);
               }
               
               
               String generalVehicleOrArrayText = "";
               if(bVehicleOrArrayIssueArises)
               {
                       generalVehicleOrArrayText = Environment.NewLine + Environment.NewLine + "Beacons that are attached to an array or subsea vehicle can not be moved." + Environment.NewLine;
               }
               
               sb.Append(generalVehicleOrArrayText);
               

               // Modal, with the dialog's owner as parent; afterwards the dialog still closes with
               // a true result, even if every beacon was skipped.
               WpfMessage.ShowDialog(sb.ToString(), WpfMessageBoxStyle.Ok, Window.GetWindow(this).Owner, true);
            }

            // Changes were already written to the reference frames above; true only tells the
            // caller the OK path finished.
            this.DialogResult = true; 
            Close();
         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }
      }



      private void m_CancelButton_Click(object sender, EventArgs e)
      {
         try
         {
            // Nothing is changed on this path, since categories and beacons are only modified in
            // the OK handler.
            m_UserTransactionLog.LogUserTransaction("Beacon Table : Change Groups : User Cancelled ");

            this.DialogResult = false;
            Close();
         }
         catch (Exception exc) { Ixmebex.Helpers.WindowsEvent.Log(exc); }
      }



   }
}
