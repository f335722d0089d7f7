// Stands in for Xamarin.Forms.Platform.Android (Forms.Init, FormsAppCompatActivity): a headless Xamarin.Forms
// platform with one UI thread, a 1280x800 landscape screen, Application.Properties kept in the file given by the
// setting APP_PROPERTIES_FILE, and alerts/action sheets/prompts handed to the screen through HeadlessScreen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            if (IsInitialized) return;
            // Android's runtime carries the Windows code pages (the app reads map files as Windows-1252).
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            MessagingCenter.Subscribe<Page, AlertArguments>(HeadlessScreen.Subscriber, Page.AlertSignalName, (p, a) => HeadlessScreen.Alert?.Invoke(p, a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(HeadlessScreen.Subscriber, Page.ActionSheetSignalName, (p, a) => HeadlessScreen.ActionSheet?.Invoke(p, a));
            MessagingCenter.Subscribe<Page, PromptArguments>(HeadlessScreen.Subscriber, Page.PromptSignalName, (p, a) => HeadlessScreen.Prompt?.Invoke(p, a));
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The link between the headless platform and the screen (the host sets these).</summary>
    public static class HeadlessScreen
    {
        internal static readonly object Subscriber = new object();
        public static Action<Page, AlertArguments> Alert { get; set; }
        public static Action<Page, ActionSheetArguments> ActionSheet { get; set; }
        public static Action<Page, PromptArguments> Prompt { get; set; }
        public static UiThread UiThread { get; } = new UiThread();
        public static Size ScreenSize { get; } = new Size(1280, 800);
    }

    /// <summary>The one UI thread: runs posted work in order; awaits on it resume on it.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        long done;

        internal UiThread()
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action work in queue.GetConsumingEnumerable())
                {
                    // An exception from posted work is logged and the loop goes on to the next
                    // item, whereas on Android an uncaught exception on the main thread ends the
                    // app.
                    try { work(); }
                    catch (Exception e) { Console.Error.WriteLine("FATAL EXCEPTION on the UI thread: " + e); }
                    Interlocked.Increment(ref done);
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;
        public long Done => Interlocked.Read(ref done);
        public override void Post(SendOrPostCallback d, object state) { queue.Add(() => d(state)); }
        public override void Send(SendOrPostCallback d, object state) { Invoke(() => d(state)); }
        public void Post(Action work) { queue.Add(work); }

        /// <summary>Runs work on the UI thread and waits for it.</summary>
        public void Invoke(Action work)
        {
            if (IsCurrent) { work(); return; }
            Exception error = null;
            using (ManualResetEventSlim ran = new ManualResetEventSlim())
            {
                queue.Add(() => { try { work(); } catch (Exception e) { error = e; } finally { ran.Set(); } });
                ran.Wait();
            }
            if (error != null) throw new TargetInvocationException(error);
        }

        /// <summary>Waits until the UI thread has had nothing new to run for the given quiet time.</summary>
        public void WaitIdle(int quietMs = 60, int maxMs = 3000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(maxMs);
            long before;
            do
            {
                before = Done;
                Invoke(() => { });
                Thread.Sleep(quietMs);
            } while (Done != before + 1 && DateTime.UtcNow < end);
        }
    }

    class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !HeadlessScreen.UiThread.IsCurrent;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) { HeadlessScreen.UiThread.Post(action); }
        public Ticker CreateTicker() { return new HeadlessTicker(); }
        public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }
        public string GetHash(string input) { return GetMD5Hash(input); }
        public string GetMD5Hash(string input) { return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant(); }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) { return Color.Default; }
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { return new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken); }
        /// <summary>
        /// Throws, unlike Xamarin.Forms on Android, which gives an isolated storage file for the
        /// app.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() { throw new NotSupportedException(); }
        /// <summary>
        /// Only writes the URI to standard error, whereas Android starts an activity to open it.
        /// </summary>
        public void OpenUriAction(Uri uri) { Console.Error.WriteLine("open " + uri); }
        public void QuitApplication() { System.Environment.Exit(0); }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Measures no real view: labels, buttons, entries and pickers come out at most 200
            // wide and 40 tall, all other views 200 by 20, each clipped to the constraints, unlike
            // Android, which measures the native control.
            double h = view is Label || view is Button || view is Entry || view is Picker ? 40 : 20;
            return new SizeRequest(new Size(Math.Min(200, widthConstraint), Math.Min(h, heightConstraint)));
        }
    }

    class HeadlessTicker : Ticker
    {
        Timer timer;
        protected override void EnableTimer() { timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16); }
        protected override void DisableTimer() { timer?.Dispose(); timer = null; }
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo() { CurrentOrientation = DeviceOrientation.Landscape; }
        public override Size PixelScreenSize => HeadlessScreen.ScreenSize;
        public override Size ScaledScreenSize => HeadlessScreen.ScreenSize;
        public override double ScalingFactor => 1;
    }

    class HeadlessResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
    }

    /// <summary>Application.Properties as a JSON file of {key: [type, invariant text]}.</summary>
    class PropertiesFile : IDeserializer
    {
        static string FilePath => System.Environment.GetEnvironmentVariable("APP_PROPERTIES_FILE") ?? "app.properties.json";
        static readonly object gate = new object();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            lock (gate)
                if (File.Exists(FilePath))
                    foreach (KeyValuePair<string, string[]> p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                        result[p.Key] = Convert.ChangeType(p.Value[1], Type.GetType(p.Value[0]), CultureInfo.InvariantCulture);
            return Task.FromResult(result);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // Null values are dropped, and a value comes back only if Convert.ChangeType can
            // rebuild its type from invariant text, unlike Xamarin.Forms, which keeps properties
            // with DataContractSerializer.
            Dictionary<string, string[]> data = properties.Where(p => p.Value != null)
                .ToDictionary(p => p.Key, p => new[] { p.Value.GetType().FullName, Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
            lock (gate)
                File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
            return Task.CompletedTask;
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>Makes the application current and its pages live (platform-enabled), then starts it.</summary>
        protected void LoadApplication(Xamarin.Forms.Application application)
        {
            // Creates no Android renderers; instead every page and descendant, now and when added
            // later, gets IsPlatformEnabled so layout and page events still run.
            Xamarin.Forms.Application.Current = application;
            application.DescendantAdded += (s, e) => Enable(e.Element);
            if (application.MainPage != null) Enable(application.MainPage);
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(application.MainPage) && application.MainPage != null) Enable(application.MainPage); };
            application.SendStart();
        }

        static void Enable(Element element)
        {
            if (element is VisualElement v) v.IsPlatformEnabled = true;
            foreach (Element child in ((IElementController)element).LogicalChildren) Enable(child);
        }
    }
}
