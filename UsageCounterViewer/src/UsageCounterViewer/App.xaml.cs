/*
 * Entry point that creates the application, sets UsageCounterWindow.xaml as the start window, and
 * runs the WPF message loop on an STA thread.
 */
namespace UsageCounterViewer
{
	public class App : System.Windows.Application
	{
		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			base.StartupUri = new System.Uri("UsageCounterWindow.xaml", System.UriKind.Relative);
		}

		[System.STAThread, System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			var app = new App();
			app.InitializeComponent();
			app.Run();
		}
	}
}
