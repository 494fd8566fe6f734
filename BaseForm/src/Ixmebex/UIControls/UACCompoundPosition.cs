/*
 * A WPF control for a world position, shown on two rows: grid eastings and northings (held in
 * metres, shown in the user's distance unit) and latitude and longitude in decimal degrees. Only
 * the pair that the current world frame display format calls for can be edited: the grid pair for
 * the cartesian format, latitude and longitude for any other; the screen keeps the other pair in
 * step from UnitAwareControlChangeEvent, which is raised on each edit, or only when the entry is
 * validated or undone if OnlyFireUACChangeEventOnValidateOrUndo is set. Values the screen sets
 * while no edit is pending become the ones Undo returns to; values it sets during an edit keep
 * the edit pending.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixmebex.WpfControls;

namespace Ixmebex.UIControls
{
    public class UACCompoundPosition : UserControl
    {
        private static readonly Brush s_NormalBackground = Brushes.Black;
        private static readonly Brush s_NormalForeground = Brushes.LightBlue;
        private static readonly Brush s_HighlightBackground = new SolidColorBrush(Color.FromRgb(255, 164, 0));
        private static readonly Brush s_HighlightForeground = Brushes.Black;

        private readonly TextBlock[] m_Captions = new TextBlock[2];
        private readonly TextBox[] m_Boxes = new TextBox[4];

        // Eastings, northings, latitude, longitude (one per box); and the same as last loaded, for undo.
        private readonly double[] m_Values = { double.NaN, double.NaN, double.NaN, double.NaN };
        private readonly double[] m_LoadedValues = { double.NaN, double.NaN, double.NaN, double.NaN };

        private bool m_bReadOnly;
        private bool m_bUserModified;
        private bool m_bHighlightOnUserModify = true;
        private bool m_bSettingText;

        public UACCompoundPosition()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            for (int row = 0; row < 2; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                m_Captions[row] = new TextBlock { Foreground = s_NormalForeground, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 6, 0) };
                Grid.SetRow(m_Captions[row], row);
                grid.Children.Add(m_Captions[row]);

                for (int column = 0; column < 2; column++)
                {
                    TextBox box = new TextBox { TextAlignment = TextAlignment.Right, Margin = new Thickness(0, 1, 2, 1) };
                    box.TextChanged += Box_TextChanged;
                    box.LostFocus += Box_LostFocus;
                    Grid.SetRow(box, row);
                    Grid.SetColumn(box, column + 1);
                    grid.Children.Add(box);
                    m_Boxes[(row * 2) + column] = box;
                }
            }
            Content = grid;
            DisplayValues();
        }

        public event WpfUnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        #region Values

        public double Eastings
        {
            get { return m_Values[0]; }
            set { SetValue(0, value); }
        }

        public double Northings
        {
            get { return m_Values[1]; }
            set { SetValue(1, value); }
        }

        public double DecimalLatitude
        {
            get { return m_Values[2]; }
            set { SetValue(2, value); }
        }

        public double DecimalLongitude
        {
            get { return m_Values[3]; }
            set { SetValue(3, value); }
        }

        private void SetValue(int index, double value)
        {
            m_Values[index] = value;
            if (!m_bUserModified)
            {
                m_LoadedValues[index] = value;
            }
            m_bSettingText = true;
            m_Boxes[index].Text = FormatValue(index);
            m_bSettingText = false;
        }

        #endregion

        #region State

        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                m_bReadOnly = value;
                DisplayValues();
            }
        }

        public bool HighlightOnUserModify
        {
            get { return m_bHighlightOnUserModify; }
            set
            {
                m_bHighlightOnUserModify = value;
                UpdateHighlight();
            }
        }

        public bool UserModified
        {
            get { return m_bUserModified; }
            set
            {
                m_bUserModified = value;
                UpdateHighlight();
            }
        }

        public bool OnlyFireUACChangeEventOnValidateOrUndo { get; set; }

        public void UndoModification()
        {
            Array.Copy(m_LoadedValues, m_Values, m_Values.Length);
            UserModified = false;
            DisplayValues();
            FireUACChangeEvent();
        }

        /// <summary>
        /// Takes the shown entries as the value: an entry that is not an accepted number is put
        /// back to the last good value.
        /// </summary>
        public void Validate()
        {
            DisplayValues();
            FireUACChangeEvent();
        }

        private void UpdateHighlight()
        {
            bool bHighlight = m_bUserModified && m_bHighlightOnUserModify;
            foreach (TextBox box in m_Boxes)
            {
                box.Background = bHighlight ? s_HighlightBackground : s_NormalBackground;
                box.Foreground = bHighlight ? s_HighlightForeground : s_NormalForeground;
            }
        }

        #endregion

        #region Display and editing

        private static bool ShowsGrid
        {
            get { return DisplayUnits.CurrentWorldFramePositionDisplayFormat == UnitValue.EastingsNorthings; }
        }

        private string FormatValue(int index)
        {
            double value = m_Values[index];
            if (double.IsNaN(value))
            {
                return "";
            }
            return index < 2
                ? DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, value).ToString("F2", CultureInfo.CurrentCulture)
                : value.ToString("F8", CultureInfo.CurrentCulture);
        }

        private void DisplayValues()
        {
            m_Captions[0].Text = "E/N (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance) + ")";
            m_Captions[1].Text = "Lat/Long";
            m_bSettingText = true;
            try
            {
                for (int i = 0; i < m_Boxes.Length; i++)
                {
                    m_Boxes[i].Text = FormatValue(i);
                    m_Boxes[i].IsReadOnly = m_bReadOnly || ((i < 2) != ShowsGrid);
                }
            }
            finally
            {
                m_bSettingText = false;
            }
            UpdateHighlight();
        }

        private bool TryParse(int index, string text, out double value)
        {
            double displayValue;
            value = double.NaN;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out displayValue))
            {
                return false;
            }
            if (index < 2)
            {
                value = DisplayUnits.ConvertDisplayToInternalValue(UnitType.Distance, displayValue);
                return true;
            }
            value = displayValue;
            return Math.Abs(value) <= (index == 2 ? 90.0 : 180.0);
        }

        private void Box_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = (TextBox)sender;
            if (m_bSettingText || box.IsReadOnly || !box.IsKeyboardFocusWithin)
            {
                return;
            }

            int index = Array.IndexOf(m_Boxes, box);
            double value;
            if (TryParse(index, box.Text, out value))
            {
                m_Values[index] = value;
            }
            UserModified = true;
            if (!OnlyFireUACChangeEventOnValidateOrUndo)
            {
                FireUACChangeEvent();
            }
        }

        private void Box_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_bUserModified && !((TextBox)sender).IsReadOnly)
            {
                Validate();
            }
        }

        private void FireUACChangeEvent()
        {
            WpfUnitAwareControlChangeDelegate handler = UnitAwareControlChangeEvent;
            if (handler != null)
            {
                int first = ShowsGrid ? 0 : 2;
                handler(this, new WpfUnitAwareControlChangeEventArgs(Ixmebex.WpfControls.ChangeType.UserControlChange, new Point(m_Values[first], m_Values[first + 1])));
            }
        }

        #endregion
    }
}
