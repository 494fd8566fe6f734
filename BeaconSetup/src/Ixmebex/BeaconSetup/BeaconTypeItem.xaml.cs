/*
 * Builds one clickable tile that shows a label, an m_MRU marker and two stacked transducer
 * pictures, only one of which is visible at a time. The full constructor stores the beacon's Type,
 * transducer support, device generation and frequency band so the owning selector can read them
 * back, and it places both Image elements in the shared grid. ShowOmni swaps which picture is
 * visible, and Selected draws or removes a yellow border while remembering the border it replaced.
 * A mouse press anywhere on the tile only raises SelectedEvent; the owner decides whether the tile
 * becomes selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Interaction logic for BeaconTypeItem.xaml
	/// </summary>
	public partial class BeaconTypeItem : UserControl
	{
		private bool m_bSelected = false;
		/// <summary>
		/// Border brush and thickness saved when the tile becomes selected, so deselecting can put
		/// them back.
		/// </summary>
		private Brush m_PreviousBorderBrush = null;
		private Thickness m_PreviousBorderThickness = new Thickness(0);
		private readonly Image m_OmniImage = null;
		private readonly Image m_DirectionalImage = null;
		private readonly BitmapImage m_OmniImageSource = null;
		private readonly BitmapImage m_DirectionalImageSource = null;
		/// <summary>
		/// Keeps this default unless the full constructor supplies a value.
		/// </summary>
		private readonly BeaconTransducerSupport m_BeaconTransducerSupport = BeaconTransducerSupport.OmniAndDirectional;
		private readonly bool m_bIsMRU;

		private bool m_bShowOmni = true;
		private DeviceGeneration m_eDeviceGeneration;

		private Type m_Type = null;
		public event SelectedDelegate SelectedEvent;
		private Frequency_Band m_FrequencyBand = Frequency_Band.Unknown;

		public delegate void SelectedDelegate(object sender, EventArgs args);

		/// <summary>
		/// Leaves both image fields null and every other field at its initializer.
		/// </summary>
		public BeaconTypeItem()
		{
			this.InitializeComponent();

		}

		public BeaconTypeItem(string label, BitmapImage omniImage, BitmapImage directionalImage, Type type,
			BeaconTransducerSupport transducerSupport, bool bShowOmni, DeviceGeneration deviceGeneration, bool isMRU = false, Frequency_Band freqBand = Frequency_Band.Unknown)
		{
			this.InitializeComponent();

			// Any exception is logged and not rethrown, so the tile is still created with whatever
			// was set before the failure.
			try
			{
				this.m_bIsMRU = isMRU;

				if (this.m_bIsMRU == true)
				{
					this.m_MRU.Visibility = Visibility.Visible;
				}
				else
				{
					// Hidden rather than Collapsed keeps the marker's layout space, so tiles with
					// and without it line up the same.
					this.m_MRU.Visibility = Visibility.Hidden;
				}

				this.m_OmniImageSource = omniImage;
				this.m_DirectionalImageSource = directionalImage;
				this.m_BeaconTransducerSupport = transducerSupport;
				this.m_bShowOmni = bShowOmni;
				this.m_eDeviceGeneration = deviceGeneration;
				this.m_OmniImage = new Image();
				this.m_OmniImage.Source = omniImage;
				// The width follows the bitmap's pixel width and the height is fixed at 200;
				// Uniform stretch scales the picture to fit that box and keeps its aspect ratio.
				this.m_OmniImage.Width = omniImage.PixelWidth;
				this.m_OmniImage.Height = 200;
				this.m_OmniImage.Margin = new Thickness(6, 6, 6, 0);
				this.m_OmniImage.Stretch = Stretch.Uniform;
				this.m_OmniImage.VerticalAlignment = VerticalAlignment.Center;
				// Both images go into the same grid cell and overlap, so visibility alone decides
				// which one is seen.
				this.m_Grid.Children.Add(this.m_OmniImage);

				this.m_DirectionalImage = new Image();
				this.m_DirectionalImage.Source = directionalImage;
				this.m_DirectionalImage.Width = directionalImage.PixelWidth;
				this.m_DirectionalImage.Height = 200;
				this.m_DirectionalImage.Margin = new Thickness(6, 6, 6, 0);
				this.m_DirectionalImage.Stretch = Stretch.Uniform;
				this.m_DirectionalImage.VerticalAlignment = VerticalAlignment.Center;
				this.m_Grid.Children.Add(this.m_DirectionalImage);

				// Hidden keeps the unused image's layout space, so switching pictures does not
				// resize the tile.
				if (bShowOmni == true)
				{
					this.m_DirectionalImage.Visibility = Visibility.Hidden;
					this.m_OmniImage.Visibility = Visibility.Visible;
				}
				else
				{
					this.m_DirectionalImage.Visibility = Visibility.Visible;
					this.m_OmniImage.Visibility = Visibility.Hidden;
				}

				this.m_Label.Text = label;
				this.m_Type = type;
				this.m_FrequencyBand = freqBand;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public bool IsMRU
		{
			get { return m_bIsMRU; }
		}

		public bool ShowOmni
		{
			get
			{
				return (this.m_bShowOmni);
			}
			// Changes only visibility, so both images must already exist, as they do after the
			// full constructor.
			set
			{
				this.m_bShowOmni = value;

				if (this.m_bShowOmni == true)
				{
					this.m_DirectionalImage.Visibility = Visibility.Hidden;
					this.m_OmniImage.Visibility = Visibility.Visible;
				}
				else
				{
					this.m_DirectionalImage.Visibility = Visibility.Visible;
					this.m_OmniImage.Visibility = Visibility.Hidden;
				}
			}
		}

		public DeviceGeneration DeviceGen
		{
			get { return (this.m_eDeviceGeneration); }
			set { this.m_eDeviceGeneration = value; }
		}

		public Type Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public BitmapImage OmniImageSource
		{
			get { return this.m_OmniImageSource; }
		}

		public BitmapImage DirectionalImageSource
		{
			get { return this.m_DirectionalImageSource; }
		}

		public BeaconTransducerSupport BeaconTransducerSupport
		{
			get { return this.m_BeaconTransducerSupport; }
		}

		public string Label
		{
			get { return this.m_Label.Text; }
			set { this.m_Label.Text = value; }
		}

		public bool Selected
		{
			get
			{
				return (this.m_bSelected);
			}
			set
			{
				// The guard matters: setting true twice would otherwise save the yellow highlight
				// as the "previous" border and never restore the original.
				if (value != this.m_bSelected)
				{
					this.m_bSelected = value;

					if (this.m_bSelected == true)
					{
						this.m_PreviousBorderBrush = this.m_Border.BorderBrush;
						this.m_PreviousBorderThickness = this.m_Border.BorderThickness;
						this.m_Border.BorderBrush = Brushes.Yellow;
						this.m_Border.BorderThickness = new Thickness(3);
					}
					else
					{
						this.m_Border.BorderBrush = this.m_PreviousBorderBrush;
						this.m_Border.BorderThickness = this.m_PreviousBorderThickness;
					}
				}
			}
		}

		public Frequency_Band FrequencyBand
		{
			get { return (this.m_FrequencyBand); }
		}

		/// <summary>
		/// PreviewMouseDown tunnels down from the border before its children see the press, so a
		/// click on the image or label still counts. Any mouse button triggers it, and EventArgs is
		/// passed as null.
		/// </summary>
		private void m_Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (this.SelectedEvent != null)
			{
				this.SelectedEvent(this, null);
			}
		}
	}
}
