/*
 * Shows one drive or folder in a file-browser tree as a TreeViewItem whose header is a horizontal
 * StackPanel, with an icon Image at index 0 and a name TextBlock at index 1. CreateDrive or
 * CreateFolder must run first, because they build that header and set FullPath. The Text,
 * IsExpanded and IsSelected members and the focus handlers all cast Header back to a StackPanel
 * and index into it. Icons and highlight brushes are static and shared by every item, and the
 * static constructor loads them once. Focus changes recolour the header and report the item's
 * FullPath through a static event.
 */
using System;
using System.IO;
using System.Linq;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// A folder's path is built from its parent's FullPath, so a parent must be created before its
    /// children.
    /// </summary>
    public class FileTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// The event is static, so one subscriber hears about focus on any item in any tree. It
        /// receives the FullPath of the item that gained focus and is raised only when a handler is
        /// attached.
        /// </summary>
        public delegate void GotMouseFocusDelegate(string fullPath);
        public static event GotMouseFocusDelegate GotMouseFocusEvent = null;

        /// <summary>
        /// This is the assembly file name without its extension, used as the component name in the
        /// pack URIs so the icons resolve to resources compiled into this same assembly.
        /// </summary>
        private static string s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
        private static string s_ImageURIbase = "pack://application:,,,/" + s_ModuleName + ";component/Images/";

        /// <summary>
        /// These icons are shared by all items and stay null until the static constructor loads
        /// them. Any icon left unloaded after a failure stays null, so items using it show no icon.
        /// </summary>
        private static BitmapImage s_CDImage = null;
        private static BitmapImage s_DiskImage = null;
        private static BitmapImage s_FileImage = null;
        private static BitmapImage s_FloppyImage = null;
        private static BitmapImage s_FolderClosedImage = null;
        private static BitmapImage s_FolderOpenImage = null;
        private static BitmapImage s_MemoryStickImage = null;
        /// <summary>
        /// Header backgrounds for three states: selected and focused, selected but unfocused, and
        /// not selected. The IsSelected setter and the focus overrides apply them.
        /// </summary>
        private static SolidColorBrush s_SelectedItemBrush = new SolidColorBrush(Color.FromRgb(20, 20, 20));
        private static SolidColorBrush s_SelectedFocusedItemBrush = new SolidColorBrush(Color.FromRgb(26, 26, 80));
        private static SolidColorBrush s_DeSelectedItemBrush = Brushes.Black;

        /// <summary>
        /// Font size of the name text and the fixed header height of every row, in
        /// device-independent pixels.
        /// </summary>
        private static int s_FontSize = 14;
        private static int s_LeafSpacing = 30;

        /// <summary>
        /// A path ending in a backslash, such as C:\ for a drive or C:\Users\ for a folder beneath
        /// it; CreateDrive and CreateFolder set it.
        /// </summary>
        public string FullPath
        {
            get; set;
        }

        /// <summary>
        /// The item this folder was created under; null for drives.
        /// </summary>
        public FileTreeViewItem ParentItem
        {
            get; set;
        }

        /// <summary>
        /// True after CreateDrive and false after CreateFolder; a drive keeps its drive-type icon
        /// when expanded.
        /// </summary>
        public bool IsDrive
        {
            get; set;
        }

        #region FileTreeViewItem properties
        /// <summary>
        /// Reads or writes the name TextBlock at header index 1. When the header does not have
        /// exactly two children, reads return an empty string and writes are ignored. Header must
        /// already be a StackPanel.
        /// </summary>
        public string Text
        {
            get
            {
                string text = string.Empty;

                StackPanel headerPanel = this.Header as StackPanel;
                if (headerPanel.Children.Count == 2)
                {
                    TextBlock textBlock = headerPanel.Children[1] as TextBlock;

                    if (textBlock != null)
                    {
                        text = textBlock.Text;
                    }
                }

                return text;
            }
            set
            {
                StackPanel headerPanel = this.Header as StackPanel;
                if (headerPanel.Children.Count == 2)
                {
                    TextBlock textBlock = headerPanel.Children[1] as TextBlock;
                    
                    if (textBlock != null)
                    {
                        textBlock.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// This hides TreeViewItem.IsExpanded, so the icon swap happens only when the property is
        /// set through a FileTreeViewItem reference. Setting it through a TreeViewItem reference,
        /// or with the template's expander toggle, changes base.IsExpanded without touching the
        /// icon.
        /// </summary>
        public new bool IsExpanded
        {
            get
            {
                return base.IsExpanded;
            }
            set
            {
                base.IsExpanded = value;

                // Folders switch between the open and closed icons; drives skip this so their
                // drive-type icon stays.
                if (IsDrive == false)
                {
                    StackPanel headerPanel = this.Header as StackPanel;
                    if (headerPanel.Children.Count == 2)
                    {
                        Image image = headerPanel.Children[0] as Image;
                        if (image != null)
                        {
                            if (base.IsExpanded == true)
                            {
                                image.Source = (BitmapSource)s_FolderOpenImage;
                            }
                            else
                            {
                                image.Source = (BitmapSource)s_FolderClosedImage;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This also hides the base property; a selection set through this type is painted here,
        /// while focus and OnUnselected paint the changes the base makes. A selected item gets the
        /// focused colour if it already has focus, and the unfocused selection colour otherwise.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
                StackPanel headerPanel = this.Header as StackPanel;

                if (base.IsSelected == true)
                {
                    if (this.IsFocused == true)
                    {
                        headerPanel.Background = (Brush)s_SelectedFocusedItemBrush;
                    }
                    else
                    {
                        headerPanel.Background = (Brush)s_SelectedItemBrush;
                    }
                }
                else
                {
                    headerPanel.Background = (Brush)s_DeSelectedItemBrush;
                }

            }
        }
        #endregion FileTreeViewItem properties

        /// <summary>
        /// Lets the base handler select the item, then repaints the header for the focused state and
        /// raises GotMouseFocusEvent with FullPath.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            StackPanel headerPanel = this.Header as StackPanel;

            if (this.IsSelected == true)
            {
                headerPanel.Background = (Brush)s_SelectedFocusedItemBrush;
            }
            else
            {
                headerPanel.Background = (Brush)s_DeSelectedItemBrush;
            }

            if (GotMouseFocusEvent != null)
            {
                GotMouseFocusEvent(FullPath);
            }
        }

        /// <summary>
        /// Drops a selected item back to the unfocused selection colour; unselected items stay
        /// black.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            StackPanel headerPanel = this.Header as StackPanel;

            if (this.IsSelected == true)
            {
                headerPanel.Background = (Brush)s_SelectedItemBrush;
            }
            else
            {
                headerPanel.Background = (Brush)s_DeSelectedItemBrush;
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Returns the header to the unselected colour whenever the base deselects the item.
        /// </summary>
        protected override void OnUnselected(RoutedEventArgs e)
        {
            StackPanel headerPanel = this.Header as StackPanel;
            headerPanel.Background = (Brush)s_DeSelectedItemBrush;

            base.OnUnselected(e);
        }

        /// <summary>
        /// Runs once before the type is first used, so the icons exist before any CreateDrive or
        /// CreateFolder call reads them.
        /// </summary>
        static FileTreeViewItem()
        {
            CreateResources();
        }

        #region Create Resources
        /// <summary>
        /// One try block covers all seven loads. The first failure is logged, and that icon and
        /// every one after it stay null.
        /// </summary>
        private static void CreateResources()
        {
            try
            {
                s_CDImage = new BitmapImage();
                s_CDImage.BeginInit();
                s_CDImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserCDIcon24x24.png");
                s_CDImage.EndInit();

                s_DiskImage = new BitmapImage();
                s_DiskImage.BeginInit();
                s_DiskImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserDiskIcon24x24.png");
                s_DiskImage.EndInit();

                s_FileImage = new BitmapImage();
                s_FileImage.BeginInit();
                s_FileImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserFileIcon24x24.png");
                s_FileImage.EndInit();

                s_FloppyImage = new BitmapImage();
                s_FloppyImage.BeginInit();
                s_FloppyImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserFloppyIcon24x24.png");
                s_FloppyImage.EndInit();

                s_FolderClosedImage = new BitmapImage();
                s_FolderClosedImage.BeginInit();
                s_FolderClosedImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserFolderClosedIcon24x24.png");
                s_FolderClosedImage.EndInit();

                s_FolderOpenImage = new BitmapImage();
                s_FolderOpenImage.BeginInit();
                s_FolderOpenImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserFolderIcon24x24.png");
                s_FolderOpenImage.EndInit();

                s_MemoryStickImage = new BitmapImage();
                s_MemoryStickImage.BeginInit();
                s_MemoryStickImage.UriSource = new System.Uri(s_ImageURIbase + "BrowserMemoryStickIcon24x24.png");
                s_MemoryStickImage.EndInit();
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex, "FileTreeViewItem failed to create bitmap image from resources");
            }
        }

        #endregion Create Resources

        /// <summary>
        /// Returns the displayed name, so anything that shows the item as a string shows its header
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }

        #region Create folder
        /// <summary>
        /// Turns this item into a folder row under parentItem, which must not be null; the
        /// closed-folder icon shows until IsExpanded is set. Trailing backslashes are trimmed from
        /// the name, then one is appended after the parent's FullPath. For example, parent C:\ with
        /// name Users\ gives the text Users and the FullPath C:\Users\.
        /// </summary>
        public void CreateFolder(FileTreeViewItem parentItem, string folderName)
        {
            string folderText = folderName.TrimEnd('\\');

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            stackPanel.Background = Brushes.Black;
            stackPanel.VerticalAlignment = VerticalAlignment.Center;
            stackPanel.SnapsToDevicePixels = true;
            stackPanel.Height = s_LeafSpacing;
            // NaN means Auto in WPF, so the panel takes the width of its content.
            stackPanel.Width = Double.NaN;

            Image image = new Image();
            image.Source = s_FolderClosedImage;
            // No stretching and nearest-neighbour scaling keep each icon at its native pixel size
            // without smoothing.
            image.Stretch = Stretch.None;
            image.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock textBlock = new TextBlock();
            textBlock.Foreground = Brushes.SteelBlue;
            textBlock.FontSize = s_FontSize;
            textBlock.Height = Double.NaN;
            textBlock.Width = Double.NaN;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(7, 0, 7, 0);
            textBlock.Text = folderText;

            stackPanel.Children.Add(image);
            stackPanel.Children.Add(textBlock);

            stackPanel.Margin = new Thickness(-1, 0, 0, 0);

            // The flags and Header are assigned after the panel is complete; Text, IsExpanded and
            // IsSelected depend on this two-child layout.
            IsDrive = false;
            this.ParentItem = parentItem;
            this.Header = stackPanel;
            this.Foreground = Brushes.Black;
            FullPath = parentItem.FullPath + folderText + "\\";
            
        }
        #endregion Create folder

        #region Create Drive
        /// <summary>
        /// Builds a top-level drive row with its icon chosen from the drive type. Either D:\ or D:
        /// gives the text D: and the FullPath D:\.
        /// </summary>
        public void CreateDrive(string driveName)
        {
            string driveText = driveName.TrimEnd('\\');

            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            stackPanel.Background = Brushes.Black;
            stackPanel.VerticalAlignment = VerticalAlignment.Center;
            stackPanel.SnapsToDevicePixels = true;
            stackPanel.Height = s_LeafSpacing;
            stackPanel.Width = Double.NaN;

            Image image = new Image();
            image.Source = GetBitmapImageFromDriveName(driveText);
            image.Stretch = Stretch.None;
            image.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

            TextBlock textBlock = new TextBlock();
            textBlock.Foreground = Brushes.SteelBlue;
            textBlock.FontSize = s_FontSize;
            textBlock.Height = Double.NaN;
            textBlock.Width = Double.NaN;
            textBlock.HorizontalAlignment = HorizontalAlignment.Left;
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            textBlock.Margin = new Thickness(7, 0, 7, 0);
            textBlock.Text = driveText;

            stackPanel.Children.Add(image);
            stackPanel.Children.Add(textBlock);

            stackPanel.Margin = new Thickness(-1, 0, 0, 0);

            IsDrive = true;
            this.ParentItem = null;
            this.Header = stackPanel;
            this.Foreground = Brushes.Black;
            FullPath = driveText + "\\";
        }
        #endregion Create Drive

        #region Get Bitmap Image from drive type
        /// <summary>
        /// Removable drive A:, compared case-insensitively, gets the floppy icon, and other
        /// removable drives get the memory stick. Optical drives get the CD icon and every other
        /// type the disk icon. DriveInfo's constructor throws on a string that is not a valid drive
        /// name.
        /// </summary>
        private BitmapImage GetBitmapImageFromDriveName(string driveName)
        {
            // Note that path name is an appropriate drive name  like "c:\" or "c:"
            DriveInfo driveInfo = new DriveInfo(driveName);

            BitmapImage image = null;

            switch (driveInfo.DriveType)
            {
                case DriveType.Removable:
                    if (string.Compare(driveName.TrimEnd('\\'), "A:", true) == 0)
                    {
                        image = s_FloppyImage;
                    }
                    else
                    {
                        image = s_MemoryStickImage;
                    }
                    break;
                case DriveType.CDRom:
                    image = s_CDImage;
                    break;
                case DriveType.Network:
                case DriveType.Fixed:
                case DriveType.NoRootDirectory:
                case DriveType.Ram:
                case DriveType.Unknown:
                default:
                    image = s_DiskImage;
                    break;
            }

            return image;
        }


        #endregion Get Bitmap Image from drive type
    }
}
