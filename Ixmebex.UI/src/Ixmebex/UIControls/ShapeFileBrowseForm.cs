/*
 * The file chooser for importing shapes and backdrops drawn to scale: the plain file chooser
 * with a units choice below the list, since a DXF drawing does not say whether its numbers are
 * metres, feet or yards. ShapeFileUnits is the unit chosen (metres until changed).
 */
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class ShapeFileBrowseForm : FileBrowseForm
    {
        private readonly ComboBox m_UnitsCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public ShapeFileBrowseForm()
        {
            foreach (UnitValue unit in new[] { UnitValue.Metres, UnitValue.Feet, UnitValue.Yards })
            {
                m_UnitsCombo.Items.Add(DisplayUnits.ConvertUnitValueToString(unit));
            }
            m_UnitsCombo.SelectedIndex = 0;

            Panel unitsPanel = new Panel { Dock = DockStyle.Bottom, Height = 26 };
            unitsPanel.Controls.Add(m_UnitsCombo);
            unitsPanel.Controls.Add(new Label { Text = "Drawing units", Dock = DockStyle.Left, Width = 100 });
            Controls.Add(unitsPanel);
        }

        public UnitValue ShapeFileUnits
        {
            get { return new[] { UnitValue.Metres, UnitValue.Feet, UnitValue.Yards }[m_UnitsCombo.SelectedIndex]; }
        }
    }
}
