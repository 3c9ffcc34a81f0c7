/*
 * Gives each xunit test a fresh world: a company server started on a copy of data.json in a new
 * temp folder, the app's static state reset, and the app loaded into the simulated phone. Tests
 * drive the phone with Phone.Type, Tap, Menu and Back, then poll with WaitFor, Visible and
 * WaitForAlert, because the app answers asynchronously. ServerData and SaveServerData read and
 * rewrite the server's data file directly, while Database reaches the app's local SQLite store.
 * FailRequest hooks HttpClient diagnostics to redirect one chosen request, and Dispose releases
 * those hooks, stops the server and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using CompanyServer;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using PhoneHost;
using RenlaLor;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using RenlaLor.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaLor.Tests
{
    /// <summary>
    /// Each test: a server on a copy of the data file, a fresh phone folder, and App loaded in the
    /// phone, as the start program does.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's phone files and data copy apart from those of
        /// other tests.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "renlalor-test-" + Guid.NewGuid().ToString("N"));
        protected readonly string DataFile;
        protected readonly WebApplication Server;
        protected App App;
        readonly List<IDisposable> subscriptions = new List<IDisposable>();

        protected PhoneTest()
        {
            Directory.CreateDirectory(Folder);
            DataFile = Path.Combine(Folder, "data.json");
            // The server is given a copy, so what it writes during a test leaves the data.json
            // beside the test binaries as it was for the next test.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data.json"), DataFile);
            // Port 0 lets the system pick a free port; the bound address is read back from
            // Server.Urls when the login page shows.
            Server = CompanyServer.Server.Start("http://127.0.0.1:0", DataFile);
            // These statics outlive a single test, so they are reset before the app starts; the
            // assembly attribute above keeps tests from running at the same time against them.
            GlobalVariables.AppSetting = null;
            GlobalVariables.LoginAuth = null;
            GlobalVariables.BusySync = false;
            StockCountViewModel.IsStockCounting = false;
            StockCountViewModel.IsPosted = false;
            StartApp();
        }

        /// <summary>
        /// Also called mid-test to act as a restart: the phone starts again on the same Folder with
        /// a new App, so what the app stored there is found again, as the auto-login test relies
        /// on.
        /// </summary>
        protected void StartApp()
        {
            Phone.Start(Folder, new[] { new BluetoothModel { DeviceName = "Scanner A" }, new BluetoothModel { DeviceName = "Scanner B" } });
            // Each time the login page appears, the bound URL is put into
            // GlobalSettings.ServerHost, so login talks to this test's server.
            Phone.PageShown += page =>
            {
                if (page is LoginAppPage)
                    GlobalSettings.ServerHost = Server.Urls.First();
            };
            Phone.Load(App = new App());
        }

        public void Dispose()
        {
            // Hooks are released first, so no diagnostic handler redirects requests once the test
            // is over.
            subscriptions.ForEach(s => s.Dispose());
            Server.StopAsync().Wait();
            // Only an IOException, such as a file still held open, is swallowed, so a locked file
            // does not fail the test.
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Polls every 20 ms and throws a TimeoutException naming what once the sleeps pass 20
        /// seconds; only sleep time is counted, so a slow condition stretches the real wait. A
        /// condition that turns true after 100 ms returns after about five sleeps.
        /// </summary>
        protected static void WaitFor(Func<bool> condition, string what)
        {
            for (var waited = 0; !condition(); waited += 20)
            {
                if (waited > 20000)
                    throw new TimeoutException("waited for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Matches by prefix, so callers may pass only the start of an alert; an alert already
        /// shown earlier in the test also satisfies it, which is why repeated alerts are counted
        /// instead.
        /// </summary>
        protected void WaitForAlert(string alert) => WaitFor(() => Phone.Alerts.Any(a => a.StartsWith(alert)), alert);

        protected static T Visible<T>() where T : Page
        {
            WaitFor(() => Phone.VisiblePage is T, typeof(T).Name);
            return (T)Phone.VisiblePage;
        }

        protected void Login(string user = "alice", string password = "alice123")
        {
            Phone.Type("username", user);
            Phone.Type("password", password);
            Phone.Tap("Login");
        }

        protected void LoginAndSync()
        {
            Login();
            // Waits for AboutPage so the sync icon is there before it is tapped, and returns only
            // after the Sync Done alert.
            Visible<AboutPage>();
            Phone.Tap("ic_cached_black_48dp");
            WaitForAlert("Sync Done");
        }

        /// <summary>Opens a menu entry as a person does: the menu, then the entry.</summary>
        protected static void Menu(string entry)
        {
            Phone.Menu();
            Phone.Tap(entry);
        }

        /// <summary>
        /// Labels of only the controls bound to a data row, such as the entries of the location
        /// list.
        /// </summary>
        protected string[] Rows() => Phone.Controls(out _).Where(c => c.Row != null).Select(c => c.Label).ToArray();

        /// <summary>
        /// Reads the file on each call, so it sees what the server has written since.
        /// </summary>
        protected JObject ServerData() => JObject.Parse(File.ReadAllText(DataFile));

        /// <summary>
        /// The sync tests expect the next sync to return the values written here.
        /// </summary>
        protected void SaveServerData(JObject data) => File.WriteAllText(DataFile, data.ToString());

        /// <summary>
        /// The app's nth request to this path from now on fails, as a dropped line would: it goes to
        /// a path that the server does not serve.
        /// </summary>
        protected void FailRequest(string path, int nth)
        {
            // seen counts matching requests from now on, so nth 2 lets the first request through
            // and redirects the second.
            var seen = 0;
            // AllListeners reports listeners that exist now and later; the HTTP handler listener
            // is subscribed when it appears, and both subscriptions go into subscriptions so
            // Dispose releases them.
            subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    subscriptions.Add(listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        // The Request event's payload is not a public type, so its Request
                        // property is read by reflection; rewriting RequestUri before sending
                        // points the request at an unserved path on the same host, so the app gets
                        // a failed response.
                        if (e.Key == "System.Net.Http.Request" && e.Value.GetType().GetProperty("Request").GetValue(e.Value) is HttpRequestMessage request
                            && request.RequestUri.AbsolutePath == path && ++seen == nth)
                            request.RequestUri = new Uri(request.RequestUri, "/Api/Unserved");
                    })));
            })));
        }

        /// <summary>
        /// Adapts a lambda to IObserver; errors and completion are ignored.
        /// </summary>
        class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next) => this.next = next;

            public void OnNext(T value) => next(value);

            public void OnError(Exception error) { }

            public void OnCompleted() { }
        }

        /// <summary>
        /// Returns the connection from the app's registered IDatabaseConnection, the store the
        /// phone app itself uses.
        /// </summary>
        protected static SQLite.Net.SQLiteConnection Database() => DependencyService.Get<IDatabaseConnection>().DbConnection();
    }
}
