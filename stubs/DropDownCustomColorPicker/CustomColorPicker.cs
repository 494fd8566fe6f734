/*
 * Stand-in for the outside WPF colour picker DropDownCustomColorPicker (not served on NuGet): a
 * drop-down of the named WPF colours. Picking one sets SelectedColor and raises
 * SelectedColorChanged with it.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DropDownCustomColorPicker
{
    public delegate void SelectedColorChangedHandler(Color color);

    public class CustomColorPicker : UserControl
    {
        private readonly ComboBox m_Combo = new ComboBox();
        private Color m_SelectedColor = Colors.Black;

        public event SelectedColorChangedHandler SelectedColorChanged;

        public CustomColorPicker()
        {
            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                Color color = (Color)property.GetValue(null, null);
                StackPanel item = new StackPanel { Orientation = Orientation.Horizontal, Tag = color };
                item.Children.Add(new Rectangle { Width = 14, Height = 14, Fill = new SolidColorBrush(color), Stroke = Brushes.Black });
                item.Children.Add(new TextBlock { Text = " " + property.Name });
                m_Combo.Items.Add(item);
            }
            m_Combo.SelectionChanged += (sender, e) =>
            {
                StackPanel item = m_Combo.SelectedItem as StackPanel;
                if (item != null && (Color)item.Tag != m_SelectedColor)
                {
                    m_SelectedColor = (Color)item.Tag;
                    SelectedColorChanged?.Invoke(m_SelectedColor);
                }
            };
            Content = m_Combo;
        }

        public Color SelectedColor
        {
            get { return m_SelectedColor; }
            set
            {
                m_SelectedColor = value;
                m_Combo.SelectedItem = null;
                foreach (StackPanel item in m_Combo.Items)
                {
                    if ((Color)item.Tag == value)
                    {
                        m_Combo.SelectedItem = item;
                    }
                }
            }
        }
    }
}
