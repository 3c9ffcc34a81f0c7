// Stand-in for the Android head's own platform classes: the database file in the folder that
// the phone gives, and the Bluetooth adapter, whose paired devices are those the phone was given.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;

namespace PhoneHost
{
    public class DatabaseConnection : IDatabaseConnection
    {
        readonly SQLite.Net.SQLiteConnection connection;

        public DatabaseConnection(string folder)
        {
            connection = new SQLite.Net.SQLiteConnection(Path.Combine(folder, "RenlaLor.db3"));
        }

        public SQLite.Net.SQLiteConnection DbConnection() => connection;
    }

    public class Bluetooth : IBth
    {
        readonly List<BluetoothModel> pairedDevices;

        public Bluetooth(IEnumerable<BluetoothModel> pairedDevices)
        {
            this.pairedDevices = pairedDevices.ToList();
        }

        public List<BluetoothModel> PairedDevicesList() => pairedDevices.ToList();
    }
}
