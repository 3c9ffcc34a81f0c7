/*
 * Plain holder pairing a device name with its address string.
 */
namespace RenlaLor.Models
{
    public class BluetoothModel
    {
        public string DeviceName { get; set; }
        public string DeviceAddress { get; set; }
    }
}
