/*
 * Hosts the group interrogate table in a window that closes only by button. Initialize must be
 * called before the window loads, because Loaded hands the stored dependencies to the table's
 * Subscribe and then fills it. Unloaded undoes that subscription.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.UI
{
   /// <summary>
   /// Interaction logic for WpfGroupModeInterrogateWindow.xaml
   /// </summary>
   public partial class GroupModeInterrogateWindow : BaseWindow
   {
      private IReferenceFrameManager   m_referenceFrameManager = null;
      private IUserTransactionLog      m_UserTransactionLog = null;
      private IDeviceProvider          m_iDeviceProvider = null;


      public GroupModeInterrogateWindow()
      {
         InitializeComponent();
         try
         {
            m_eAutoCloseCondition = AutoCloseWindowCondition.OnlyCloseByClickingOnButton;

            this.Loaded += CommsPortWindow_Loaded;
            this.Unloaded += CommsPortWindow_Unloaded;

            ProductType = ProductSettings.GetProductName();

            // Disable double click to maximise
            HideMaximizeButton = true;

            // Disable double click to minimize.
            HideMinimizeButton = true;

         }
         catch (Exception ex)
         {
            // Exceptions have to be logged here, but you cant let the exception leave the function.
            WindowsEvent.Log(ex);
         }
      }

      private void CommsPortWindow_Loaded(object sender, RoutedEventArgs e)
      {
         // Subscribe has to come first, since PopulateTable does nothing without a manager.
         m_GroupInterrogateTable.Subscribe(m_referenceFrameManager, m_iDeviceProvider, m_UserTransactionLog);
         m_GroupInterrogateTable.PopulateTable();
      }

      private void CommsPortWindow_Unloaded(object sender, RoutedEventArgs e)
      {
         // Each load subscribes again, so each unload must unsubscribe to avoid duplicate change
         // handlers.
         m_GroupInterrogateTable.UnSubscribe();
      }

      /// <summary>
      /// Initialize only stores its arguments. Without it, Loaded passes null and the table's
      /// Subscribe throws.
      /// </summary>
      public void Initialize(IReferenceFrameManager rfm, IDeviceProvider idp, IUserTransactionLog iLog)
      {
         m_referenceFrameManager = rfm;
         m_iDeviceProvider = idp;
         m_UserTransactionLog = iLog;
      }
   }
}
