/*
 * Sets the charting deployment key when the application object is built, then at startup installs
 * global exception handlers and starts event logging. Any startup failure is logged rather than
 * rethrown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Arction.Wpf.Charting;
using Ixmebex.Helpers;
using Ixmebex.Utility.Helpers;

namespace CASIUS6
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate () { };
        /// <summary>
        /// Posts an empty delegate at Render priority and returns at once, without waiting for it
        /// to run.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.BeginInvoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {

            Arction.Wpf.Charting.LightningChartUltimate.SetDeploymentKey("YOUR-LIGHTNINGCHART-DEPLOYMENT-KEY");
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                GlobalExceptionHandler.AddHandlers(null, null);

                Ixmebex.Helpers.WindowsEvent.Initialise("CASIUS6");

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
