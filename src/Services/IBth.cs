using System.Collections.Generic;
using RenlaLor.Models;

namespace RenlaLor.Services
{
    /// <summary>
    /// The platform's Bluetooth adapter: the host registers an implementation in DependencyService.
    /// </summary>
    public interface IBth
    {
        List<BluetoothModel> PairedDevicesList();
    }
}
