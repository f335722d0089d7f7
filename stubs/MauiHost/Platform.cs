// Stands in for the MAUI platform of the measurement-sheet app (Android/Windows): its UI thread and dispatcher,
// FileSystem.AppDataDirectory (the folder given by SHEET_DATA_DIR), DeviceInfo, DeviceDisplay (1280x800 landscape),
// the window and view handlers (focus only) and the dialogs, which the Screen answers.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;

namespace MauiHost;

// One UI thread running posted work in order; it is also the thread's SynchronizationContext, so awaits come back to it.
public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int pending;

    public UiThread()
    {
        thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Crashed?.Invoke(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public event Action<Exception> Crashed;
    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Idle => Volatile.Read(ref pending) == 0;

    public bool Dispatch(Action action)
    {
        Interlocked.Increment(ref pending);
        queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    /// <summary>
    /// Creating a timer always throws NotSupportedException here, where MAUI dispatchers return a
    /// timer that ticks on their thread.
    /// </summary>
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    public IDispatcher GetForCurrentThread() => IsDispatchRequired ? null : this;
    public override void Post(SendOrPostCallback d, object state) => Dispatch(() => d(state));

    // Runs the work on the UI thread, then waits until all work it posted has run (at most 10 s).
    public void Invoke(Action work)
    {
        var done = new TaskCompletionSource();
        Dispatch(() => { try { work(); done.SetResult(); } catch (Exception e) { done.SetException(e); } });
        done.Task.GetAwaiter().GetResult();
        WaitIdle(TimeSpan.FromSeconds(10));
    }

    public void WaitIdle(TimeSpan limit)
    {
        var end = DateTime.UtcNow + limit;
        while (!Idle && DateTime.UtcNow < end)
            Thread.Sleep(5);
    }
}

sealed class HostFileSystem : IFileSystem
{
    public string AppDataDirectory
    {
        get
        {
            var dir = Environment.GetEnvironmentVariable("SHEET_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sheet");
            return Directory.CreateDirectory(dir).FullName;
        }
    }

    public string CacheDirectory => Path.GetTempPath();
    /// <summary>
    /// Both package-file calls throw here, where MAUI opens and checks files bundled with the app.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
    public Task<bool> AppPackageFileExistsAsync(string filename) => throw new NotSupportedException();
}

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => Environment.MachineName;
    public string Manufacturer => Environment.OSVersion.Platform.ToString();
    public string Name => Environment.MachineName;
    public string VersionString => Environment.OSVersion.VersionString;
    public Version Version => Environment.OSVersion.Version;
    /// <summary>
    /// Platform and idiom are fixed: a Linux tablet is reported whatever machine runs this, where
    /// MAUI reports the real device.
    /// </summary>
    public DevicePlatform Platform => DevicePlatform.Create("Linux");
    public DeviceIdiom Idiom => DeviceIdiom.Tablet;
    public DeviceType DeviceType => DeviceType.Virtual;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    /// <summary>
    /// The display is always 1280x800 landscape at density 1; KeepScreenOn is only stored and
    /// MainDisplayInfoChanged is never raised.
    /// </summary>
    public DisplayInfo MainDisplayInfo => new DisplayInfo(Platform.Width, Platform.Height, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0);
    public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
}

// The window's handler: it gives the window a MauiContext, which makes the window's alert manager subscribe.
sealed class HostWindowHandler : ElementHandler<IWindow, object>
{
    public HostWindowHandler() : base(new PropertyMapper<IWindow, HostWindowHandler>()) { }
    protected override object CreatePlatformElement() => new object();
}

// A view's handler: no native view; a focus request moves the focus to the view.
sealed class HostViewHandler : ViewHandler<IView, object>
{
    static readonly CommandMapper<IView, HostViewHandler> Commands = new() { [nameof(IView.Focus)] = Focus };
    public static IView Focused;

    public HostViewHandler() : base(new PropertyMapper<IView, HostViewHandler>(), Commands) { }
    protected override object CreatePlatformView() => new object();
    /// <summary>
    /// The desired size is always zero and arranging does nothing, unlike handlers over a native
    /// view, which measure and place that view.
    /// </summary>
    public override Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public override void PlatformArrange(Rect frame) { }

    static void Focus(HostViewHandler handler, IView view, object arg)
    {
        if (Focused != null && Focused != view)
            Focused.IsFocused = false;
        Focused = view;
        view.IsFocused = true;
        if (arg is FocusRequest request)
            request.TrySetResult(true);
    }
}

static class Platform
{
    public const double Width = 1280, Height = 800;
    public static readonly UiThread Ui = new();

    static Platform()
    {
        DispatcherProvider.SetCurrent(Ui);
        SetCurrent(typeof(FileSystem), new HostFileSystem());
        SetCurrent(typeof(DeviceInfo), new HostDeviceInfo());
        SetCurrent(typeof(DeviceDisplay), new HostDeviceDisplay());
    }

    static void SetCurrent(Type api, object implementation) =>
        api.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, new[] { implementation });
}
