/*
 * WPF picture of a deployment machine on the deployment machine property page: a sonar pole drawn
 * up, down, half way (between limits) or with an arrow while it is raised or lowered, and a valve
 * gate drawn open, closed, half way or with an arrow while it moves. ShowOperateManuallyMessage
 * overlays the advice to operate the machine by hand (shown when limit inputs conflict).
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixmebex.UI
{
    public enum PoleState
    {
        PreUpDown,
        Up,
        Down,
        Raising,
        Lowering
    }

    public enum GateState
    {
        PrevOpenClosed,
        Open,
        Closed,
        Opening,
        Closing
    }

    public class DeploymentMachineGraphic : UserControl
    {
        private const double PoleTravel = 60.0;
        private readonly Rectangle m_Pole = new Rectangle { Width = 12, Height = 90, Fill = Brushes.SteelBlue };
        private readonly Rectangle m_Gate = new Rectangle { Width = 50, Height = 8, Fill = Brushes.DimGray };
        private readonly TextBlock m_PoleArrow = new TextBlock { FontSize = 20 };
        private readonly TextBlock m_GateArrow = new TextBlock { FontSize = 20 };
        private readonly TextBlock m_ManualMessage = new TextBlock
        {
            Text = "Operate manually",
            Foreground = Brushes.Red,
            FontWeight = FontWeights.Bold,
            Visibility = Visibility.Hidden
        };
        private PoleState m_PoleState = PoleState.PreUpDown;
        private GateState m_GateState = GateState.PrevOpenClosed;

        public DeploymentMachineGraphic()
        {
            Canvas canvas = new Canvas();
            Canvas.SetLeft(m_Pole, 60);
            Canvas.SetLeft(m_Gate, 100);
            Canvas.SetTop(m_Gate, 60);
            Canvas.SetLeft(m_PoleArrow, 40);
            Canvas.SetTop(m_PoleArrow, 60);
            Canvas.SetLeft(m_GateArrow, 160);
            Canvas.SetTop(m_GateArrow, 50);
            Canvas.SetLeft(m_ManualMessage, 10);
            Canvas.SetTop(m_ManualMessage, 5);
            canvas.Children.Add(new Rectangle { Width = 160, Height = 10, Fill = Brushes.Gray, Margin = new Thickness(20, 90, 0, 0) });
            canvas.Children.Add(m_Pole);
            canvas.Children.Add(m_Gate);
            canvas.Children.Add(m_PoleArrow);
            canvas.Children.Add(m_GateArrow);
            canvas.Children.Add(m_ManualMessage);
            Content = canvas;
            Draw();
        }

        public PoleState PoleState
        {
            get { return m_PoleState; }
            set { m_PoleState = value; Draw(); }
        }

        public GateState GateState
        {
            get { return m_GateState; }
            set { m_GateState = value; Draw(); }
        }

        public bool ShowOperateManuallyMessage
        {
            get { return m_ManualMessage.Visibility == Visibility.Visible; }
            set { m_ManualMessage.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        private void Draw()
        {
            double poleTop = m_PoleState == PoleState.Up ? 0.0 : m_PoleState == PoleState.Down ? PoleTravel : PoleTravel / 2.0;
            Canvas.SetTop(m_Pole, poleTop + 20.0);
            m_PoleArrow.Text = m_PoleState == PoleState.Raising ? "\u2191" : m_PoleState == PoleState.Lowering ? "\u2193" : string.Empty;

            m_Gate.RenderTransform = new RotateTransform(m_GateState == GateState.Open ? -90.0 : m_GateState == GateState.Closed ? 0.0 : -45.0);
            m_GateArrow.Text = m_GateState == GateState.Opening ? "\u21BA" : m_GateState == GateState.Closing ? "\u21BB" : string.Empty;
        }
    }
}
