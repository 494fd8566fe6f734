/*
 * The debug configuration items a device can switch on or off through IDevice.SetDebugConfigItem.
 * No part names an item yet.
 */
namespace Ixmebex.DeviceManager.Interface
{
    public enum DeviceConfigItem
    {
    }
}
