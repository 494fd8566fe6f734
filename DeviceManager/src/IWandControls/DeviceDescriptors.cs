/*
 * Text by which a serial port name marks the device behind it. The iWAND presenter picks the
 * first offered port whose name contains the iWAND descriptor; plain "COMn" names carry none, so
 * then no port is picked and the user chooses one.
 */
namespace IWandControls
{
    public static class DeviceDescriptors
    {
        public const string s__iWANDDescriptor = "iWAND";
    }
}
