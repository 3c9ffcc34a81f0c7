// The Android head's part: sets the phone stand-in going, loads App in it, and points the app
// at the company's server stand-in, started here on 127.0.0.1.
// Arguments: [folder of the app's files] [server port, 0 for a free one]
using System;
using System.IO;
using System.Linq;
using PhoneHost;
using RenlaLor;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Views;

var folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "renlalor-phone");
var port = args.Length > 1 ? args[1] : "0";
var server = CompanyServer.Server.Start("http://127.0.0.1:" + port, Path.Combine(AppContext.BaseDirectory, "data.json"));
var serverHost = server.Urls.First();
Console.WriteLine("[start] server on " + serverHost + ", app files in " + folder);

Phone.Start(folder, new[]
{
    new BluetoothModel { DeviceName = "Barcode Scanner BS-10", DeviceAddress = "00:11:22:33:44:55" },
    new BluetoothModel { DeviceName = "Barcode Scanner BS-20", DeviceAddress = "00:11:22:33:44:66" },
});
// LoginAppPage sets its fixed server address each time it is built; the app here talks to the
// server started above.
Phone.PageShown += page =>
{
    if (page is LoginAppPage)
        GlobalSettings.ServerHost = serverHost;
};
Phone.Load(new App());
Phone.RunConsole(Console.In, Console.Out);
server.StopAsync().Wait();
