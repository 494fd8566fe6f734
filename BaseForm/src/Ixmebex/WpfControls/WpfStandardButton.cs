/*
 * The skinned push button of the WPF screens: its content (or Text) beside an optional image, in
 * steel blue on black inside an outer border, lit when the mouse is over it and when pressed, and
 * dimmed while disabled. Click is raised when the left button is released over the button, or on
 * Space or Enter while it has focus. A header and description, when given, make up its tooltip,
 * which is shown even while the button is disabled so that it can say why.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    public class WpfStandardButton : ContentControl
    {
        private static readonly ControlTemplate s_Template = CreateTemplate();
        private string m_sToolTipHeader = string.Empty;
        private string m_sToolTipDescription = string.Empty;
        private bool m_bPressed;

        public event EventHandler Click;

        public WpfStandardButton()
        {
            Template = s_Template;
            Focusable = true;
            Background = WpfSkin.Background;
            Foreground = WpfSkin.Foreground;
            BorderBrush = WpfSkin.Border;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(6, 2, 6, 2);
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            ToolTipService.SetShowOnDisabled(this, true);
            IsEnabledChanged += WpfStandardButton_IsEnabledChanged;
        }

        public string Text
        {
            get { return Content as string; }
            set { Content = value; }
        }

        /// <summary>
        /// The image shown before the text; set its Source to give the button an icon.
        /// </summary>
        public Image Image
        {
            get
            {
                ApplyTemplate();
                return GetTemplateChild("PART_Image") as Image;
            }
        }

        public Brush OuterBorderBrush
        {
            get { return BorderBrush; }
            set { BorderBrush = value; }
        }

        public Thickness OuterBorderThickness
        {
            get { return BorderThickness; }
            set { BorderThickness = value; }
        }

        public string ToolTipHeader
        {
            get { return m_sToolTipHeader; }
            set
            {
                m_sToolTipHeader = value ?? string.Empty;
                UpdateToolTip();
            }
        }

        public string ToolTipDescription
        {
            get { return m_sToolTipDescription; }
            set
            {
                m_sToolTipDescription = value ?? string.Empty;
                UpdateToolTip();
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateOverlay();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateOverlay();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            m_bPressed = CaptureMouse();
            UpdateOverlay();
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (m_bPressed)
            {
                bool bReleasedOver = IsMouseOver;
                ReleaseMouseCapture();
                if (bReleasedOver)
                {
                    OnClick();
                }
                e.Handled = true;
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            m_bPressed = false;
            UpdateOverlay();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Space || e.Key == Key.Enter)
            {
                OnClick();
                e.Handled = true;
            }
        }

        protected virtual void OnClick()
        {
            EventHandler handler = Click;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdateOverlay()
        {
            Border overlay = GetTemplateChild("PART_Overlay") as Border;
            if (overlay != null)
            {
                overlay.Background = m_bPressed && IsMouseOver ? WpfSkin.PressedBackground :
                                     IsMouseOver ? WpfSkin.HoverBackground : Brushes.Transparent;
            }
        }

        private void UpdateToolTip()
        {
            if (m_sToolTipHeader.Length == 0 && m_sToolTipDescription.Length == 0)
            {
                ToolTip = null;
                return;
            }

            StackPanel panel = new StackPanel();
            if (m_sToolTipHeader.Length > 0)
            {
                panel.Children.Add(new TextBlock { Text = m_sToolTipHeader, FontWeight = FontWeights.Bold });
            }
            if (m_sToolTipDescription.Length > 0)
            {
                panel.Children.Add(new TextBlock { Text = m_sToolTipDescription, TextWrapping = TextWrapping.Wrap, MaxWidth = 300 });
            }
            ToolTip = panel;
        }

        private void WpfStandardButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Opacity = IsEnabled ? 1.0 : 0.5;
        }

        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));

            FrameworkElementFactory overlay = new FrameworkElementFactory(typeof(Border), "PART_Overlay");
            overlay.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            overlay.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.SetValue(HorizontalAlignmentProperty, new TemplateBindingExtension(HorizontalContentAlignmentProperty));
            panel.SetValue(VerticalAlignmentProperty, new TemplateBindingExtension(VerticalContentAlignmentProperty));

            FrameworkElementFactory image = new FrameworkElementFactory(typeof(Image), "PART_Image");
            image.SetValue(Image.StretchProperty, Stretch.None);
            image.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            panel.AppendChild(image);
            panel.AppendChild(presenter);
            overlay.AppendChild(panel);
            border.AppendChild(overlay);

            ControlTemplate template = new ControlTemplate(typeof(WpfStandardButton));
            template.VisualTree = border;
            template.Seal();
            return template;
        }
    }
}
