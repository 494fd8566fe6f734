/*
 * The base of the unit-aware controls built from several labelled boxes, one per row. The control
 * is user-modified while any of its boxes is; clearing or undoing, validating, read-only and the
 * event settings apply to every box, and each box's change and focus-loss events are passed on as
 * the compound control's own.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Ixmebex.WpfControls
{
    public abstract class WpfUnitAwareCompositeControl : WpfUnitAwareControl
    {
        private readonly Grid m_Grid = new Grid();
        private readonly List<WpfUnitAwareControl> m_Parts = new List<WpfUnitAwareControl>();

        protected WpfUnitAwareCompositeControl()
        {
            Foreground = WpfSkin.Foreground;
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            m_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Content = m_Grid;
        }

        public override bool UserModified
        {
            get
            {
                foreach (WpfUnitAwareControl part in m_Parts)
                {
                    if (part.UserModified)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                foreach (WpfUnitAwareControl part in m_Parts)
                {
                    part.UserModified = value;
                }
            }
        }

        public override bool HighlightOnUserModify
        {
            get { return base.HighlightOnUserModify; }
            set
            {
                base.HighlightOnUserModify = value;
                foreach (WpfUnitAwareControl part in m_Parts)
                {
                    part.HighlightOnUserModify = value;
                }
            }
        }

        public override bool OnlyFireUACChangeEventOnValidateOrUndo
        {
            get { return base.OnlyFireUACChangeEventOnValidateOrUndo; }
            set
            {
                base.OnlyFireUACChangeEventOnValidateOrUndo = value;
                foreach (WpfUnitAwareControl part in m_Parts)
                {
                    part.OnlyFireUACChangeEventOnValidateOrUndo = value;
                }
            }
        }

        public override bool IsReadOnly
        {
            get { return base.IsReadOnly; }
            set
            {
                base.IsReadOnly = value;
                foreach (WpfUnitAwareControl part in m_Parts)
                {
                    part.IsReadOnly = value;
                }
            }
        }

        public override bool Validate()
        {
            bool bValid = true;
            foreach (WpfUnitAwareControl part in m_Parts)
            {
                bValid &= part.Validate();
            }
            return bValid;
        }

        public override void UndoModification()
        {
            foreach (WpfUnitAwareControl part in m_Parts)
            {
                part.UndoModification();
            }
        }

        /// <summary>
        /// Adds part on a new row after the ones already added, with sLabel to its left.
        /// </summary>
        protected T AddPart<T>(string sLabel, T part) where T : WpfUnitAwareControl
        {
            int nRow = m_Grid.RowDefinitions.Count;
            m_Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            TextBlock label = new TextBlock();
            label.Text = sLabel;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Margin = new Thickness(0, 0, 8, 2);
            Grid.SetRow(label, nRow);
            m_Grid.Children.Add(label);

            part.Margin = new Thickness(0, 0, 0, 2);
            part.HighlightOnUserModify = HighlightOnUserModify;
            part.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
            part.UnitAwareControlChangeEvent += Part_UnitAwareControlChangeEvent;
            part.LostInnerFocus += Part_LostInnerFocus;
            Grid.SetRow(part, nRow);
            Grid.SetColumn(part, 1);
            m_Grid.Children.Add(part);
            m_Parts.Add(part);
            return part;
        }

        private void Part_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            FireUnitAwareControlChangeEvent(args.ChangeType, args.ControlValue);
        }

        private void Part_LostInnerFocus(object sender, RoutedEventArgs e)
        {
            FireLostInnerFocus(e);
        }
    }
}
