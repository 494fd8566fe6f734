/*
 * The splash screen shown on a thread of its own while a program loads: the static methods give
 * its size, show it in splash mode at a place with a product name (and a command-line note when
 * one is given), change its status line and close it, from any thread. Only one is shown at a
 * time.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public partial class SplashScreenForm
  {
    private static readonly object s_Lock = new object();
    private static SplashScreenForm s_Form;
    private static Thread s_Thread;

    /// <summary>
    /// The size of the splash screen on screen, for callers that centre it.
    /// </summary>
    public static Size GetSize()
    {
      using ( SplashScreenForm form = new SplashScreenForm() )
      {
        return form.Size;
      }
    }

    /// <summary>
    /// Shows the splash screen on its own thread at location; does nothing while one is already
    /// showing. Returns once it is on screen.
    /// </summary>
    public static void ShowSplashScreenThreaded( string productName, Point location, string cmdLine )
    {
      lock ( s_Lock )
      {
        if ( s_Form != null )
        {
          return;
        }

        using ( ManualResetEvent shown = new ManualResetEvent( false ) )
        {
          s_Thread = new Thread( () =>
          {
            SplashScreenForm form = new SplashScreenForm();
            form.m_ProductNameLabel.Text = productName;
            if ( !string.IsNullOrEmpty( cmdLine ) )
            {
              form.CmdLineLabel = cmdLine;
              form.m_CmdLineLabel.Visible = true;
            }
            form.StartSplashScreenMode();
            form.StartPosition = FormStartPosition.Manual;
            form.Location = location;
            form.Shown += delegate { shown.Set(); };
            s_Form = form;
            Application.Run( form );
          } );
          s_Thread.SetApartmentState( ApartmentState.STA );
          s_Thread.IsBackground = true;
          s_Thread.Start();
          shown.WaitOne();
        }
      }
    }

    public static void UpdateStatusStringThreaded( string status )
    {
      lock ( s_Lock )
      {
        if ( s_Form != null )
        {
          SplashScreenForm form = s_Form;
          form.BeginInvoke( new MethodInvoker( () => form.StatusText = status ) );
        }
      }
    }

    /// <summary>
    /// Closes the splash screen and waits for its thread to end; does nothing when none is showing.
    /// </summary>
    public static void CloseSplashScreenThreaded()
    {
      lock ( s_Lock )
      {
        if ( s_Form == null )
        {
          return;
        }
        SplashScreenForm form = s_Form;
        s_Form = null;
        form.Invoke( new MethodInvoker( form.Close ) );
        s_Thread.Join();
        s_Thread = null;
      }
    }
  }
}
