/*
 * A WPF panel split in two side by side, like the WinForms SplitContainer: the first child fills
 * the left pane and the second the right pane, with a splitter between them that the user drags
 * to share the width. The left pane starts at a third of the width.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfSplitContainer
{
    public class SplitContainer : Grid
    {
        public SplitContainer()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
        }

        /// <summary>
        /// The XAML children are in place by now: they are put in the outer columns and the
        /// splitter goes in the middle one.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            for (int index = 0; index < Children.Count && index < 2; index++)
            {
                SetColumn(Children[index], index * 2);
            }

            GridSplitter splitter = new GridSplitter();
            splitter.Width = 5;
            splitter.HorizontalAlignment = HorizontalAlignment.Center;
            splitter.VerticalAlignment = VerticalAlignment.Stretch;
            splitter.ResizeBehavior = GridResizeBehavior.PreviousAndNext;
            SetColumn(splitter, 1);
            Children.Add(splitter);

            base.OnInitialized(e);
        }
    }
}
