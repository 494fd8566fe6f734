/*
 * User control that shows a start time, a counter time range, the first and last counter
 * occurrences and an end time, each in its own text block. The constructor loads the markup, which
 * fills the five fields through Connect, and then clears four of them.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace UsageCounterViewer
{
	public class DateFromTo : UserControl, System.Windows.Markup.IComponentConnector
	{
		public TextBlock StartTime;
		public TextBlock CounterTimeRange;
		public TextBlock FirstCounterOccurrence;
		public TextBlock LastCounterOccurrence;
		public TextBlock EndTime;
		private bool _contentLoaded;

		public DateFromTo()
		{
			this.InitializeComponent();
			// Clearing must come after InitializeComponent, because the fields stay null until
			// Connect assigns them; CounterTimeRange is left as loaded.
			FirstCounterOccurrence.Text = "";
			LastCounterOccurrence.Text = "";
			StartTime.Text = "";
			EndTime.Text = "";
		}

		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocator = new Uri("/UsageCounterViewer;component/datefromto.xaml", UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocator);
		}

		[System.Diagnostics.DebuggerNonUserCode, System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			// Connection ids come from the loaded markup and pick which field receives the
			// element; any unknown id only marks the content as loaded.
			switch (connectionId)
			{
			case 1:
				this.StartTime = (TextBlock)target;
				return;
			case 2:
				this.CounterTimeRange = (TextBlock)target;
				return;
			case 3:
				this.FirstCounterOccurrence = (TextBlock)target;
				return;
			case 4:
				this.LastCounterOccurrence = (TextBlock)target;
				return;
			case 5:
				this.EndTime = (TextBlock)target;
				return;
			default:
				this._contentLoaded = true;
				return;
			}
		}
	}
}
