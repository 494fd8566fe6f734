/*
 * Renders one table cell as retained WPF drawing content, repainting the whole cell from its state
 * object every time Update runs. A static constructor loads and freezes the shared checkbox,
 * drop-down and lock bitmaps and sets up the shared colour brushes once for every cell. Update
 * first settles colours and image variants: enabled or not, row lock, user modification, a
 * context-sensitive colour map, selection, linked and read-only rules. It then fills an inset
 * background and draws the content for the cell's control type. ShowNextAnimationFrame advances
 * the frame index and calls Update, and ResetAnimation clears the index without repainting.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.IO;
using System.Globalization;

using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// The cell is a DrawingVisual, so it keeps no child elements; all of its look comes from the
    /// drawing recorded between RenderOpen and Close inside Update, and each Update fully replaces
    /// the previous drawing.
    /// </summary>
    public class DataCellVisual : DrawingVisual,
                                  Ixmebex.WpfControls.IVisual
    {
        /// <summary>
        /// Registered as a string property with no metadata, so it reads null until the first
        /// Update that is not suspended, which writes the cell's row and column indices into it as
        /// "Row=n Column=m".
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(string), typeof(DataCellVisual));

        /// <summary>
        /// The name of the module that nthis code is running in
        /// </summary>
        private static string s_ModuleName  = System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().Location);
        
        /// <summary>
        /// The URI base for all images
        /// </summary>
        private static string s_ImageURIbase = "pack://application:,,,/" +  s_ModuleName + ";component/Images/";

        /// <summary>
        /// The image for the "drop down" button of a combo control
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_ComboBoxDropDownButtonImage;

        /// <summary>
        /// The image for the "drop down" button of a combo control
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_ComboBoxDropDownButtonBlackImage;

        /// <summary>
        /// The GREY image for the "drop down" button of a combo control
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_ComboBoxDropDownButtonGreyImage;

        /// <summary>
        /// The image for an un-checked checkbox
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxUnCheckedImage;

        /// <summary>
        /// The image for a checked checkbox
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxCheckedImage;

        /// <summary>
        /// The image for an un-checked checkbox on a blank cell that needs to be inverted 
        /// (i.e. the unchecked image becomes the checked image and vice/versa)
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxUnCheckedInvertedImage;

        /// <summary>
        /// The image for a checked checkbox on a blank cell that needs to be inverted 
        /// (i.e. the unchecked image becomes the checked image and vice/versa)
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxCheckedInvertedImage;

        /// <summary>
        /// The image for an un-checked checkbox
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxUnCheckedGreyImage;

        /// <summary>
        /// The image for a checked checkbox
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_CheckboxCheckedGreyImage;

        /// <summary>
        /// The image for a locked row
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_LockStatusImage;

        /// <summary>
        /// The image for an unlocked row
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage s_UnLockStatusImage;
        
        /// <summary>
        /// Our normal foreground brush
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_NormalForegroundBrush;

        /// <summary>
        /// Our normal background brush
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_NormalBackgroundBrush;

        /// <summary>
        /// Our foreground brush for a cell that the user has modified
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_UserModifiedForegroundBrush;

        /// <summary>
        /// Our background brush for a cell that the user has modified
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_UserModifiedBackgroundBrush;
        
        /// <summary>
        /// Our background brush for a cell that is selected
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_SelectedBackgroundBrush;

        /// <summary>
        /// Our foreground brush for a disabled cell
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_DisabledForegroundBrush;

        /// <summary>
        /// Our background brush for a disabled cell
        /// </summary>
        private static System.Windows.Media.SolidColorBrush s_DisabledBackgroundBrush;

        /// <summary>
        /// The data cell state
        /// </summary>
        private DataCellState DataCellState { get; set; }

        /// <summary>
        /// Animation index - the index of the animation sequence to apply
        /// </summary>
        private long m_nAnimationIndex = 0;
        /// <summary>
        /// Exposes the raw frame index with no range check; an out-of-range value is only pulled
        /// back to 0 when the swatch-and-animation drawing path runs and sees it.
        /// </summary>
        public long AnimationIndex
        {
            get
            {
                return m_nAnimationIndex;
            }
            set
            {
                // Setting the index does not redraw the cell; the new frame appears only on the
                // next Update, which ShowNextAnimationFrame calls and this setter does not.
                m_nAnimationIndex = value;
            }
        }

        /// <summary>
        /// The grid state
        /// </summary>
        private GridState m_GridState = null;

        /// <summary>
        /// Our context sensitive foreground brush
        /// </summary>
        SolidColorBrush m_ContextSensitiveForegroundBrush = Brushes.Black;

        /// <summary>
        /// Static Initialization
        /// </summary>
        static DataCellVisual()
        {
            // load our default checkbox images
            s_ComboBoxDropDownButtonImage = null;
            // Every field nulled here is assigned a freshly loaded bitmap further down in this
            // same constructor, so these nulls do not outlast a constructor that runs to the end.
            s_ComboBoxDropDownButtonBlackImage = null;
            s_ComboBoxDropDownButtonGreyImage = null;
            s_CheckboxUnCheckedImage = null;
            s_CheckboxCheckedImage = null;
            s_CheckboxUnCheckedInvertedImage = null;
            s_CheckboxCheckedInvertedImage = null;
            s_CheckboxUnCheckedGreyImage = null;
            s_CheckboxCheckedGreyImage = null;
            s_LockStatusImage = null;
            s_UnLockStatusImage = null;

            // setup our colors
            s_NormalForegroundBrush = Brushes.SteelBlue;
            // The normal pair is the starting point in Update; every other brush pair below
            // replaces one or both of these depending on the cell's state.
            s_NormalBackgroundBrush = Brushes.Black;
            s_UserModifiedForegroundBrush = Brushes.Black;
            // Alpha 255 makes this fully opaque; it is always paired with the user-modified
            // foreground brush, both in the plain branch and in the context-sensitive branch of
            // Update.
            s_UserModifiedBackgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 164, 0));
            // Besides being used directly as a selected background, this colour's channels are
            // halved and added onto a context-sensitive background colour when a mapped cell is
            // selected.
            s_SelectedBackgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 5, 20, 5));
            // The disabled foreground and background pair is applied twice in Update: first for
            // cells that are disabled or row-locked, then again for cells that the linked,
            // state-dependent or read-only rules mark as locked.
            s_DisabledForegroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 96, 96, 96));
            s_DisabledBackgroundBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 18, 18, 18));

            // build the bitmap frames
            s_ComboBoxDropDownButtonImage = new System.Windows.Media.Imaging.BitmapImage();
            // Each bitmap follows the BeginInit, set UriSource, EndInit sequence, because
            // BitmapImage only reads its source once initialisation ends; setting UriSource
            // outside that bracket would not load anything here.
            s_ComboBoxDropDownButtonImage.BeginInit();
            s_ComboBoxDropDownButtonImage.UriSource = new Uri(s_ImageURIbase + "ComboImage16x24.png");
            s_ComboBoxDropDownButtonImage.EndInit();

            // The black drop-down variant is chosen only for enabled cells whose text matches a
            // context-sensitive colour mapping.
            s_ComboBoxDropDownButtonBlackImage = new System.Windows.Media.Imaging.BitmapImage();
            s_ComboBoxDropDownButtonBlackImage.BeginInit();
            s_ComboBoxDropDownButtonBlackImage.UriSource = new Uri(s_ImageURIbase + "ComboImageBlack16x24.png");
            s_ComboBoxDropDownButtonBlackImage.EndInit();

            // The grey drop-down variant is chosen for cells that are disabled or sit in a locked
            // row on a lockable column.
            s_ComboBoxDropDownButtonGreyImage = new System.Windows.Media.Imaging.BitmapImage();
            s_ComboBoxDropDownButtonGreyImage.BeginInit();
            s_ComboBoxDropDownButtonGreyImage.UriSource = new Uri(s_ImageURIbase + "ComboImageGrey16x24.png");
            s_ComboBoxDropDownButtonGreyImage.EndInit();

            s_CheckboxUnCheckedImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxUnCheckedImage.BeginInit();
            // Only this checked image's pixel size is used to size and centre every checkbox in
            // Update, so all checkbox variants are drawn into a rectangle of these dimensions.
            s_CheckboxUnCheckedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_UnChecked18x18.png");
            s_CheckboxUnCheckedImage.EndInit();

            // The grey checkbox pair is used for disabled or locked cells, whatever the
            // modification state.
            s_CheckboxUnCheckedGreyImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxUnCheckedGreyImage.BeginInit();
            s_CheckboxUnCheckedGreyImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_UnChecked_Grey_18x18.png");
            s_CheckboxUnCheckedGreyImage.EndInit();

            s_CheckboxCheckedImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxCheckedImage.BeginInit();
            s_CheckboxCheckedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_Checked18x18.png");
            s_CheckboxCheckedImage.EndInit();

            // The inverted checkbox pair is chosen for enabled cells whose state is UserModified,
            // where the background is normally the user-modified brush.
            s_CheckboxUnCheckedInvertedImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxUnCheckedInvertedImage.BeginInit();
            s_CheckboxUnCheckedInvertedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_UnChecked_Inverted18x18.png");
            s_CheckboxUnCheckedInvertedImage.EndInit();

            s_CheckboxCheckedInvertedImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxCheckedInvertedImage.BeginInit();
            s_CheckboxCheckedInvertedImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_Checked_Inverted18x18.png");
            s_CheckboxCheckedInvertedImage.EndInit();

            s_CheckboxCheckedGreyImage = new System.Windows.Media.Imaging.BitmapImage();
            s_CheckboxCheckedGreyImage.BeginInit();
            s_CheckboxCheckedGreyImage.UriSource = new Uri(s_ImageURIbase + "CheckboxLarge_Checked_Grey_18x18.png");
            s_CheckboxCheckedGreyImage.EndInit();

            // The lock and unlock status images are loaded and frozen here, but nothing in Update
            // draws them.
            s_LockStatusImage = new System.Windows.Media.Imaging.BitmapImage();
            s_LockStatusImage.BeginInit();
            s_LockStatusImage.UriSource = new Uri(s_ImageURIbase + "Locked20x20.png");
            s_LockStatusImage.EndInit();

            s_UnLockStatusImage = new System.Windows.Media.Imaging.BitmapImage();
            s_UnLockStatusImage.BeginInit();
            s_UnLockStatusImage.UriSource = new Uri(s_ImageURIbase + "FullUnlocked20x20.png");
            s_UnLockStatusImage.EndInit();

            // Freezing makes these bitmaps read-only and shareable, which matters because every
            // cell visual in the table draws the same static instances.
            s_ComboBoxDropDownButtonBlackImage.Freeze();
            s_ComboBoxDropDownButtonImage.Freeze();
            s_ComboBoxDropDownButtonGreyImage.Freeze();
            s_CheckboxUnCheckedImage.Freeze();
            s_CheckboxUnCheckedGreyImage.Freeze();
            s_CheckboxCheckedGreyImage.Freeze();
            s_CheckboxCheckedImage.Freeze();
            s_LockStatusImage.Freeze();
            s_UnLockStatusImage.Freeze();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DataCellVisual(GridState gridState,
                              DataCellState dcs)
        {
            // Update uses the grid state only to raise the state-dependent read-only event for
            // columns that ask for it.
            m_GridState = gridState;
            // A new visual always starts on the first animation frame.
            m_nAnimationIndex = 0;

            // setup our state
            DataCellState = dcs;

            // Drawing happens right away so the visual is not blank when it is first shown, unless
            // visual updates are suspended table-wide; in that case the visual stays empty until a
            // later Update.
            Update();
        }

        /// <summary>
        /// Shows the next frame of the animation cycle
        /// </summary>
        public void ShowNextAnimationFrame()
        {
            // does this have an animation?
            if (DataCellState.DataCellData.Animation != null)
            {
                // just one animation?
                if (DataCellState.DataCellData.Animation.Length == 1)
                {
                    // With a single frame there is nothing to cycle, so the index is pinned to 0
                    // and the method returns before Update, skipping a redraw that would look the
                    // same.
                    m_nAnimationIndex = 0;
                    return;
                }

                // increment the index
                m_nAnimationIndex++;

                // check for index out of bounds
                if (m_nAnimationIndex >= DataCellState.DataCellData.Animation.Length)
                {
                    // The index wraps back to the first frame; with 4 frames the sequence is 0, 1,
                    // 2, 3, 0. A zero-length array also lands here, going from 0 to 1 and back to
                    // 0.
                    m_nAnimationIndex = 0;
                }

                // update our graphics
                Update();
            }
        }

        /// <summary>
        /// Resets the animation to its initial state
        /// </summary>
        public void ResetAnimation()
        {
            // simply reset the animation index to 0
            m_nAnimationIndex = 0;
        }

        /// <summary>
        /// Updates all the custom visual elements and UI state for this instance of the visual
        /// </summary>
        public void Update()
        {
            // While the table suspends visual updates, every call returns here, so the visual
            // keeps its previous drawing and the tooltip text is not refreshed either.
            if (WpfTable.SuspendVisualUpdates) return;

            // Starts as null so the finally block can tell whether RenderOpen was ever reached
            // before it pops and closes the context.
            DrawingContext drawingContext=null;
            try
            {
                // set the tooltip text
                SetValue(DataCellVisual.ContentProperty, "Row=" + DataCellState.RowIndex.ToString() + " Column=" + DataCellState.ColumnIndex.ToString());

                // get a handle to the drawing context so we can draw stuff into this visual
                string ColumnIdentifier = DataCellState.GetColumnIdentifier();
                // A column marked not lockable is excluded from the row lock, so its cells keep
                // normal colours and images even in a locked row.
                bool FieldNotLockable = DataCellState.HeaderDefinition.GetFieldNotLockable(DataCellState.ColumnIndex);
                string FamilyName = DataCellState.HeaderDefinition.GetFieldFontFamily(DataCellState.ColumnIndex);
                // A cell counts as locked only when its row's state is Locked and its column is
                // lockable; such a cell is then treated exactly like a disabled one.
                bool CellIsLocked = DataCellState.DataRowState.RowState == RowState.Locked && !FieldNotLockable;
                // RenderOpen discards the visual's previous drawing; nothing drawn from here on
                // shows until Close runs in the finally block.
                drawingContext = RenderOpen(); 

                // setup a rect for this cell and clip all our drawings to the rect
                System.Windows.Rect rClip = DataCellState.Bounds;                
                // The clip covers the full cell bounds, so images or text larger than the cell are
                // cut off at its edges instead of bleeding into neighbouring cells.
                RectangleGeometry clipgeom = new RectangleGeometry(rClip);
                clipgeom.Freeze();
                // This push is undone by the single Pop in the finally block; any extra push added
                // later would need its own Pop before Close.
                drawingContext.PushClip(clipgeom);

                // setup default colors
                System.Windows.Media.SolidColorBrush foreground_brush = s_NormalForegroundBrush;
                // These defaults survive only for an enabled, unmodified, unselected cell with no
                // colour mapping and no lock rule applied.
                System.Windows.Media.SolidColorBrush background_brush = s_NormalBackgroundBrush;

                // is this a "special text color"?
                if (DataCellState.DataCellData.UseSpecialTextColor)
                {
                    // The special text colour is only a starting foreground: the disabled,
                    // context-sensitive, user-modified and locked rules below all overwrite it.
                    foreground_brush = new SolidColorBrush(DataCellState.DataCellData.SpecialTextColor);
                }

                // does this cell have a locked status?
                bool lockedState = false;

                // do we have any state to reflect in the visual view?
                BitmapImage combobox_image = null;
                // Both images are settled here so that each control-type branch below can simply
                // draw them; the checkbox image is always set, while the drop-down image is set in
                // every branch that follows.
                BitmapImage checkbox_image = null;
                if (!DataCellState.IsEnabled ||
                    CellIsLocked)
                {
                    // Disabled or locked cells get the grey variants and the disabled colours,
                    // which skips the user-modified and selection rules entirely.
                    combobox_image = s_ComboBoxDropDownButtonGreyImage;
                    if (DataCellState.DataCellData.Checked)
                    {
                        checkbox_image = s_CheckboxCheckedGreyImage;
                    }
                    else
                    {
                        checkbox_image = s_CheckboxUnCheckedGreyImage;
                    }
                    
                    background_brush = s_DisabledBackgroundBrush;
                    foreground_brush = s_DisabledForegroundBrush;
                }
                else
                {
                    // For enabled cells, user modification picks the inverted checkbox pair;
                    // otherwise the normal pair is used, and in both cases the Checked flag picks
                    // checked or unchecked.
                    if (DataCellState.CurrentState == Ixmebex.WpfControls.ModificationState.UserModified)
                    {
                        if (DataCellState.DataCellData.Checked)
                        {
                            checkbox_image = s_CheckboxCheckedInvertedImage;
                        }
                        else
                        {
                            checkbox_image = s_CheckboxUnCheckedInvertedImage;
                        }
                    }
                    else
                    {
                        if (DataCellState.DataCellData.Checked)
                        {
                            checkbox_image = s_CheckboxCheckedImage;
                        }
                        else
                        {
                            checkbox_image = s_CheckboxUnCheckedImage;
                        }
                    }


                    // check to see if this cell has a context sensitive mapping
                    if (DataCellState.DataCellData.ContextSensitiveBackgroundColorMapping.Count > 0 && DataCellState.DataCellData.ContextSensitiveBackgroundColorMapping.ContainsKey(DataCellState.DataCellData.ToString()))
                    {
                        // The mapping is keyed by the cell's displayed text. If the map holds an
                        // entry for "Fault" and the cell's text is "Fault", the background takes
                        // that entry's colour and the drop-down switches to the black image. The
                        // Count test skips the text lookup for empty maps.
                        combobox_image = s_ComboBoxDropDownButtonBlackImage;
                        background_brush = new SolidColorBrush(DataCellState.DataCellData.ContextSensitiveBackgroundColorMapping[DataCellState.DataCellData.ToString()]);
                        // The mapped-cell foreground comes from an instance field that is set to
                        // black where it is declared and is not changed by any method in this
                        // class.
                        foreground_brush = m_ContextSensitiveForegroundBrush;
                        // User modification outranks the mapped colour: a mapped cell the user has
                        // edited shows the user-modified pair, not the mapping colour.
                        if (DataCellState.CurrentState == Ixmebex.WpfControls.ModificationState.UserModified)
                        {
                            foreground_brush = s_UserModifiedForegroundBrush;
                            background_brush = s_UserModifiedBackgroundBrush;
                        }
                        else if (DataCellState.DataRowState.Selected && DataCellState.HeaderDefinition.GetIncludeInSelectionHighlightState(DataCellState.ColumnIndex))
                        {
                            // Selection tints the mapped colour instead of replacing it, so the
                            // mapping stays visible while the row is highlighted, as long as the
                            // column takes part in selection highlighting.
                            System.Windows.Media.Color CurrentBackgroundColor = ((SolidColorBrush)(background_brush)).Color;
                            System.Windows.Media.Color SelectionHighlightColor = s_SelectedBackgroundBrush.Color;
                            // Half of each selection channel is added using integer division. A
                            // mapped colour of (200, 100, 50) plus half of (5, 20, 5), which is
                            // (2, 10, 2), gives (202, 110, 52).
                            int CombinedRedValue = CurrentBackgroundColor.R + (SelectionHighlightColor.R/2);
                            int CombinedGreenValue = CurrentBackgroundColor.G + (SelectionHighlightColor.G / 2);
                            int CombinedBlueValue = CurrentBackgroundColor.B + (SelectionHighlightColor.B / 2);
                            // The sums can pass 255, for example 254 + 2 = 256, so each channel is
                            // capped at 255 before the byte cast, which would otherwise wrap 256
                            // round to 0.
                            CombinedRedValue = Math.Min(CombinedRedValue, 255);
                            CombinedGreenValue = Math.Min(CombinedGreenValue, 255);
                            CombinedBlueValue = Math.Min(CombinedBlueValue, 255);
                            background_brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                                                                                                       (byte)(CombinedRedValue),
                                                                                                       (byte)(CombinedGreenValue),
                                                                                                       (byte)(CombinedBlueValue)));
                        }
                    }
                    else
                    {
                        // Unmapped enabled cells use the plain drop-down image and, when needed,
                        // replace the default colours with the user-modified or selected pair.
                        combobox_image = s_ComboBoxDropDownButtonImage;
                        // if the user modified this cell, then set the foreground and background color
                        if (DataCellState.CurrentState == Ixmebex.WpfControls.ModificationState.UserModified)
                        {
                            foreground_brush = s_UserModifiedForegroundBrush;
                            background_brush = s_UserModifiedBackgroundBrush;
                        }
                        else if (DataCellState.DataRowState.Selected && DataCellState.HeaderDefinition.GetIncludeInSelectionHighlightState(DataCellState.ColumnIndex))
                        {
                            // Only the background changes for a selected cell, so the text keeps
                            // its normal or special colour.
                            background_brush = s_SelectedBackgroundBrush;
                        }
                    }
                }
                
                // check to see if this cell is "linked" to another cell
                int nLinkedColumn = DataCellState.HeaderDefinition.GetLinkedColumn(DataCellState.ColumnIndex);
                // A linked column of -1 means no link.
                if (nLinkedColumn != -1)
                {
                    // disable if state is not the same
                    DataCellState linkedDataCell = DataCellState.DataRowState.DataCells[nLinkedColumn];
                    // Only a linked checkbox matters; when it is unchecked, this cell is treated
                    // as locked for colouring. A link to any other control type leaves lockedState
                    // false.
                    if (linkedDataCell.UIControlType == UIControlType.CheckBox)
                    {
                        lockedState = !linkedDataCell.GetChecked();
                    }
                }

                // check to see if the cell is "state dependent read only"
                if (DataCellState.HeaderDefinition.GetIsStateDependentReadOnly(DataCellState.ColumnIndex))
                {
                    // The event's answer replaces, rather than adds to, the result from the
                    // linked-checkbox check, so a state-dependent column that answers false clears
                    // a lock set by an unchecked linked checkbox.
                    lockedState = m_GridState.GridElement.FireIsStateDependentReadOnlyEvent(ColumnIdentifier,
                                                                                            DataCellState.DataRowState.ID);
                }

                // check to see if this cell is read-only
                if (DataCellState.HeaderDefinition.GetIsReadOnly(DataCellState.ColumnIndex))
                {
                    // Read-only is checked last and can only set the lock, so it wins over both
                    // earlier rules.
                    lockedState = true;
                }

                // check to see if we should show read only cells not greyed out
                bool bShowReadOnlyCellsNotGreyedOut = DataCellState.HeaderDefinition.GetShowReadOnlyCellsNotGreyedOut(DataCellState.ColumnIndex);
                // Locking here changes colours only; the checkbox and drop-down images were chosen
                // earlier and keep their enabled variants. A column can show its locked cells in
                // normal colours by turning this greying off.
                if (lockedState &&
                    !bShowReadOnlyCellsNotGreyedOut)
                {
                    foreground_brush = s_DisabledForegroundBrush;
                    background_brush = s_DisabledBackgroundBrush;
                }

                // draw the cells
                System.Windows.Rect r = rClip;

                //move in by 1
                r.X += 1;
                // The background is inset by one unit on every side, leaving a one-unit gap that
                // acts as the grid line. Bounds of (0, 0, 100, 24) become (1, 1, 98, 22).
                r.Y += 1;                
                r.Width -= 2;
                r.Height -= 2;                
                // The background is drawn even when the cell is not visible; the visibility test
                // that follows only controls the content.
                drawingContext.DrawRectangle(background_brush, null, r);

                // draw our stuff
                if (DataCellState.IsVisible)
                {
                    // draw the checkbox
                    if (DataCellState.UIControlType == UIControlType.CheckBox)
                    {
                        // The checkbox is centred using the checked image's pixel size. In a 100
                        // by 24 cell with an 18 by 18 image, it is offset by (100 - 18) / 2 = 41
                        // across and (24 - 18) / 2 = 3 down.
                        System.Windows.Rect r_checkbox = rClip;
                        r_checkbox.X = r_checkbox.X + (int)((rClip.Width - s_CheckboxCheckedImage.PixelWidth) / 2.0);
                        r_checkbox.Width = s_CheckboxCheckedImage.PixelWidth;
                        r_checkbox.Y = r_checkbox.Y + (int)((rClip.Height - s_CheckboxCheckedImage.PixelHeight) / 2.0);
                        r_checkbox.Height = s_CheckboxCheckedImage.PixelHeight;
                        drawingContext.DrawImage(checkbox_image, r_checkbox);
                    }
                    
                    // draw the image
                    if (DataCellState.UIControlType == UIControlType.Image)
                    {
                        // An Image cell with no left bitmap shows only its background.
                        if (DataCellState.DataCellData.BitmapLeft != null)
                        {
                            // Offsets are cut down to whole units: a 25-wide cell with a 16-pixel
                            // image gives (25 - 16) / 2 = 4.5, which becomes 4. An image larger
                            // than the cell gets a negative offset and is clipped evenly on both
                            // sides.
                            int nXOffset = (int)((rClip.Width - DataCellState.DataCellData.BitmapLeft.PixelWidth) / 2.0);
                            int nYOffset = (int)((rClip.Height - DataCellState.DataCellData.BitmapLeft.PixelHeight) / 2.0);
                            System.Windows.Rect r_image = rClip;
                            r_image.X = r_image.X + nXOffset;
                            r_image.Y = r_image.Y + nYOffset;
                            r_image.Width = DataCellState.DataCellData.BitmapLeft.PixelWidth;
                            r_image.Height = DataCellState.DataCellData.BitmapLeft.PixelHeight;
                            drawingContext.DrawImage(DataCellState.DataCellData.BitmapLeft, r_image);
                        }
                    }

                    // draw the image button button
                    if (DataCellState.UIControlType == UIControlType.ImageButton)
                    {
                        // The image button is centred the same way as a plain image, using the
                        // left bitmap only.
                        if (DataCellState.DataCellData.BitmapLeft != null)
                        {
                            int nXOffset = (int)((rClip.Width - DataCellState.DataCellData.BitmapLeft.PixelWidth) / 2.0);
                            int nYOffset = (int)((rClip.Height - DataCellState.DataCellData.BitmapLeft.PixelHeight) / 2.0);
                            System.Windows.Rect r_image = rClip;
                            r_image.X = r_image.X + nXOffset;
                            r_image.Y = r_image.Y + nYOffset;
                            r_image.Width = DataCellState.DataCellData.BitmapLeft.PixelWidth;
                            r_image.Height = DataCellState.DataCellData.BitmapLeft.PixelHeight;
                            // A pressed button draws its image 2 units right and 2 units down,
                            // which gives a pushed-in look; the clip cuts off anything shifted
                            // past the cell edge.
                            if (DataCellState.DataCellData.Pressed)
                            {
                                r_image.X += 2;
                                r_image.Y += 2;
                            }
                            drawingContext.DrawImage(DataCellState.DataCellData.BitmapLeft, r_image);
                        }
                    }

                    // draw the image label
                    if (DataCellState.UIControlType == UIControlType.ImageLabel)
                    {
                        // Both image rectangles start as copies of the cell bounds, and each one
                        // overrides only the fields it needs.
                        System.Windows.Rect r_image_left = rClip;
                        System.Windows.Rect r_image_right = rClip;
                        // With no left bitmap, the text starts from the cell's left edge, and no
                        // right bitmap is drawn even if one is set.
                        double fTextOffset = rClip.Left;
                        if (DataCellState.DataCellData.BitmapLeft != null)
                        {
                            int nLeftYOffset = (int)((rClip.Height - DataCellState.DataCellData.BitmapLeft.PixelHeight) / 2.0);
                            // The left image sits 4 units in from the cell's left edge and is
                            // centred vertically.
                            r_image_left.X = r_image_left.X + 4;
                            r_image_left.Y = r_image_left.Y + nLeftYOffset;
                            r_image_left.Width = DataCellState.DataCellData.BitmapLeft.PixelWidth;
                            r_image_left.Height = DataCellState.DataCellData.BitmapLeft.PixelHeight;
                            drawingContext.DrawImage(DataCellState.DataCellData.BitmapLeft, r_image_left);
                            // Text placement begins after the last image drawn: the left image's
                            // right edge, or the right image's right edge when there is one.
                            fTextOffset = r_image_left.Right;

                            if (DataCellState.DataCellData.BitmapRight != null)
                            {
                                int nyOffset = (int)((rClip.Height - DataCellState.DataCellData.BitmapRight.PixelHeight) / 2.0);
                                // The right image follows the left one with a 4-unit gap. A left
                                // image at x = 4 that is 16 wide puts the right image at 24.
                                r_image_right.X = r_image_left.X + r_image_left.Width + 4;
                                r_image_right.Y = r_image_right.Y + nyOffset;
                                r_image_right.Width = DataCellState.DataCellData.BitmapRight.PixelWidth;
                                r_image_right.Height = DataCellState.DataCellData.BitmapRight.PixelHeight;
                                fTextOffset = r_image_right.Right;
                                drawingContext.DrawImage(DataCellState.DataCellData.BitmapRight, r_image_right);
                            }
                        }
                        // Text is drawn whether or not any image was drawn; empty or null text
                        // skips only the text.
                        if (!String.IsNullOrEmpty(DataCellState.DataCellData.ToString()))
                        {
                            // The text is always 16 units in the column's font family, laid out
                            // left to right, and scaled with this visual's DPI so it stays crisp
                            // on high-DPI screens.
                            FormattedText txt = new FormattedText(DataCellState.DataCellData.ToString(),
                                                                CultureInfo.CurrentCulture,
                                                                System.Windows.FlowDirection.LeftToRight,
                                                                new Typeface(FamilyName),
                                                                16,
                                                                foreground_brush,
                                                                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            // The measured size is passed through a unit conversion before it is
                            // used to place the text.
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                            System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                            System.Windows.Point textpoint = new System.Windows.Point(0.0, 0.0);
                            switch (TextAlign)
                            {
                                case TextAlignment.Left:
                                    // Left-aligned text starts 5 units after the last image and is
                                    // centred vertically, then raised 1 unit.
                                    textpoint = new System.Windows.Point(fTextOffset + 5, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Center:
                                    // Centred text is centred within the space to the right of the
                                    // images. With fTextOffset 40, cell right edge 200 and text
                                    // width 60, x = 40 + (200 - 40 - 60) / 2 = 90.
                                    textpoint = new System.Windows.Point(fTextOffset + ((rClip.Right - fTextOffset - textsize.Width) / 2), rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Right:
                                    // Right-aligned text ignores the images and sits 3 units in
                                    // from the cell's right edge, so long text can overlap them.
                                    textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;
                            }
                            drawingContext.DrawText(txt, textpoint);
                        }
                    }

                    // draw the swatch and image
                    if (DataCellState.UIControlType == UIControlType.SwatchAndImage)
                    {
                        // Nothing is drawn for this control type unless a left bitmap exists, and
                        // that includes the swatch.
                        if (DataCellState.DataCellData.BitmapLeft != null)
                        {
                            System.Windows.Rect rImage = rClip;
                            int nXOffset = (int)((rClip.Width - DataCellState.DataCellData.BitmapLeft.PixelWidth) / 2.0);
                            int nYOffset = (int)((rClip.Height - DataCellState.DataCellData.BitmapLeft.PixelHeight) / 2.0);
                            rImage.X = rImage.X + nXOffset;
                            rImage.Y = rImage.Y + nYOffset;
                            rImage.Width = DataCellState.DataCellData.BitmapLeft.PixelWidth;
                            rImage.Height = DataCellState.DataCellData.BitmapLeft.PixelHeight;

                            // add a swatch
                            SolidColorBrush fill_brush = new SolidColorBrush(DataCellState.GetSwatchColor());
                            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(fill_brush, 1.0);                            
                            // The swatch fills exactly the image rectangle and is drawn first, so
                            // it shows through any transparent parts of the bitmap drawn over it.
                            drawingContext.DrawRectangle(fill_brush, null, rImage);
                            drawingContext.DrawImage(DataCellState.DataCellData.BitmapLeft, rImage);
                        }
                    }

                    // draw the swatch and animation
                    if (DataCellState.UIControlType == UIControlType.SwatchAndAnimation)
                    {
                        // A null or empty frame array draws nothing but the background; the length
                        // check also guards the use of frame 0 below.
                        if (DataCellState.DataCellData.Animation != null && DataCellState.DataCellData.Animation.Length > 0)
                        {
                            System.Windows.Rect rImage = rClip;
                            // The first frame's size positions every frame, so all frames are
                            // expected to share that size; larger frames are clipped by the cell.
                            double fXOffset = (rClip.Width - DataCellState.DataCellData.Animation[0].PixelWidth) / 2.0;
                            double fYOffset = (rClip.Height - DataCellState.DataCellData.Animation[0].PixelHeight) / 2.0;
                            rImage.X = rImage.X + fXOffset;
                            rImage.Y = rImage.Y + fYOffset;
                            rImage.Width = DataCellState.DataCellData.Animation[0].PixelWidth;
                            rImage.Height = DataCellState.DataCellData.Animation[0].PixelHeight;

                            // add a swatch
                            SolidColorBrush fill_brush = new SolidColorBrush(DataCellState.GetSwatchColor());
                            System.Windows.Rect swatchRect = rImage;
                            // The swatch is inset by 1 unit inside the frame rectangle; a 20 by 20
                            // frame at (40, 2) gets a swatch of (41, 3, 18, 18).
                            swatchRect.X += 1;
                            swatchRect.Y += 1;
                            swatchRect.Width -= 2;
                            swatchRect.Height -= 2;
                            drawingContext.DrawRectangle(fill_brush, null, swatchRect);

                            // show the current animation frame
                            if (m_nAnimationIndex >= DataCellState.DataCellData.Animation.Length)
                            {
                                m_nAnimationIndex = 0;
                            }
                            drawingContext.DrawImage(DataCellState.DataCellData.Animation[m_nAnimationIndex], rImage);
                        }
                    }

                    // draw the label
                    if (DataCellState.UIControlType == UIControlType.Label)
                    {
                        // A label draws only the cell's text, using the same font, size and
                        // alignment rules as the text box.
                        if (!String.IsNullOrEmpty(DataCellState.DataCellData.ToString()))
                        {
                            FormattedText txt = new FormattedText(DataCellState.DataCellData.ToString(),
                                                                CultureInfo.CurrentCulture,
                                                                System.Windows.FlowDirection.LeftToRight,
                                                                new Typeface(FamilyName),
                                                                16,
                                                                foreground_brush,
                                                                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                            System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                            System.Windows.Point textpoint = new System.Windows.Point(0.0, 0.0);
                            switch (TextAlign)
                            {
                                case TextAlignment.Left:
                                    textpoint = new System.Windows.Point(rClip.Left + 5, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Center:
                                    textpoint = new System.Windows.Point(rClip.Left + ((rClip.Width - textsize.Width) / 2), rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Right:
                                    textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;
                            }
                            drawingContext.DrawText(txt, textpoint);                            
                        }
                    }

                    // draw the combo box
                    if (DataCellState.UIControlType == UIControlType.ComboBox)
                    {
                        // The button rectangle is sized from the default drop-down image whichever
                        // variant is drawn, and sits flush with the cell's right edge, 1 unit
                        // below its top.
                        System.Windows.Rect r_combo = rClip;
                        r_combo.X = r_combo.Right - s_ComboBoxDropDownButtonImage.PixelWidth;
                        r_combo.Width = s_ComboBoxDropDownButtonImage.PixelWidth;
                        r_combo.Y = r_combo.Y + 1;
                        r_combo.Height = s_ComboBoxDropDownButtonImage.PixelHeight;

                        // draw the text
                        if (!String.IsNullOrEmpty(DataCellState.DataCellData.ToString()))
                        {
                            FormattedText txt = new FormattedText(DataCellState.DataCellData.ToString(),
                                                                  CultureInfo.CurrentCulture,
                                                                  System.Windows.FlowDirection.LeftToRight,
                                                                  new Typeface(FamilyName),
                                                                  16,
                                                                  foreground_brush,
                                                                   System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));
                            // The text is right-aligned just left of the button with a 3-unit gap.
                            // With a right edge of 200, a 16-wide button and 50-wide text, x = 200
                            // - 50 - 16 - 3 = 131. Column alignment is not consulted.
                            System.Windows.Point textpoint = new System.Windows.Point(rClip.Right - textsize.Width - (r_combo.Width) - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                            drawingContext.DrawText(txt, textpoint);
                        }

                        // The button image is drawn after the text, so it covers any text long
                        // enough to reach under it.
                        drawingContext.DrawImage(combobox_image, r_combo);
                    }

                    // draw the menu
                    if (DataCellState.UIControlType == UIControlType.Menu)
                    {
                        // The menu uses the same layout as the combo box: right-aligned text
                        // followed by the drop-down button image.
                        System.Windows.Rect r_combo = rClip;
                        r_combo.X = r_combo.Right - s_ComboBoxDropDownButtonImage.PixelWidth;
                        r_combo.Width = s_ComboBoxDropDownButtonImage.PixelWidth;
                        r_combo.Y = r_combo.Y + 1;
                        r_combo.Height = s_ComboBoxDropDownButtonImage.PixelHeight;

                        // draw the text
                        if (!String.IsNullOrEmpty(DataCellState.DataCellData.ToString()))
                        {
                            FormattedText txt = new FormattedText(DataCellState.DataCellData.ToString(),
                                                                  CultureInfo.CurrentCulture,
                                                                  System.Windows.FlowDirection.LeftToRight,
                                                                  new Typeface(FamilyName),
                                                                  16,
                                                                  foreground_brush,
                                                                  System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));
                            System.Windows.Point textpoint = new System.Windows.Point(rClip.Right - textsize.Width - (r_combo.Width) - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                            drawingContext.DrawText(txt, textpoint);
                        }

                        drawingContext.DrawImage(combobox_image, r_combo);
                    }

                    // draw a textbos
                    if (DataCellState.UIControlType == UIControlType.TextBox)
                    {
                        // A text box shows the cell's text with the column's alignment; it looks
                        // the same as a label.
                        if (!String.IsNullOrEmpty(DataCellState.DataCellData.ToString()))
                        {
                            FormattedText txt = new FormattedText(DataCellState.DataCellData.ToString(),
                                                                CultureInfo.CurrentCulture,
                                                                System.Windows.FlowDirection.LeftToRight,
                                                                new Typeface(FamilyName),
                                                                16,
                                                                foreground_brush,
                                                                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                            System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                            System.Windows.Point textpoint = new System.Windows.Point(0.0, 0.0);
                            switch (TextAlign)
                            {
                                case TextAlignment.Left:
                                    textpoint = new System.Windows.Point(rClip.Left + 5, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Center:
                                    textpoint = new System.Windows.Point(rClip.Left + ((rClip.Width - textsize.Width) / 2), rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Right:
                                    textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;
                            }
                            drawingContext.DrawText(txt, textpoint);  
                        }
                    }

                    // draw a numeric box - which takes the unit system into account
                    if (DataCellState.UIControlType == UIControlType.NumericBox)
                    {
                        string strDisplayValue = string.Empty;
                        // The column's decimal-places setting builds a fixed-point format: 2 gives
                        // "F2", so a converted value of 3.14159 shows as "3.14" using the current
                        // culture's decimal separator.
                        uint unitprecision = DataCellState.HeaderDefinition.GetNumericBoxDecimalPlaces(DataCellState.ColumnIndex);
                        string strNumberFormat = String.Format("F{0}", unitprecision);
                        if (DataCellState.DataCellData.Data != null)
                        {
                            if (DataCellState.DataCellData.Data is double)
                            {
                                // NaN means no value here, so the cell is left blank instead of
                                // showing "NaN".
                                if (Double.IsNaN((double)(DataCellState.DataCellData.Data)))
                                {
                                    strDisplayValue = "";
                                }
                                else
                                {
                                    double tempvalue = (double)(DataCellState.DataCellData.Data);
                                    // The stored value is converted from its internal unit into
                                    // the chosen display unit for this column's unit type before
                                    // it is formatted.
                                    strDisplayValue = DisplayUnits.ConvertInternalToDisplayValue(DataCellState.HeaderDefinition.GetUnitType(DataCellState.ColumnIndex), tempvalue).ToString(strNumberFormat);
                                }
                            }
                            else if (DataCellState.DataCellData.Data is int)
                            {
                                int tempvalue = (int)(DataCellState.DataCellData.Data);
                                // Integer values go through the same unit conversion but are
                                // formatted with a plain ToString, so the decimal-places setting
                                // has no effect on them.
                                strDisplayValue = DisplayUnits.ConvertInternalToDisplayValue(DataCellState.HeaderDefinition.GetUnitType(DataCellState.ColumnIndex), tempvalue).ToString();
                            }
                            else if (DataCellState.DataCellData.Data is uint)
                            {
                                uint tempvalue = (uint)(DataCellState.DataCellData.Data);
                                strDisplayValue = DisplayUnits.ConvertInternalToDisplayValue(DataCellState.HeaderDefinition.GetUnitType(DataCellState.ColumnIndex), tempvalue).ToString();
                            }
                        }

                        // draw the text
                        if (!String.IsNullOrEmpty(strDisplayValue))
                        {
                            FormattedText txt = new FormattedText(strDisplayValue,
                                                                CultureInfo.CurrentCulture,
                                                                System.Windows.FlowDirection.LeftToRight,
                                                                new Typeface(FamilyName),
                                                                16,
                                                                foreground_brush,
                                                                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                            System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                            System.Windows.Point textpoint = new System.Windows.Point(0.0, 0.0);
                            switch (TextAlign)
                            {
                                case TextAlignment.Left:
                                    textpoint = new System.Windows.Point(rClip.Left + 5, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Center:
                                    textpoint = new System.Windows.Point(rClip.Left + ((rClip.Width - textsize.Width) / 2), rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;

                                case TextAlignment.Right:
                                    textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                    break;
                            }
                            drawingContext.DrawText(txt, textpoint);
                        }
                    }

                    // draw degrees mins secs
                    if (DataCellState.UIControlType == UIControlType.DegreesMinutesSecondsNorth ||
                        DataCellState.UIControlType == UIControlType.DegreesMinutesSecondsEast)
                    {
                        string strDisplayValue = string.Empty;
                        // Degree cells accept only a double; null, other types and NaN all leave
                        // the cell blank.
                        if ((DataCellState.DataCellData.Data != null) && (DataCellState.DataCellData.Data is double))
                        {
                            if (Double.IsNaN((double)(DataCellState.DataCellData.Data)))
                            {
                                strDisplayValue = "";
                            }
                            else
                            {
                                // The boolean picks the north form when true and the east form
                                // when false, based on which of the two control types this cell
                                // is.
                                strDisplayValue = DisplayUnits.FormatDegrees((double)(DataCellState.DataCellData.Data),
                                                                                (DataCellState.UIControlType == UIControlType.DegreesMinutesSecondsNorth));
                            }
                        }

                        // draw the text
                        if (!String.IsNullOrEmpty(strDisplayValue))
                        {
                            // Degree text always uses the Consolas font at 18 units, whatever the
                            // column's font, so the characters line up in fixed-width columns.
                            FormattedText txt = new FormattedText(strDisplayValue,
                                                                CultureInfo.CurrentCulture,
                                                                System.Windows.FlowDirection.LeftToRight,
                                                                new Typeface("Consolas"),
                                                                18,
                                                                foreground_brush,
                                                                System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                            System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                            System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                            // Degree text is always right-aligned 8 units in from the cell's right
                            // edge, whatever alignment the column asks for.
                            System.Windows.Point textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 8,
                                                                                        rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                            drawingContext.DrawText(txt, textpoint);
                        }
                    }

                    // draw the CurrentPositionDisplayFormat
                    if (DataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_North ||
                        DataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_East)
                    {
                        // In NED display format the position is drawn as a unit-converted number,
                        // like a numeric box; in any other format it is drawn as degrees, like the
                        // degree cells.
                        if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.NED)
                        {
                            string strDisplayValue = string.Empty;
                            uint unitprecision = DataCellState.HeaderDefinition.GetNumericBoxDecimalPlaces(DataCellState.ColumnIndex);
                            string strNumberFormat = String.Format("F{0}", unitprecision);
                            // Only a double is accepted here, unlike the numeric box, so int or
                            // uint values leave this cell blank.
                            if (DataCellState.DataCellData.Data != null && (DataCellState.DataCellData.Data is double))
                            {
                                if (Double.IsNaN((double)(DataCellState.DataCellData.Data)))
                                {
                                    strDisplayValue = "";
                                }
                                else
                                {
                                    double tempvalue = (double)(DataCellState.DataCellData.Data);
                                    // The same fixed-point format built from the column's decimal
                                    // places applies here, after conversion to the column's
                                    // display unit.
                                    strDisplayValue = DisplayUnits.ConvertInternalToDisplayValue(DataCellState.HeaderDefinition.GetUnitType(DataCellState.ColumnIndex), tempvalue).ToString(strNumberFormat);
                                }
                            }

                            // draw the text
                            if (!String.IsNullOrEmpty(strDisplayValue))
                            {
                                FormattedText txt = new FormattedText(strDisplayValue,
                                                                    CultureInfo.CurrentCulture,
                                                                    System.Windows.FlowDirection.LeftToRight,
                                                                    new Typeface(FamilyName),
                                                                    16,
                                                                    foreground_brush,
                                                                    System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                                System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                                System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                                System.Windows.Point textpoint = new System.Windows.Point(0.0, 0.0);
                                switch (TextAlign)
                                {
                                    case TextAlignment.Left:
                                        textpoint = new System.Windows.Point(rClip.Left + 5, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                        break;

                                    case TextAlignment.Center:
                                        textpoint = new System.Windows.Point(rClip.Left + ((rClip.Width - textsize.Width) / 2), rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                        break;

                                    case TextAlignment.Right:
                                        textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 3, rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                        break;
                                }
                                drawingContext.DrawText(txt, textpoint);
                            }
                        }
                        else
                        {
                            string strDisplayValue = string.Empty;
                            if ((DataCellState.DataCellData.Data != null) && (DataCellState.DataCellData.Data is double))
                            {
                                if (Double.IsNaN((double)(DataCellState.DataCellData.Data)))
                                {
                                    strDisplayValue = "";
                                }
                                else
                                {
                                    // The north form is chosen for either north control type; in
                                    // this branch that means CurrentPositionDisplayFormat_North,
                                    // because the DMS types never reach it.
                                    strDisplayValue = DisplayUnits.FormatDegrees((double)(DataCellState.DataCellData.Data),
                                                                                    (DataCellState.UIControlType == UIControlType.DegreesMinutesSecondsNorth ||
                                                                                     DataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_North));
                                }
                            }

                            // draw the text
                            if (!String.IsNullOrEmpty(strDisplayValue))
                            {
                                FormattedText txt = new FormattedText(strDisplayValue,
                                                                    CultureInfo.CurrentCulture,
                                                                    System.Windows.FlowDirection.LeftToRight,
                                                                    new Typeface("Consolas"),
                                                                    18,
                                                                    foreground_brush,
                                                                    System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip);
                                System.Windows.Size textsize = WinformUtils.ConvertDIUToPixels(new System.Windows.Size(txt.Width, txt.Height));

                                System.Windows.TextAlignment TextAlign = DataCellState.HeaderDefinition.GetTextAlignment(DataCellState.ColumnIndex);
                                // Degree-format positions use the same fixed-width font and 8-unit
                                // right inset as the dedicated degree cells.
                                System.Windows.Point textpoint = new System.Windows.Point(rClip.Right - textsize.Width - 8,
                                                                                            rClip.Top + ((rClip.Height - textsize.Height) / 2) - 1);
                                drawingContext.DrawText(txt, textpoint);
                            }
                        }
                    }
                }
            }
            catch(Exception err)
            {
                // Any exception while building the drawing is logged and swallowed, so the table
                // keeps running; the cell then shows whatever was drawn before the failure.
                WindowsEvent.Log(err);
            }
            finally
            {
                // done
                if (drawingContext != null)
                {
                    // Pop removes the clip pushed earlier, and Close commits the recorded drawing
                    // to the visual; until Close runs, none of this Update's drawing appears.
                    drawingContext.Pop();
                    drawingContext.Close();
                }
            }
        }
    }
}
