// Stand-in for the phone: what Xamarin.Forms' Android platform does for the app. It gives
// Xamarin.Forms its platform services (main-thread calls run at once on the caller's thread,
// timers, named sizes, assemblies) and system resources, marks pages platform-enabled as they
// are shown, and prints and answers DisplayAlert and DisplayActionSheet: from the answers queued
// with Answer, else accept or the first button.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static partial class Phone
    {
        static readonly Queue<string> answers = new Queue<string>();
        static readonly List<string> alerts = new List<string>();
        static Application app;

        /// <summary>A page shown as MainPage or pushed under it.</summary>
        public static event Action<Page> PageShown;

        /// <summary>Each alert and action sheet shown so far, as "title: message".</summary>
        public static IReadOnlyList<string> Alerts
        {
            get { lock (alerts) return alerts.ToList(); }
        }

        /// <summary>
        /// Sets the phone going: the app's files (database and settings) in folder, and these
        /// Bluetooth devices paired.
        /// </summary>
        public static void Start(string folder, IEnumerable<BluetoothModel> pairedDevices)
        {
            Directory.CreateDirectory(folder);
            lock (answers) answers.Clear();
            lock (alerts) alerts.Clear();
            PageShown = null;
            Device.PlatformServices = new PlatformServices();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDatabaseConnection>(new DatabaseConnection(folder));
            DependencyService.RegisterSingleton<IBth>(new Bluetooth(pairedDevices));
            Plugin.Settings.CrossSettings.Folder = folder;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName, OnActionSheet);
        }

        /// <summary>Shows the app, as the Android head's LoadApplication does.</summary>
        public static void Load(Application application)
        {
            app = application;
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(app.MainPage);
            };
            app.DescendantAdded += (sender, e) =>
            {
                if (e.Element is Page page)
                    Show(page);
            };
            Show(app.MainPage);
        }

        /// <summary>Queues the answer to the next alert or action sheet: a button's text.</summary>
        public static void Answer(string buttonText)
        {
            lock (answers) answers.Enqueue(buttonText);
        }

        static void Show(Page page)
        {
            if (page == null)
                return;
            MarkPlatformEnabled(page);
            Console.WriteLine("[phone] page " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\""));
            PageShown?.Invoke(page);
        }

        static void MarkPlatformEnabled(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<Page>())
                MarkPlatformEnabled(child);
        }

        static string NextAnswer()
        {
            lock (answers) return answers.Count > 0 ? answers.Dequeue() : null;
        }

        static void Log(string line)
        {
            lock (alerts) alerts.Add(line);
        }

        static void OnAlert(Page sender, AlertArguments args)
        {
            var answer = NextAnswer() ?? args.Accept ?? args.Cancel;
            Log(args.Title + ": " + args.Message);
            Console.WriteLine("[phone] alert \"" + args.Title + "\" " + args.Message + " [" + string.Join("/", new[] { args.Accept, args.Cancel }.Where(b => b != null)) + "] -> " + answer);
            args.SetResult(answer != null && answer == args.Accept);
        }

        static void OnActionSheet(Page sender, ActionSheetArguments args)
        {
            var buttons = args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToList();
            var answer = NextAnswer() ?? buttons.FirstOrDefault();
            Log(args.Title + ": " + string.Join("/", buttons));
            Console.WriteLine("[phone] action sheet \"" + args.Title + "\" [" + string.Join("/", buttons) + "] -> " + answer);
            args.SetResult(answer);
        }

        class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Gives an empty dictionary here, unlike the Android platform, whose system resources
            /// carry the Device.Styles entries such as BodyStyle and TitleStyle.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformTicker : Ticker
        {
            Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        class PlatformServices : IPlatformServices
        {
            /// <summary>
            /// Always false in this stub, where Android answers whether the caller is off the main
            /// thread.
            /// </summary>
            public bool IsInvokeRequired => false;

            /// <summary>
            /// Always Light here, where Android reports the device's current light or dark setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => action();

            public Ticker CreateTicker() => new PlatformTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Large: case NamedSize.Subtitle: return 20;
                    case NamedSize.Header: case NamedSize.Title: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }

            /// <summary>
            /// Throws in this stub, where Android gives the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the phone stand-in");

            /// <summary>
            /// Only prints the URI, where Android starts an activity to open it.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("[phone] open " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null, interval, interval);
            }

            public void QuitApplication() => Console.WriteLine("[phone] quit");

            /// <summary>
            /// Every view measures as zero size here, where Android measures the native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        }
    }
}
