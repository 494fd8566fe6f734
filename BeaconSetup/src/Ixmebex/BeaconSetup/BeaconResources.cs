/*
 * Builds, once per process, a static catalogue of the beacon types that the current
 * ProductSettings flags enable, and answers lookups between an entry's label and its Type. The
 * static constructor turns this assembly's file name into a WPF pack URI base. It then loads an
 * all-round and a directional BitmapImage for each model from the assembly's Images folder, and
 * after that appends one BeaconTypeItem per enabled type to BeaconTypeInformation. The two lookup
 * methods scan that list in order and return the first match. Any exception during loading is
 * logged and swallowed, so the list can end up null or partly filled, and the lookups then fall
 * back to an empty string or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;

namespace Ixmebex.BeaconSetup
{
	/// <summary>
	/// Has only static members, so no instance is ever needed. The static constructor runs once, on
	/// the first use of any static member (the public list or either lookup method), and fixes the
	/// catalogue for the rest of the AppDomain.
	/// </summary>
	public class BeaconResources
	{
		/// <summary>
		/// Public and not readonly, so any caller can read, change or replace it. Entries keep the
		/// order of the Add calls in the static constructor, and both lookups return the first
		/// match in that order. Stays null if an exception is thrown before the list is created.
		/// </summary>
		public static List<BeaconTypeItem> BeaconTypeInformation;

		/// <summary>
		/// Short name of this assembly, taken from its file name; it is used only to build
		/// s_ImageURIbase.
		/// </summary>
		private static readonly string s_ModuleName;
		/// <summary>
		/// Prefix shared by every image URI; each load appends one file name from the Images folder
		/// to it.
		/// </summary>
		private static readonly string s_ImageURIbase;

		/// <summary>
		/// All-round transducer pictures, one per model, each assigned once in the static
		/// constructor. A field stays null if an earlier exception stops loading before its turn.
		/// </summary>
		private static readonly BitmapImage s_OmniPVTImage;
		private static readonly BitmapImage s_OmniSSTImage;
		private static readonly BitmapImage s_OmniSST6Image;
		private static readonly BitmapImage s_OmniAODCImage;
		private static readonly BitmapImage s_OmniAvTrak2Image;
		private static readonly BitmapImage s_OmniAvTrak6Image;
		private static readonly BitmapImage s_OmniCompatt5Image;
		private static readonly BitmapImage s_OmniCompatt6Image;
		private static readonly BitmapImage s_OmniDPTImage;
		private static readonly BitmapImage s_OmniDPT6GImage;
		private static readonly BitmapImage s_OmniDPTiImage;
		private static readonly BitmapImage s_OmniDPTi6GImage;
		private static readonly BitmapImage s_OmniGyroCompatt5Image;
		private static readonly BitmapImage s_OmniGyroCompatt6Image;
		private static readonly BitmapImage s_OmniHPRImage;
		private static readonly BitmapImage s_OmniNanoResponderImage;
		private static readonly BitmapImage s_OmniPGTImage;
		private static readonly BitmapImage s_OmniRovNav6Image;
		private static readonly BitmapImage s_OmniWMTImage;
		private static readonly BitmapImage s_OmniWSMImage;
		private static readonly BitmapImage s_OmniWSM6Image;
		private static readonly BitmapImage s_OmniWSM6PlusImage;
		private static readonly BitmapImage s_OmniOBCImage;
		private static readonly BitmapImage s_OmniWRTImage;
		private static readonly BitmapImage s_OmniPGT6Image;
		private static readonly BitmapImage s_OmniC6MegaImage;
		private static readonly BitmapImage s_OmniNanoTransponderImage;
		private static readonly BitmapImage s_OmniLrtImage;
		private static readonly BitmapImage s_OmniRT6Image;
		private static readonly BitmapImage s_OmniRT6_6000Image;
		private static readonly BitmapImage s_Omni6GOEMModemImage;

		/// <summary>
		/// Directional counterparts of the fields above, declared in the same order. Several are
		/// loaded from the same file as their all-round twin, so the pair are two separate
		/// BitmapImage objects that show one resource.
		/// </summary>
		private static readonly BitmapImage s_DirectionalPVTImage;
		private static readonly BitmapImage s_DirectionalSSTImage;
		private static readonly BitmapImage s_DirectionalSST6Image;
		private static readonly BitmapImage s_DirectionalAODCImage;
		private static readonly BitmapImage s_DirectionalAvTrak2Image;
		private static readonly BitmapImage s_DirectionalAvTrak6Image;
		private static readonly BitmapImage s_DirectionalCompatt5Image;
		private static readonly BitmapImage s_DirectionalCompatt6Image;
		private static readonly BitmapImage s_DirectionalDPTImage;
		private static readonly BitmapImage s_DirectionalDPT6GImage;
		private static readonly BitmapImage s_DirectionalDPTiImage;
		private static readonly BitmapImage s_DirectionalDPTi6GImage;
		private static readonly BitmapImage s_DirectionalGyroCompatt5Image;
		private static readonly BitmapImage s_DirectionalGyroCompatt6Image;
		private static readonly BitmapImage s_DirectionalHPRImage;
		private static readonly BitmapImage s_DirectionalNanoResponderImage;
		private static readonly BitmapImage s_DirectionalPGTImage;
		private static readonly BitmapImage s_DirectionalRovNav6Image;
		private static readonly BitmapImage s_DirectionalWMTImage;
		private static readonly BitmapImage s_DirectionalWSMImage;
		private static readonly BitmapImage s_DirectionalWSM6Image;
		private static readonly BitmapImage s_DirectionalWSM6PlusImage;
		private static readonly BitmapImage s_DirectionalOBCImage;
		private static readonly BitmapImage s_DirectionalWRTImage;
		private static readonly BitmapImage s_DirectionalPGT6Image;
		private static readonly BitmapImage s_DirectionalC6MegaImage;
		private static readonly BitmapImage s_DirectionalNanoTransponderImage;
		private static readonly BitmapImage s_DirectionalLrtImage;
		private static readonly BitmapImage s_DirectionalRT6Image;
		private static readonly BitmapImage s_DirectionalRT6_6000Image;
		private static readonly BitmapImage s_Directional6GOEMModemImage;

		/// <summary>
		/// Because the class declares an explicit static constructor, this runs once, right before
		/// the first access to any static member. The steps run in a fixed order: module name, URI
		/// base, every image load, then the list, so each BeaconTypeItem receives images that have
		/// already passed EndInit. Licence flags are read only here, so changing ProductSettings
		/// later does not change the catalogue.
		/// </summary>
		static BeaconResources()
		{
			// Location is the full path of this assembly's file. Dropping the folder and the
			// extension leaves the short name that a pack URI uses to address this assembly's
			// embedded resources, which holds only while the file name matches the assembly name.
			s_ModuleName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
			s_ImageURIbase = "pack://application:,,,/" + s_ModuleName + ";component/Images/";

			// One try block covers every image load and every list entry, so the first exception
			// skips everything after it. The remaining image fields stay null, and
			// BeaconTypeInformation is either never created or holds only the entries added so
			// far.
			try
			{
				// Every image uses the same four steps: create it, call BeginInit, set UriSource,
				// call EndInit. UriSource has to be set between the two Init calls, and EndInit is
				// where WPF starts loading. A malformed URI string throws at new Uri, and an
				// unreadable resource can throw at EndInit; either one lands in the catch below.
				s_OmniPVTImage = new BitmapImage();
				s_OmniPVTImage.BeginInit();
				s_OmniPVTImage.UriSource = new Uri(s_ImageURIbase + "PVT_200_S.png");
				s_OmniPVTImage.EndInit();

				s_OmniSSTImage = new BitmapImage();
				s_OmniSSTImage.BeginInit();
				s_OmniSSTImage.UriSource = new Uri(s_ImageURIbase + "SST_200_S.png");
				s_OmniSSTImage.EndInit();

				s_OmniSST6Image = new BitmapImage();
				s_OmniSST6Image.BeginInit();
				s_OmniSST6Image.UriSource = new Uri(s_ImageURIbase + "SST6_200_S.png");
				s_OmniSST6Image.EndInit();

				s_OmniAODCImage = new BitmapImage();
				s_OmniAODCImage.BeginInit();
				s_OmniAODCImage.UriSource = new Uri(s_ImageURIbase + "AODC_Omni_200_S.png");
				s_OmniAODCImage.EndInit();

				s_OmniAvTrak2Image = new BitmapImage();
				s_OmniAvTrak2Image.BeginInit();
				s_OmniAvTrak2Image.UriSource = new Uri(s_ImageURIbase + "AvTrak2_Omni_200_S.png");
				s_OmniAvTrak2Image.EndInit();

				s_OmniAvTrak6Image = new BitmapImage();
				s_OmniAvTrak6Image.BeginInit();
				s_OmniAvTrak6Image.UriSource = new Uri(s_ImageURIbase + "AvTrak6_Omni_200_S.png");
				s_OmniAvTrak6Image.EndInit();

				s_OmniCompatt5Image = new BitmapImage();
				s_OmniCompatt5Image.BeginInit();
				s_OmniCompatt5Image.UriSource = new Uri(s_ImageURIbase + "Compatt5_Omni_200_S.png");
				s_OmniCompatt5Image.EndInit();

				s_OmniCompatt6Image = new BitmapImage();
				s_OmniCompatt6Image.BeginInit();
				s_OmniCompatt6Image.UriSource = new Uri(s_ImageURIbase + "Compatt6_Omni_200_S.png");
				s_OmniCompatt6Image.EndInit();

				s_OmniDPTImage = new BitmapImage();
				s_OmniDPTImage.BeginInit();
				s_OmniDPTImage.UriSource = new Uri(s_ImageURIbase + "DPT_Omni_200_S.png");
				s_OmniDPTImage.EndInit();

				s_OmniDPT6GImage = new BitmapImage();
				s_OmniDPT6GImage.BeginInit();
				s_OmniDPT6GImage.UriSource = new Uri(s_ImageURIbase + "DPT6G_Omni_200_S.png");
				s_OmniDPT6GImage.EndInit();

				s_OmniDPTiImage = new BitmapImage();
				s_OmniDPTiImage.BeginInit();
				s_OmniDPTiImage.UriSource = new Uri(s_ImageURIbase + "DPTi_Omni_200_S.png");
				s_OmniDPTiImage.EndInit();

				s_OmniDPTi6GImage = new BitmapImage();
				s_OmniDPTi6GImage.BeginInit();
				s_OmniDPTi6GImage.UriSource = new Uri(s_ImageURIbase + "DPTi6G_Omni_200_S.png");
				s_OmniDPTi6GImage.EndInit();

				s_OmniGyroCompatt5Image = new BitmapImage();
				s_OmniGyroCompatt5Image.BeginInit();
				s_OmniGyroCompatt5Image.UriSource = new Uri(s_ImageURIbase + "GyroCompatt5_Omni_200_S.png");
				s_OmniGyroCompatt5Image.EndInit();

				s_OmniGyroCompatt6Image = new BitmapImage();
				s_OmniGyroCompatt6Image.BeginInit();
				s_OmniGyroCompatt6Image.UriSource = new Uri(s_ImageURIbase + "GyroCompatt6_Omni_200_S.png");
				s_OmniGyroCompatt6Image.EndInit();

				s_OmniHPRImage = new BitmapImage();
				s_OmniHPRImage.BeginInit();
				s_OmniHPRImage.UriSource = new Uri(s_ImageURIbase + "HPR_Omni_200_S.png");
				s_OmniHPRImage.EndInit();

				s_OmniNanoResponderImage = new BitmapImage();
				s_OmniNanoResponderImage.BeginInit();
				s_OmniNanoResponderImage.UriSource = new Uri(s_ImageURIbase + "NanoResponder_Omni_200_S.png");
				s_OmniNanoResponderImage.EndInit();

				s_OmniPGTImage = new BitmapImage();
				s_OmniPGTImage.BeginInit();
				s_OmniPGTImage.UriSource = new Uri(s_ImageURIbase + "PGT_Omni_200_S.png");
				s_OmniPGTImage.EndInit();

				s_OmniRovNav6Image = new BitmapImage();
				s_OmniRovNav6Image.BeginInit();
				s_OmniRovNav6Image.UriSource = new Uri(s_ImageURIbase + "RovNav6_Omni_200_S.png");
				s_OmniRovNav6Image.EndInit();

				s_OmniWMTImage = new BitmapImage();
				s_OmniWMTImage.BeginInit();
				s_OmniWMTImage.UriSource = new Uri(s_ImageURIbase + "WMT_Omni_200_S.png");
				s_OmniWMTImage.EndInit();

				s_OmniWSMImage = new BitmapImage();
				s_OmniWSMImage.BeginInit();
				s_OmniWSMImage.UriSource = new Uri(s_ImageURIbase + "WSM_Omni_200_S.png");
				s_OmniWSMImage.EndInit();

				s_OmniWSM6Image = new BitmapImage();
				s_OmniWSM6Image.BeginInit();
				s_OmniWSM6Image.UriSource = new Uri(s_ImageURIbase + "WSM6_Omni_200_S.png");
				s_OmniWSM6Image.EndInit();

				s_OmniWSM6PlusImage = new BitmapImage();
				s_OmniWSM6PlusImage.BeginInit();
				s_OmniWSM6PlusImage.UriSource = new Uri(s_ImageURIbase + "WSM6_Plus_Omni_200_S.png");
				s_OmniWSM6PlusImage.EndInit();

				s_OmniOBCImage = new BitmapImage();
				s_OmniOBCImage.BeginInit();
				// This file has no Omni or Dir part, and the directional OBC field further down
				// loads the same file. This model therefore shows one picture for both
				// transducers.
				s_OmniOBCImage.UriSource = new Uri(s_ImageURIbase + "OBC_200_S.png");
				s_OmniOBCImage.EndInit();

				s_OmniWRTImage = new BitmapImage();
				s_OmniWRTImage.BeginInit();
				s_OmniWRTImage.UriSource = new Uri(s_ImageURIbase + "WRT6_Omni_200_S.png");
				s_OmniWRTImage.EndInit();

				s_OmniPGT6Image = new BitmapImage();
				s_OmniPGT6Image.BeginInit();
				s_OmniPGT6Image.UriSource = new Uri(s_ImageURIbase + "PGT6_Omni_200_S.png");
				s_OmniPGT6Image.EndInit();

				s_OmniC6MegaImage = new BitmapImage();
				s_OmniC6MegaImage.BeginInit();
				s_OmniC6MegaImage.UriSource = new Uri(s_ImageURIbase + "Compatt6Mega_Omni_200_S.png");
				s_OmniC6MegaImage.EndInit();

				// This image and the next use files with no Omni or Dir part. The matching
				// directional fields below load the same two files.
				s_OmniNanoTransponderImage = new BitmapImage();
				s_OmniNanoTransponderImage.BeginInit();
				s_OmniNanoTransponderImage.UriSource = new Uri(s_ImageURIbase + "NanoTransponder_200_S.png");
				s_OmniNanoTransponderImage.EndInit();

				s_OmniLrtImage = new BitmapImage();
				s_OmniLrtImage.BeginInit();
				s_OmniLrtImage.UriSource = new Uri(s_ImageURIbase + "HiResLightWeightRelease_200_S.png");
				s_OmniLrtImage.EndInit();

				// Loads the same file as s_OmniWRTImage just above, so the two fields are distinct
				// objects that show one resource.
				s_OmniRT6Image = new BitmapImage();
				s_OmniRT6Image.BeginInit();
				s_OmniRT6Image.UriSource = new Uri(s_ImageURIbase + "WRT6_Omni_200_S.png");
				s_OmniRT6Image.EndInit();

				s_OmniRT6_6000Image = new BitmapImage();
				s_OmniRT6_6000Image.BeginInit();
				s_OmniRT6_6000Image.UriSource = new Uri(s_ImageURIbase + "WRT6_6000_Omni_200_S.png");
				s_OmniRT6_6000Image.EndInit();

				s_Omni6GOEMModemImage = new BitmapImage();
				s_Omni6GOEMModemImage.BeginInit();
				// Concatenating the two literals gives a single file name with no Omni or Dir
				// part, and the directional field at the end of the loads requests the same file.
				s_Omni6GOEMModemImage.UriSource = new Uri(s_ImageURIbase + "6G_OEM_Modem_S" + ".png");
				s_Omni6GOEMModemImage.EndInit();

				// Directional loads start here, in the same order as the all-round ones. This load
				// and the next two reuse the all-round file names, so those models get identical
				// pictures for both transducers.
				s_DirectionalPVTImage = new BitmapImage();
				s_DirectionalPVTImage.BeginInit();
				s_DirectionalPVTImage.UriSource = new Uri(s_ImageURIbase + "PVT_200_S.png");
				s_DirectionalPVTImage.EndInit();

				s_DirectionalSSTImage = new BitmapImage();
				s_DirectionalSSTImage.BeginInit();
				s_DirectionalSSTImage.UriSource = new Uri(s_ImageURIbase + "SST_200_S.png");
				s_DirectionalSSTImage.EndInit();

				s_DirectionalSST6Image = new BitmapImage();
				s_DirectionalSST6Image.BeginInit();
				s_DirectionalSST6Image.UriSource = new Uri(s_ImageURIbase + "SST6_200_S.png");
				s_DirectionalSST6Image.EndInit();

				// From here on most models have a separate _Dir_ file that pairs with the _Omni_
				// file loaded earlier.
				s_DirectionalAODCImage = new BitmapImage();
				s_DirectionalAODCImage.BeginInit();
				s_DirectionalAODCImage.UriSource = new Uri(s_ImageURIbase + "AODC_Dir_200_S.png");
				s_DirectionalAODCImage.EndInit();

				s_DirectionalAvTrak2Image = new BitmapImage();
				s_DirectionalAvTrak2Image.BeginInit();
				s_DirectionalAvTrak2Image.UriSource = new Uri(s_ImageURIbase + "AvTrak2_Dir_200_S.png");
				s_DirectionalAvTrak2Image.EndInit();

				s_DirectionalAvTrak6Image = new BitmapImage();
				s_DirectionalAvTrak6Image.BeginInit();
				s_DirectionalAvTrak6Image.UriSource = new Uri(s_ImageURIbase + "AvTrak6_Dir_200_S.png");
				s_DirectionalAvTrak6Image.EndInit();

				s_DirectionalCompatt5Image = new BitmapImage();
				s_DirectionalCompatt5Image.BeginInit();
				s_DirectionalCompatt5Image.UriSource = new Uri(s_ImageURIbase + "Compatt5_Dir_200_S.png");
				s_DirectionalCompatt5Image.EndInit();

				s_DirectionalCompatt6Image = new BitmapImage();
				s_DirectionalCompatt6Image.BeginInit();
				s_DirectionalCompatt6Image.UriSource = new Uri(s_ImageURIbase + "Compatt6_Dir_200_S.png");
				s_DirectionalCompatt6Image.EndInit();

				s_DirectionalDPTImage = new BitmapImage();
				s_DirectionalDPTImage.BeginInit();
				s_DirectionalDPTImage.UriSource = new Uri(s_ImageURIbase + "DPT_Dir_200_S.png");
				s_DirectionalDPTImage.EndInit();

				s_DirectionalDPT6GImage = new BitmapImage();
				s_DirectionalDPT6GImage.BeginInit();
				s_DirectionalDPT6GImage.UriSource = new Uri(s_ImageURIbase + "DPT6G_Dir_200_S.png");
				s_DirectionalDPT6GImage.EndInit();

				s_DirectionalDPTiImage = new BitmapImage();
				s_DirectionalDPTiImage.BeginInit();
				s_DirectionalDPTiImage.UriSource = new Uri(s_ImageURIbase + "DPTi_Dir_200_S.png");
				s_DirectionalDPTiImage.EndInit();

				s_DirectionalDPTi6GImage = new BitmapImage();
				s_DirectionalDPTi6GImage.BeginInit();
				s_DirectionalDPTi6GImage.UriSource = new Uri(s_ImageURIbase + "DPTi6G_Dir_200_S.png");
				s_DirectionalDPTi6GImage.EndInit();

				s_DirectionalGyroCompatt5Image = new BitmapImage();
				s_DirectionalGyroCompatt5Image.BeginInit();
				s_DirectionalGyroCompatt5Image.UriSource = new Uri(s_ImageURIbase + "GyroCompatt5_Dir_200_S.png");
				s_DirectionalGyroCompatt5Image.EndInit();

				s_DirectionalGyroCompatt6Image = new BitmapImage();
				s_DirectionalGyroCompatt6Image.BeginInit();
				s_DirectionalGyroCompatt6Image.UriSource = new Uri(s_ImageURIbase + "GyroCompatt6_Dir_200_S.png");
				s_DirectionalGyroCompatt6Image.EndInit();

				s_DirectionalHPRImage = new BitmapImage();
				s_DirectionalHPRImage.BeginInit();
				s_DirectionalHPRImage.UriSource = new Uri(s_ImageURIbase + "HPR_Dir_200_S.png");
				s_DirectionalHPRImage.EndInit();

				s_DirectionalNanoResponderImage = new BitmapImage();
				s_DirectionalNanoResponderImage.BeginInit();
				s_DirectionalNanoResponderImage.UriSource = new Uri(s_ImageURIbase + "NanoResponder_Dir_200_S.png");
				s_DirectionalNanoResponderImage.EndInit();

				s_DirectionalPGTImage = new BitmapImage();
				s_DirectionalPGTImage.BeginInit();
				s_DirectionalPGTImage.UriSource = new Uri(s_ImageURIbase + "PGT_Dir_200_S.png");
				s_DirectionalPGTImage.EndInit();

				s_DirectionalRovNav6Image = new BitmapImage();
				s_DirectionalRovNav6Image.BeginInit();
				s_DirectionalRovNav6Image.UriSource = new Uri(s_ImageURIbase + "RovNav6_Dir_200_S.png");
				s_DirectionalRovNav6Image.EndInit();

				s_DirectionalWMTImage = new BitmapImage();
				s_DirectionalWMTImage.BeginInit();
				s_DirectionalWMTImage.UriSource = new Uri(s_ImageURIbase + "WMT_Dir_200_S.png");
				s_DirectionalWMTImage.EndInit();

				s_DirectionalWSMImage = new BitmapImage();
				s_DirectionalWSMImage.BeginInit();
				s_DirectionalWSMImage.UriSource = new Uri(s_ImageURIbase + "WSM_Dir_200_S.png");
				s_DirectionalWSMImage.EndInit();

				s_DirectionalWSM6Image = new BitmapImage();
				s_DirectionalWSM6Image.BeginInit();
				s_DirectionalWSM6Image.UriSource = new Uri(s_ImageURIbase + "WSM6_Dir_200_S.png");
				s_DirectionalWSM6Image.EndInit();

				s_DirectionalWSM6PlusImage = new BitmapImage();
				s_DirectionalWSM6PlusImage.BeginInit();
				s_DirectionalWSM6PlusImage.UriSource = new Uri(s_ImageURIbase + "WSM6_Plus_Dir_200_S.png");
				s_DirectionalWSM6PlusImage.EndInit();

				s_DirectionalOBCImage = new BitmapImage();
				s_DirectionalOBCImage.BeginInit();
				s_DirectionalOBCImage.UriSource = new Uri(s_ImageURIbase + "OBC_200_S.png");
				s_DirectionalOBCImage.EndInit();

				s_DirectionalWRTImage = new BitmapImage();
				s_DirectionalWRTImage.BeginInit();
				s_DirectionalWRTImage.UriSource = new Uri(s_ImageURIbase + "WRT6_Dir_200_S.png");
				s_DirectionalWRTImage.EndInit();

				s_DirectionalWRTImage = new BitmapImage();
				s_DirectionalWRTImage.BeginInit();
				s_DirectionalWRTImage.UriSource = new Uri(s_ImageURIbase + "WRT6_Dir_200_S.png");
				s_DirectionalWRTImage.EndInit();

				s_DirectionalPGT6Image = new BitmapImage();
				s_DirectionalPGT6Image.BeginInit();
				s_DirectionalPGT6Image.UriSource = new Uri(s_ImageURIbase + "PGT6_Dir_200_S.png");
				s_DirectionalPGT6Image.EndInit();

				s_DirectionalC6MegaImage = new BitmapImage();
				s_DirectionalC6MegaImage.BeginInit();
				s_DirectionalC6MegaImage.UriSource = new Uri(s_ImageURIbase + "Compatt6Mega_Dir_200_S.png");
				s_DirectionalC6MegaImage.EndInit();

				s_DirectionalNanoTransponderImage = new BitmapImage();
				s_DirectionalNanoTransponderImage.BeginInit();
				s_DirectionalNanoTransponderImage.UriSource = new Uri(s_ImageURIbase + "NanoTransponder_200_S.png");
				s_DirectionalNanoTransponderImage.EndInit();

				s_DirectionalLrtImage = new BitmapImage();
				s_DirectionalLrtImage.BeginInit();
				s_DirectionalLrtImage.UriSource = new Uri(s_ImageURIbase + "HiResLightWeightRelease_200_S.png");
				s_DirectionalLrtImage.EndInit();

				s_DirectionalRT6Image = new BitmapImage();
				s_DirectionalRT6Image.BeginInit();
				s_DirectionalRT6Image.UriSource = new Uri(s_ImageURIbase + "WRT6_Omni_200_S.png");
				s_DirectionalRT6Image.EndInit();

				s_DirectionalRT6_6000Image = new BitmapImage();
				s_DirectionalRT6_6000Image.BeginInit();
				s_DirectionalRT6_6000Image.UriSource = new Uri(s_ImageURIbase + "WRT6_6000_Omni_200_S.png");
				s_DirectionalRT6_6000Image.EndInit();

				s_Directional6GOEMModemImage = new BitmapImage();
				s_Directional6GOEMModemImage.BeginInit();
				s_Directional6GOEMModemImage.UriSource = new Uri(s_ImageURIbase + "6G_OEM_Modem_S" + ".png");
				s_Directional6GOEMModemImage.EndInit();

				// Created only after every image has loaded, so a failed image load leaves this
				// field null rather than an empty list. Each Add below stores references to image
				// objects that have already loaded.
				BeaconTypeInformation = new List<BeaconTypeItem>();

				// Each block below adds its entry only when its licence flag or check is true, so
				// the final list can hold anywhere from none of the types to all of them. Every
				// entry passes true and false in the same two argument positions.
				if(ProductSettings.SupportsCompatt6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"Compatt 6",
						s_OmniCompatt6Image,
						s_DirectionalCompatt6Image,
						typeof(Compatt6),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsDPT6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"DPT 6G",
						s_OmniDPT6GImage,
						s_DirectionalDPT6GImage,
						typeof(DPT_6G),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsDPT6iBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"DPTi 6G",
						s_OmniDPTi6GImage,
						s_DirectionalDPTi6GImage,
						typeof(DPTi_6G),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				// Needs two flags at once, this model's own flag and Supports5G; if either is
				// false the type is left out even when the other is true.
				if(ProductSettings.SupportsWSM6Beacons && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"WSM 6",
						s_OmniWSM6Image,
						s_DirectionalWSM6Image,
						typeof(WSM6),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsWSM6PlusBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"WSM 6+",
						s_OmniWSM6PlusImage,
						s_DirectionalWSM6PlusImage,
						typeof(WSM6Plus),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsWMTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"WMT",
						s_OmniWMTImage,
						s_DirectionalWMTImage,
						typeof(WMT),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				// This licence check, and the matching one in the later Generation5 gyro block, is
				// a method call rather than a property. Like the flags, it is evaluated only once,
				// at this point.
				if(ProductSettings.SupportsGyroCompatt6())
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"GyroCompatt 6",
						s_OmniGyroCompatt6Image,
						s_DirectionalGyroCompatt6Image,
						typeof(GyroCompatt6),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				// OmniOnly entries like this one still pass a directional picture, so every
				// BeaconTypeItem receives two images whatever its transducer support value.
				if(ProductSettings.SupportsRovNav6Beacon)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"RovNav 6",
						s_OmniRovNav6Image,
						s_DirectionalRovNav6Image,
						typeof(RovNav6Beacon),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsAvTrak6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"AvTrak 6",
						s_OmniAvTrak6Image,
						s_DirectionalAvTrak6Image,
						typeof(AvTrak6),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}
				
				// This block and the next four, all Generation5, also require Supports5G. The
				// later blocks that pass Generation5 depend on their own flag alone.
				if(ProductSettings.SupportsCompatt5Beacons && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"Compatt 5",
						s_OmniCompatt5Image,
						s_DirectionalCompatt5Image,
						typeof(Ixmebex.DeviceManager.BeaconInterface.Compatt5),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsDPTBeacons && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"DPT",
						s_OmniDPTImage,
						s_DirectionalDPTImage,
						typeof(DPT),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsDPTiBeacons && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"DPTi",
						s_OmniDPTiImage,
						s_DirectionalDPTiImage,
						typeof(DPTi),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsWSMBeacons && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"WSM",
						s_OmniWSMImage,
						s_DirectionalWSMImage,
						typeof(WSM),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsGyroCompatt5() && ProductSettings.Supports5G)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"GyroCompatt 5",
						s_OmniGyroCompatt5Image,
						s_DirectionalGyroCompatt5Image,
						typeof(GyroCompatt5),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsNano6Responder)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"NanoResponder",
						s_OmniNanoResponderImage,
						s_DirectionalNanoResponderImage,
						typeof(NanoResponder),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}
				
				if(ProductSettings.SupportsAvTrak2Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"AvTrak 2",
						s_OmniAvTrak2Image,
						s_DirectionalAvTrak2Image,
						typeof(AvTrak2),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}
				
				if(ProductSettings.SupportsHPRBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"HPR",
						s_OmniHPRImage,
						s_DirectionalHPRImage,
						typeof(Ixmebex.DeviceManager.BeaconInterface.HPR),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}
				
				// DirectionalOnly applies here and in the next block, yet both pictures are still
				// supplied, so each item holds two images whenever loading succeeded.
				if(ProductSettings.SupportsPGTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"PGT",
						s_OmniPGTImage,
						s_DirectionalPGTImage,
						typeof(PGT),
						BeaconTransducerSupport.DirectionalOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsAODCBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"AODC",
						s_OmniAODCImage,
						s_DirectionalAODCImage,
						typeof(AODC),
						BeaconTransducerSupport.DirectionalOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				// The list is not grouped by generation: this entry passes Generation6 while the
				// entries around it pass Generation5. Code that needs one generation must filter
				// on the value each entry carries, not on its position.
				if(ProductSettings.SupportsPVTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"PVT",
						s_OmniPVTImage,
						s_DirectionalPVTImage,
						typeof(PVT),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsSSTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"SST",
						s_OmniSSTImage,
						s_DirectionalSSTImage,
						typeof(SST),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsSST6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"SST 6",
						s_OmniSST6Image,
						s_DirectionalSST6Image,
						typeof(SST6),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				//Marker 6 does not support the directional transducer
				if(ProductSettings.SupportsDMBBeacons)
				{
					// Reuses s_OmniSST6Image and s_DirectionalSST6Image, the same objects the
					// previous entry holds, so two labels share one pair of BitmapImage instances.
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"Marker 6",
						s_OmniSST6Image,
						s_DirectionalSST6Image,
						typeof(Marker6),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsOBCBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"OBC",
						s_OmniOBCImage,
						s_DirectionalOBCImage,
						typeof(OBC),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsWRTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"WRT",
						s_OmniWRTImage,
						s_DirectionalWRTImage,
						typeof(WRT),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsPGT6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"PGT6",
						s_OmniPGT6Image,
						s_DirectionalPGT6Image,
						typeof(PGT6),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsC6MegaBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"Compatt6 Mega",
						s_OmniC6MegaImage,
						s_DirectionalC6MegaImage,
						typeof(Compatt6Mega),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsNano6Beacons)
				{
					// This entry and the next share s_OmniNanoTransponderImage and
					// s_DirectionalNanoTransponderImage, which were loaded from one file. Four
					// image slots therefore show the same picture.
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"Nano 6",
						s_OmniNanoTransponderImage,
						s_DirectionalNanoTransponderImage,
						typeof(NanoTransponderV2),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsAvtrak6NanoBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"AvTrak 6 Nano",
						s_OmniNanoTransponderImage,
						s_DirectionalNanoTransponderImage,
						typeof(Ixmebex.DeviceManager.BeaconInterface.AvTrak6Nano),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}

				if(ProductSettings.SupportsLRTBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"LRT",
						s_OmniLrtImage,
						s_DirectionalLrtImage,
						typeof(Ixmebex.DeviceManager.BeaconInterface.LRT),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Five,
						false,
						Frequency_Band.MF));
				}

				// One flag adds two entries, in this order. Only the second passes
				// Frequency_Band.HighResolutionBand; every other entry in the list passes
				// Frequency_Band.LowBand.
				if(ProductSettings.SupportsRT6Beacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"RT 6",
						s_OmniRT6Image,
						s_DirectionalRT6Image,
						typeof(RT_6),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));

					// This label has spaces, a hyphen and parentheses, and
					// GetBeaconTypeFromTypeName compares labels exactly, so callers must pass this
					// string character for character to find the entry.
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"RT 6-6000 (LMF)",
						s_OmniRT6_6000Image,
						s_DirectionalRT6_6000Image,
						typeof(RT_6_6000),
						BeaconTransducerSupport.OmniAndDirectional,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.LMF));
				}

				// Last possible entry; when it is present it always ends the list, because nothing
				// is added after it.
				if(ProductSettings.Supports6GOemModemBeacons)
				{
					BeaconTypeInformation.Add(new BeaconTypeItem(
						"6G OEM Modem",
						s_Omni6GOEMModemImage,
						s_Directional6GOEMModemImage,
						typeof(Ixmebex.DeviceManager.BeaconInterface.SixGOemModem),
						BeaconTransducerSupport.OmniOnly,
						true,
						DeviceGeneration.Six,
						false,
						Frequency_Band.MF));
				}
			}
			catch(Exception ex)
			{
				// Logs and swallows the exception, so a failure in the loads or list building
				// never fails type initialisation. Callers see the catalogue in whatever state it
				// had reached, with any remaining image fields null.
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Returns the label of the first entry whose Type equals t, or an empty string when
		/// nothing matches. Type equality is exact, so a subclass or an interface of a catalogued
		/// type does not match. Example: passing the Type added by the first block returns its
		/// label only if that block's flag was true when the list was built.
		/// </summary>
		public static string GetBeaconTypeNameFromType(Type t)
		{
			// Default result, kept when there is no match, the list is empty, or the scan throws.
			// An empty string therefore just means the type is not in the catalogue.
			var retVal = string.Empty;

			try
			{
				// The first call to either lookup runs the static constructor before this line. If
				// construction failed before the list was created, this foreach throws on the null
				// list and the catch returns the default.
				foreach(var item in BeaconTypeInformation)
				{
					if(item.Type == t)
					{
						retVal = item.Label;
						// Stops at the first match, so if two entries ever shared a Type, the one
						// added earlier would win.
						break;
					}
				}
			}
			catch(Exception ex)
			{
				// Logs the failure and falls through to return retVal. It is still the empty
				// string, because it is assigned only just before break.
				WindowsEvent.Log(ex);
			}
			return retVal;
		}

		/// <summary>
		/// Reverse of GetBeaconTypeNameFromType: returns the Type of the first entry whose label
		/// equals name, or null when none does. String == is ordinal and case-sensitive with no
		/// trimming, so a label with different letter case or an extra trailing space finds
		/// nothing.
		/// </summary>
		public static Type GetBeaconTypeFromTypeName(string name)
		{
			// Null is the not-found result, so callers must check for it before using the returned
			// Type.
			Type retVal = null;

			try
			{
				foreach(var item in BeaconTypeInformation)
				{
					if(item.Label == name)
					{
						retVal = item.Type;
						// First match wins, following the same Add order as the other lookup.
						break;
					}
				}
			}
			catch(Exception ex)
			{
				// Any exception here, including the null list left by a failed static constructor,
				// is logged and turns into a null result.
				WindowsEvent.Log(ex);
			}
			return retVal;
		}
	}
}
