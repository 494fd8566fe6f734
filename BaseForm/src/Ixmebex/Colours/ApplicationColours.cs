/*
 * The day/night colour schemes of the suite and the helpers that paint controls with the current
 * one. The current scheme is the ColourScheme user setting, clamped to the known schemes; scheme 0
 * is the darkest and MaxSchemes - 1 the brightest (day). SetContainerControlColours walks a
 * control tree and gives every control the scheme colours that suit its kind, leaving alone the
 * controls that draw their own colours (LEDs, progress bars, sliders, rich text) and any
 * transparent background. AssignColoursToTextBox colours an edit box as editable or read-only.
 */
using System;
using System.Windows.Forms;
using Ixmebex.UIControls;

namespace Ixmebex.Colours
{
    public static class ApplicationColours
    {
        public const int MaxSchemes = 5;

        private static readonly SchemeColours[] s_Schemes = CreateSchemes();

        public static SchemeColours Scheme
        {
            get
            {
                int nScheme = Ixmebex.UIControls.Properties.Settings.Default.ColourScheme;
                return s_Schemes[Math.Max(0, Math.Min(MaxSchemes - 1, nScheme))];
            }
        }

        public static void SetContainerControlColours(Control container)
        {
            if (container == null)
            {
                return;
            }

            SchemeColours scheme = Scheme;
            if (container.BackColor.A == 255)
            {
                container.BackColor = scheme.MainBackColor;
            }
            container.ForeColor = scheme.ForeColor;

            SetChildColours(container.Controls, scheme);
        }

        /// <summary>
        /// Editable boxes get the normal text colours and read-only or disabled ones the read-only
        /// colours. A box showing an unapplied user edit keeps its highlight, as StandardTextBox
        /// paints the highlight over these colours.
        /// </summary>
        public static void AssignColoursToTextBox(Control textBox)
        {
            if (textBox == null)
            {
                return;
            }

            SchemeColours scheme = Scheme;
            TextBoxBase box = textBox as TextBoxBase;
            bool bReadOnly = (box != null) ? (box.ReadOnly || !box.Enabled) : !textBox.Enabled;

            textBox.ForeColor = bReadOnly ? scheme.ReadOnlyTextForeColor : scheme.NormalTextForeColor;
            textBox.BackColor = bReadOnly ? scheme.ReadOnlyTextBackColor : scheme.NormalTextBackColor;

            if (box == null)
            {
                foreach (Control child in textBox.Controls)
                {
                    if (child is TextBoxBase)
                    {
                        AssignColoursToTextBox(child);
                    }
                }
            }
        }

        private static void SetChildColours(Control.ControlCollection controls, SchemeColours scheme)
        {
            foreach (Control control in controls)
            {
                if (control is Led || control is ProgressIndicator || control is SimpleSlider || control is Ixmebex.UI.TouchScreenSlider)
                {
                    continue;
                }

                if (control is RichTextBox)
                {
                    continue;
                }

                NavTabControl tabControl = control as NavTabControl;
                if (tabControl != null)
                {
                    tabControl.SetColours();
                    SetChildColours(tabControl.Controls, scheme);
                    continue;
                }

                if (control is TextBoxBase || control is ListControl)
                {
                    AssignColoursToTextBox(control);
                    continue;
                }

                StandardButton button = control as StandardButton;
                if (button != null)
                {
                    if (button.OrangeLook)
                    {
                        button.ForeColor = scheme.ButtonBorderSelectedColor;
                        button.ButtonNormalBorderColour = scheme.ButtonBorderSelectedColor;
                    }
                    else
                    {
                        button.ForeColor = scheme.ForeColor;
                        button.ButtonNormalBorderColour = scheme.ButtonBorderNormalColor;
                    }
                    button.ButtonPressedBorderColour = scheme.ButtonBorderSelectedColor;
                    continue;
                }

                if (control.BackColor.A == 255)
                {
                    control.BackColor = scheme.MainBackColor;
                }
                control.ForeColor = scheme.ForeColor;

                SetChildColours(control.Controls, scheme);
            }
        }

        private static SchemeColours[] CreateSchemes()
        {
            SchemeColours[] schemes = new SchemeColours[MaxSchemes];
            for (int i = 0; i < MaxSchemes; i++)
            {
                schemes[i] = new SchemeColours((double)i / (MaxSchemes - 1));
            }
            return schemes;
        }
    }
}
