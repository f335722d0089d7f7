// Stands in for Xamarin.Essentials on Android (its netstandard build throws for every platform call).
// Browser, Launcher and Share print what they would open or share; FilePicker asks the screen through Handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public static class DeviceInfo
    {
        // The Android release, from the setting ANDROID_VERSION (default 13.0).
        public static Version Version
        {
            get
            {
                string v = System.Environment.GetEnvironmentVariable("ANDROID_VERSION") ?? "13.0";
                return Version.Parse(v.Contains('.') ? v : v + ".0");
            }
        }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// KeepScreenOn only stores the value in this stub; Xamarin.Essentials on Android sets or
        /// clears the keep-screen-on flag of the current activity's window.
        /// </summary>
        public static bool KeepScreenOn { get; set; }
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }

    // The user taps Allow on every request; a runtime permission is denied until it has been requested once.
    public static class Permissions
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().ShouldShowRationale();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
            public abstract bool ShouldShowRationale();
        }

        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];

            /// <summary>
            /// Unlike Xamarin.Essentials, neither check nor request looks at the app manifest; the
            /// library throws a PermissionException for a permission the manifest does not declare.
            /// </summary>
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                lock (granted)
                    return Task.FromResult(RequiredPermissions.All(p => !p.isRuntime || granted.Contains(p.androidPermission))
                        ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public override Task<PermissionStatus> RequestAsync()
            {
                lock (granted)
                    foreach (var p in RequiredPermissions)
                        granted.Add(p.androidPermission);
                return CheckStatusAsync();
            }

            // Only after a denial; this user never denies.
            public override bool ShouldShowRationale() => false;
        }

        public class StorageWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.WRITE_EXTERNAL_STORAGE", true) };
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine($"Browser: opened {uri}");
            return Task.CompletedTask;
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
        public string FileName => Path.GetFileName(FullPath);
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            Console.WriteLine($"Launcher: opened file {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"Share: file {request.File.FullPath} \"{request.Title}\"");
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"Share: link {request.Uri} \"{request.Title}\"");
            return Task.CompletedTask;
        }
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public static class FilePicker
    {
        // Set by the screen host; with none, every pick ends as cancelled (null).
        public static Func<PickOptions, Task<FileResult>> Handler { get; set; }

        public static Task<FileResult> PickAsync(PickOptions options = null) =>
            Handler == null ? Task.FromResult<FileResult>(null) : Handler(options);
    }

    // Permission requests are answered at once here, so Init only keeps the activity.
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Both arguments are ignored here; in Xamarin.Essentials this call passes Android's answer
        /// on to the RequestAsync still waiting for it.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
