/*
 * Stand-in for the plotting library's standard toolbar (a WinForms ToolBar bound to a Plot) and
 * its command buttons. A click on a button with a Command runs it on the plot: pause stops the
 * axes' tracking, zoom in/out halves/doubles every axis span about its centre, zoom selection
 * pauses (there is no mouse selection here) and the cursor toggle shows/hides the first data
 * cursor. The click is then raised to the toolbar's ButtonClick subscribers as usual.
 */
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Types;

namespace Iocomp.Classes
{
    public class PlotToolBarButton : ToolBarButton
    {
        public PlotToolBarCommandStyle Command { get; set; }

        /// <summary>Designer bracket; nothing is deferred.</summary>
        public void LoadingBegin()
        {
        }

        public void LoadingEnd()
        {
        }
    }
}

namespace Iocomp.Instrumentation.Plotting
{
    public class PlotToolBarStandard : ToolBar
    {
        public Plot Plot { get; set; }

        /// <summary>Designer bracket; nothing is deferred.</summary>
        public void LoadingBegin()
        {
        }

        public void LoadingEnd()
        {
        }

        protected override void OnButtonClick(ToolBarButtonClickEventArgs e)
        {
            if (Plot != null && e.Button is PlotToolBarButton button)
            {
                switch (button.Command)
                {
                    case PlotToolBarCommandStyle.Pause:
                    case PlotToolBarCommandStyle.TrackingPause:
                    case PlotToolBarCommandStyle.ZoomSelection:
                    case PlotToolBarCommandStyle.AxesScaleSelection:
                        Plot.ToolBarAdapter.SetTracking(false);
                        break;
                    case PlotToolBarCommandStyle.ZoomIn:
                    case PlotToolBarCommandStyle.AxesScaleIn:
                        Plot.ToolBarAdapter.Scale(0.5);
                        break;
                    case PlotToolBarCommandStyle.ZoomOut:
                    case PlotToolBarCommandStyle.AxesScaleOut:
                        Plot.ToolBarAdapter.Scale(2.0);
                        break;
                    case PlotToolBarCommandStyle.Cursor:
                    case PlotToolBarCommandStyle.DataCursorToggle:
                        if (Plot.DataCursors.Count > 0)
                        {
                            Plot.DataCursors[0].Visible = !Plot.DataCursors[0].Visible;
                        }
                        break;
                }
            }
            base.OnButtonClick(e);
        }
    }
}
