/*
 * Hosts an address-picking grid inside a light-dismiss WPF popup, with a gripper in the
 * bottom-right corner that resizes the popup. Popup toggles the window open just below a target
 * control and clears any earlier selection first. A selection reported by the grid sets a flag and
 * is forwarded through SelectionMadeEvent. When the popup closes without that flag set,
 * subscribers receive a null sender and a null selection to mean no choice. The flag is reset on
 * every close, so each opening starts fresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace Ixmebex.UI {
    
    public class PopupAddressSelector {
        // public members
        public event SelectionMadeDelegate SelectionMadeEvent;
        public WpfFastAddressForQuickTrack AddressSelector {
            get { return m_WpfFastAddressForQuickTrack; }
        }

        // member variables
        private readonly Int32 THUMB_SPACE = 16;
        private Popup m_PopupWindow = new Popup();
        private WpfFastAddressForQuickTrack m_WpfFastAddressForQuickTrack = new WpfFastAddressForQuickTrack();
        /// <summary>
        /// Set when the grid reports a selection and read then cleared by the Closed handler, so a
        /// close after a selection is not also reported as a dismissal.
        /// </summary>
        private Boolean m_bOKorCancelPressed = false;

        public PopupAddressSelector() {
            // With StaysOpen false a click outside closes the popup, which raises Closed and leads
            // to the null notification.
            m_PopupWindow.StaysOpen = false;
            m_PopupWindow.Width = 716;
            m_PopupWindow.Height = 516;

            // The minimums equal the starting size, and ThumbDragDelta clamps to the same 716 and
            // 516 lower bounds, so dragging can only grow the popup, up to 1280 by 900.
            m_PopupWindow.MinWidth = 716;
            m_PopupWindow.MinHeight = 516;

            Border bordeRotate = new Border();
            bordeRotate.Width = double.NaN;
            bordeRotate.Height = double.NaN;
            bordeRotate.HorizontalAlignment = HorizontalAlignment.Stretch;
            bordeRotate.VerticalAlignment = VerticalAlignment.Stretch;
            bordeRotate.BorderBrush = Brushes.White;
            bordeRotate.BorderThickness = new Thickness(1);
            bordeRotate.Background = Brushes.Black;
            m_PopupWindow.Child = bordeRotate;

            Grid rootGrid = new Grid();
            rootGrid.Width = double.NaN;
            rootGrid.Height= double.NaN;
            rootGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            rootGrid.VerticalAlignment = VerticalAlignment.Stretch;
            rootGrid.Background = Brushes.Black;
            bordeRotate.Child = rootGrid;

            // The star row and column hold the selector, and the fixed THUMB_SPACE row and column
            // leave a 16-pixel strip on the bottom and right for the gripper.
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(200.0, GridUnitType.Star);
            RowDefinition rowDef = new RowDefinition();
            rowDef.Height = new GridLength(THUMB_SPACE);
            rootGrid.RowDefinitions.Add(rowDefinition);
            rootGrid.RowDefinitions.Add(rowDef);

            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = new GridLength(200.0, GridUnitType.Star);
            ColumnDefinition columnDef = new ColumnDefinition();
            columnDef.Width = new GridLength(THUMB_SPACE);
            rootGrid.ColumnDefinitions.Add(columnDefinition);
            rootGrid.ColumnDefinitions.Add(columnDef);

            // The drag handlers are attached through event setters in the style, so they run for
            // any Thumb that uses this style.
            Style thumbStyle = new Style(typeof(Thumb));
            thumbStyle.Setters.Add(new System.Windows.EventSetter(Thumb.DragStartedEvent, new DragStartedEventHandler(ThumbDragStarted)));
            thumbStyle.Setters.Add(new System.Windows.EventSetter(Thumb.DragDeltaEvent, new DragDeltaEventHandler(ThumbDragDelta)));
            thumbStyle.Setters.Add(new System.Windows.EventSetter(Thumb.DragCompletedEvent, new DragCompletedEventHandler(ThumbDragCompleted)));
            thumbStyle.Setters.Add(new Setter(System.Windows.Input.Stylus.IsPressAndHoldEnabledProperty, false));
            thumbStyle.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Black));
            thumbStyle.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.Transparent));
            thumbStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            thumbStyle.Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Stretch));
            thumbStyle.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            thumbStyle.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));

            // Replaces the default Thumb look with a single image. The markup has no xmlns
            // declarations, so the ParserContext below supplies the default and x namespaces that
            // XamlReader.Load needs to resolve Thumb and x:Type.
            String strXaml = "<ControlTemplate TargetType=\"{x:Type Thumb}\"> <Grid> <Image Stretch=\"None\" Source=\"/WpfFastAddressGrid;component/Gripper3Stroke11x11.png\" /> </Grid> </ControlTemplate> ";
            MemoryStream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(strXaml));
            ParserContext context = new ParserContext();
            context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
            ControlTemplate template = (ControlTemplate)XamlReader.Load(stream, context);

            thumbStyle.Setters.Add(new Setter(Control.TemplateProperty, template));

            Thumb thumb = new Thumb();
            thumb.Width = 16;
            thumb.Height = 16;
            thumb.HorizontalAlignment = HorizontalAlignment.Stretch;
            thumb.VerticalAlignment = VerticalAlignment.Stretch;
            thumb.Cursor = Cursors.SizeNWSE;
            thumb.Style = thumbStyle;
            thumb.Margin = new Thickness(0.0d);
            thumb.BorderThickness = new Thickness(0.0d);
            thumb.BorderBrush = Brushes.Black;

            // Row 1, column 1 is the bottom-right corner cell, where the gripper sits.
            Grid.SetRow(thumb, 1);
            Grid.SetColumn(thumb, 1);

            m_WpfFastAddressForQuickTrack.Height = double.NaN;
            m_WpfFastAddressForQuickTrack.Width = double.NaN;
            m_WpfFastAddressForQuickTrack.Margin = new Thickness(0, 0, 0, 0);
            m_WpfFastAddressForQuickTrack.HorizontalAlignment = HorizontalAlignment.Stretch;
            m_WpfFastAddressForQuickTrack.VerticalAlignment = VerticalAlignment.Stretch;

            Grid.SetRow(m_WpfFastAddressForQuickTrack, 0);
            Grid.SetColumn(m_WpfFastAddressForQuickTrack, 0);

            rootGrid.Children.Add(thumb);
            rootGrid.Children.Add(m_WpfFastAddressForQuickTrack);

            // The grid's selection is routed through the handler below, which records it before
            // forwarding.
            m_WpfFastAddressForQuickTrack.SelectionMadeEvent += new WpfFastAddressForQuickTrack.SelectionMadeDelegate(m_WpfFastAddressForQuickTrack_SelectionMadeEvent);
            m_PopupWindow.Closed += new EventHandler(m_PopupWindow_Closed);
        }
        /// <summary>
        /// The thumb's cursor picks the axis, and SizeNWSE resizes both. For example, width 716
        /// with HorizontalChange -50 gives Max(666, 716) = 716, and width 1250 with +100 gives
        /// Min(1350, 1280) = 1280.
        /// </summary>
        void ThumbDragDelta(object sender, DragDeltaEventArgs e) {
            Thumb thumb = sender as Thumb;
            if ((thumb.Cursor == Cursors.SizeWE) || (thumb.Cursor == Cursors.SizeNWSE)) {
                m_PopupWindow.Width = Math.Min(1280, Math.Max(m_PopupWindow.Width + e.HorizontalChange, 716));
            }
            if ((thumb.Cursor == Cursors.SizeNS) || (thumb.Cursor == Cursors.SizeNWSE)) {
                m_PopupWindow.Height = Math.Min(900, Math.Max(m_PopupWindow.Height + e.VerticalChange, 516));
            }
        }
        void ThumbDragStarted(object sender, DragStartedEventArgs e) {
        }
        void ThumbDragCompleted(object sender, DragCompletedEventArgs e) {
        }

        public void Popup(Control popupTarget, Window parentForm) {
            // A second call while the popup is open closes it instead of reopening it, and that
            // close raises Closed like any other.
            if (m_PopupWindow.IsOpen) {
                m_PopupWindow.IsOpen = false;
                return;
            }

            // Clears the previous opening's choice so it is not shown again.
            m_WpfFastAddressForQuickTrack.ClearSelectedCells();

            Point targetPos = popupTarget.PointToScreen(new Point(0, 0));
            // PointToScreen returns device pixels, and TransformFromDevice converts them to
            // device-independent units for placement. parentForm must already be shown, because
            // FromVisual returns null for a visual with no presentation source.
            Point loc = PresentationSource.FromVisual(parentForm).CompositionTarget.TransformFromDevice.Transform(targetPos);

            // The rectangle begins 4 units left of the target and at its bottom edge.
            // PlacementMode.Right puts the popup against the rectangle's right edge. For a target
            // at (100, 50) that is 24 high, the rectangle is (96, 74) with size 4 by 20, so the
            // popup's left is at 100 and its top at 74.
            m_PopupWindow.PlacementRectangle = new Rect(new System.Windows.Point(loc.X - 4, loc.Y + popupTarget.ActualHeight), new System.Windows.Size(4, 20));
            m_PopupWindow.Placement = PlacementMode.Right;
            m_PopupWindow.IsOpen = true;
        }

        void m_WpfFastAddressForQuickTrack_SelectionMadeEvent(System.Object sender, List<AddressCell> selection) {
            // The flag is set before forwarding, so if a subscriber closes the popup, Closed sees
            // it and sends no null notification.
            m_bOKorCancelPressed = true;
            
            if (SelectionMadeEvent != null) {                
                SelectionMadeEvent(sender, selection);
            }
        }
        private void m_PopupWindow_Closed(object sender, EventArgs e) {
            // Only a close that follows no grid selection, such as a click outside or a second
            // Popup call, reports (null, null).
            if (m_bOKorCancelPressed == false) {
                if (SelectionMadeEvent != null) {
                    SelectionMadeEvent(null, null);
                }
            }

            // Reset after every close so the next opening begins as unchosen.
            m_bOKorCancelPressed = false;
        }

        /// <summary>
        /// A null selection from this event means the popup closed without a choice.
        /// </summary>
        public delegate void SelectionMadeDelegate(System.Object sender, List<AddressCell> selection);
    }
}
