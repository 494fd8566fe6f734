using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Ixmebex
{
	public enum InstanceState
	{
		Unassigned,
		Assigned
	}

	public class SysInfo
	{
		//#########################################################################
		// Create a PC hardware ID from the addition of 2 64-bit values.
		// The 1st 64-bit value is the addition of all active MAC addresses, each stripped of bits 60 to 63 
		// The 2nd 64-bit value is the addition of all active disk drive volume serial numbers, each stripped of bits 60 to 63 
		// This enables a unique hardware key to be stored at the factory whilst making it difficult to
		// circumvent during development as altering an IP Address is not sufficient.
		//#########################################################################
		public static ulong GetHardwareID()
		{
			List<ulong> macList = SysInfo.GetAllMACAddresses();
			List<ulong> diskList = SysInfo.GetAllDiskDriveSerialNumbers();

			// Start with some arbitrary value to return if no MAC or disk dirve found
			ulong hardwareID = 7;
			ulong totalMacs = 0, totalDisks = 0;

			// Remove the top bits of each value so that the sums leave spare bits
			// on which a carry may overlap.
			const ulong RemoveSuperFluousBits = (ulong)1152921504606846975;

			try
			{

				// Add up the ethernet ports (strip off top bits of each because we can get a carry in one register which unbalances 50/50 split)
				if (macList != null)
				{
					foreach (ulong val in macList)
					{
						ulong val1 = val & RemoveSuperFluousBits;

						totalMacs += val1;
					}
				}

				// Add up the Disk serial numbers (strip off top bits of each because we can get a carry in one register which unbalances 50/50 split)
				if (diskList != null)
				{
					foreach (ulong val in diskList)
					{
						ulong val1 = val & RemoveSuperFluousBits;

						totalDisks += val1;
					}
				}

				hardwareID = totalMacs + totalDisks;
			}
			catch (Exception)
			{
				// Return a hardware ID that is based only on disk drive serial numbers
				hardwareID = totalDisks;
			}

			return hardwareID;
		}

		//#########################################################################
		// Get all IP Addresses
		//#########################################################################
		public static List<ulong> GetAllIPAddresses()
		{
			// Get a list of all IPv4 addresses
			List<ulong> adapters = new List<ulong>();

			try
			{
				IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
				foreach (IPAddress ip in host.AddressList)
				{
					if (!ip.Equals(IPAddress.Loopback))
					{
						if (ip.AddressFamily == AddressFamily.InterNetwork)
						{
							byte[] temp = ip.GetAddressBytes();
							byte[] temp2 = new byte[8];
							Buffer.BlockCopy(temp, 0, temp2, 0, temp.Length);
							ulong val = BitConverter.ToUInt64(temp2, 0);
							adapters.Add(val);
						}
					}
				}
			}

			catch (Exception)
			{
				// Return a fixed marker value
				adapters.Add(1);
			}

			return adapters;
		}

		//#########################################################################
		// Read each disk drive for its volume serial number
		//#########################################################################

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern bool GetVolumeInformation(string Volume, StringBuilder VolumeName, uint VolumeNameSize, out uint SerialNumber, out uint SerialNumberLength, out uint flags, StringBuilder fs, uint fs_size);

		// This function extract the volume  serial number 
		public static uint GetVolumeSerialNumber(string drive)
		{
			uint serialNumber;
			uint length;
			uint flags;
			StringBuilder vol = new StringBuilder(256);
			StringBuilder sy = new StringBuilder(256);
			bool result = GetVolumeInformation(drive, vol, (uint)(vol.Capacity - 1), out serialNumber, out length, out flags, sy, (uint)(sy.Capacity - 1));
			return serialNumber;
		}

		public static List<ulong> GetAllDiskDriveSerialNumbers()
		{

			// Get a list of all available disk drives
			List<ulong> allDrives = new List<ulong>(); ;

			try
			{
				DriveInfo[] allDriveInfo = DriveInfo.GetDrives();
				foreach (DriveInfo di in allDriveInfo)
				{
					if (di.IsReady)
					{
						// Code associated with this code block does not work on linux	
						ulong volumeSerialNum = GetVolumeSerialNumber(di.Name);
						allDrives.Add(volumeSerialNum);
					}
				}
			}
			catch (Exception)
			{
				// Return a serial number based only on MAC addresses
				allDrives.Add(2);
			}

			return allDrives;
		}

		//#########################################################################
		// Get the MAC address of all network interfaces
		// Haven't found a way to get these on Mono+Linux yet :(
		//#########################################################################
		public static List<ulong> GetAllMACAddresses()
		{
			// Get a list of all network adapters
			List<ulong> adapters = new List<ulong>();

			try
			{
				foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if ((adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback))
						continue;

					PhysicalAddress pa = adapter.GetPhysicalAddress();
					byte[] temp = new byte[8];
					byte[] bytes = pa.GetAddressBytes();
					Buffer.BlockCopy(bytes, 0, temp, 0, bytes.Length);
					ulong address = BitConverter.ToUInt64(temp, 0);
					adapters.Add(address);
				}
			}

			catch (Exception)
			{
				// Return a serial number based only on disk drive serial numbers
				adapters.Add(4);
			}

			return adapters;
		}
	}
}
