/*
 * Lists numbered guided steps as hyperlinks and hands a clicked step to the host to start it.
 * Initialize must run before load, because Window_Loaded builds one TextBlock per step, each
 * holding one Hyperlink whose Tag is the step, and highlights the first. The host reports
 * completion through FinishGuidedCommand, which greys the finished step and highlights the next
 * one, or closes the window after the last.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Interop;

using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;

using WinForms = System.Windows.Forms;

namespace Ixmebex.BeaconSetup
{
    //-----------------------------------------------------

    public partial class GuideWindow : BaseWindow, IGuidedCommandWindow
    {
        //-----------------------------------------------------

        string m_sDescription;
        /// <summary>
        /// The array order sets the step numbers shown, counting from one.
        /// </summary>
        GuidedCommand[] m_GuidedCommandList;
        IMainUIHost m_IMainUIHost;
        
        public GuideWindow()
        {
            InitializeComponent();

            //--------------------
            
            ProductType = ProductSettings.GetProductName();
            
            //--------------------

            HideMaximizeButton = true;
            HideMinimizeButton = true;
        }

        void Hyperlink_Click(Object sender, RoutedEventArgs e)
        {
            GuidedCommand gc = (GuidedCommand)(((Hyperlink)sender).Tag);
            
            //Start the command going, etc...
            StartGuidedCommand(gc);
        }
        
        public void Initialize(string sDescription, GuidedCommand[] guidedCommandList, IMainUIHost imuih)
        {
			m_sDescription = sDescription;
			m_GuidedCommandList = guidedCommandList;
			m_IMainUIHost = imuih;
		}

        public void StartGuidedCommand(GuidedCommand gc)
        {
            // Starting a step changes no highlighting; the display moves on only when
            // FinishGuidedCommand is called.
            m_IMainUIHost.StartGuidedCommand(gc);
        }

        public void FinishGuidedCommand(GuidedCommand gc)
        {
			// Finds the finished step by comparing Tags; each row's last inline is its hyperlink,
			// as built in Window_Loaded.
			for (int n = 0; n < m_StackPanelCommands.Children.Count; n++)
				{
				TextBlock tb = m_StackPanelCommands.Children[n] as TextBlock;
				Hyperlink h = tb.Inlines.LastInline as Hyperlink;
				GuidedCommand thisGC = (GuidedCommand)(h.Tag);
				if (thisGC == gc) 
					{
					h.Foreground = Brushes.DimGray;
					h.FontWeight = FontWeights.Normal;
					
					//Highlight the next command
                    if (n < m_StackPanelCommands.Children.Count - 1)
						{
						// For example, finishing step 2 of 4 greys step 2 and makes step 3 bold
						// and light blue.
						tb = m_StackPanelCommands.Children[n + 1] as TextBlock;
						h = tb.Inlines.LastInline as Hyperlink;
						
						h.Foreground = Brushes.LightSkyBlue;
						h.FontWeight = FontWeights.Bold;
						}
					else
						{
						//We are finished with the guide so close ourselves
						Close();
						}
					}
				}
        }
        
        public void CancelGuidedCommand(GuidedCommand gc)
        {
        }
        
        //--------------------
        
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper owner = new WindowInteropHelper(this);
            WinForms.Form selectedWindow = WinForms.Control.FromHandle(owner.Owner) as WinForms.Form;
            
            // Places the window 40 pixels below the owner's top and 16 pixels in from its right
            // edge; for an owner at X=100 of width 800 and a window 300 wide, Left = 100 + 800 -
            // 300 - 16 = 584.
            Top = selectedWindow.Location.Y + 40;
            Left = selectedWindow.Location.X + selectedWindow.Width - this.Width - 16;

            //--------------------

            m_StackPanelCommands.Children.Clear();

			// Without a list, the description stays blank and no steps are shown.
			if (m_GuidedCommandList != null)
				{
				m_DescriptionTextBlock.Text = m_sDescription;

                for (int n=0; n<m_GuidedCommandList.Length; n++)
					{
					GuidedCommand gc = m_GuidedCommandList[n];
					TextBlock tb = new TextBlock();
					tb.Padding = new Thickness(9);
					
					// The label is the one-based position followed by the step's description text,
					// for example "1. " and then the description.
					Hyperlink hyperLink = new Hyperlink(new Run((n + 1).ToString() + ". " + gc.GetDescriptionAttributeFromEnumValue()));
					hyperLink.Name = "m_" + gc.ToString();
					hyperLink.FontSize = 16;
					// Only the first row starts out highlighted; later rows are lit one at a time
					// as steps finish.
					hyperLink.FontWeight = (n == 0) ? FontWeights.Bold : FontWeights.Normal;
					hyperLink.Foreground = (n == 0) ? (Brush)Brushes.LightSkyBlue : (Brush)Brushes.SteelBlue;
					hyperLink.Click += new RoutedEventHandler(Hyperlink_Click);
					hyperLink.Tag = gc;
					
					tb.Inlines.Clear();
					tb.Inlines.Add(hyperLink);
					
					m_StackPanelCommands.Children.Add(tb);
					}
				}
        }

    }
}
