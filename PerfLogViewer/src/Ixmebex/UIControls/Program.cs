/*
 * Entry point that turns on visual styles, keeps GDI text rendering as the control default and
 * runs Form1 until it closes.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{

	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new Form1());
		}
	}
}
