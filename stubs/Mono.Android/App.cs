// Stands in for Android.App, Android.Content, Android.Content.PM, Android.Content.Res, Android.OS, Android.Util,
// Android.Runtime, Android.Annotation and Android.Manifest (Mono.Android): the members 008/009 call.
using System;
using System.Reflection;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Annotation
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TargetApiAttribute : Attribute { public int Value { get; set; } }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
        }
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { P = 28 }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public int VersionCode { get; internal set; }
        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        /// <summary>
        /// Flags are ignored, and the info comes from the launched activity's assembly version, not
        /// an installed manifest. Version 2.3.4 gives VersionCode 5 and VersionName "2.3"; a
        /// two-part version has Build -1, which gives VersionCode 1.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            Assembly app = Android.App.Application.EntryAssembly;
            if (app == null || packageName != Android.App.Application.Context.PackageName)
                throw new NameNotFoundException(packageName);
            Version v = app.GetName().Version ?? new Version(1, 0);
            return new PackageInfo { PackageName = packageName, VersionCode = Math.Max(v.Build, 0) + 1, VersionName = v.Major + "." + v.Minor };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Util
{
    public enum DisplayMetricsDensity { Default = 160, Medium = 160, Xhigh = 320 }

    public class DisplayMetrics
    {
        public static int DensityDeviceStable => 160;
        public float Density { get; set; } = 1;
        public float ScaledDensity { get; set; } = 1;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Default;
        public int WidthPixels { get; set; } = 1280;
        public int HeightPixels { get; set; } = 800;

        public void SetTo(DisplayMetrics o)
        {
            Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi;
            WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels;
        }
    }
}

namespace Android.Views
{
    public class Display
    {
        /// <summary>
        /// Always gives the stub's defaults of 1280x800 pixels, 160 dpi and density 1, not the
        /// metrics of a real screen.
        /// </summary>
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) { outMetrics.SetTo(new Android.Util.DisplayMetrics()); }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManager : IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public float FontScale { get; set; } = 1;
        public int DensityDpi { get; set; } = 160;
        public void SetToDefaults() { FontScale = 1; DensityDpi = 0; }
        internal Configuration Copy() { return (Configuration)MemberwiseClone(); }
    }

    public class Resources
    {
        public Resources(Configuration configuration, Android.Util.DisplayMetrics metrics) { Configuration = configuration; DisplayMetrics = metrics; }
        public Configuration Configuration { get; private set; }
        public Android.Util.DisplayMetrics DisplayMetrics { get; }

        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            Configuration c = config.Copy();
            if (c.DensityDpi == 0) c.DensityDpi = Configuration.DensityDpi;
            Configuration = c;
            if (metrics != null && metrics != DisplayMetrics) DisplayMetrics.SetTo(metrics);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        Android.Content.Res.Resources resources;
        internal Context(Context application) { appContext = application; }
        readonly Context appContext;

        public virtual Context ApplicationContext => appContext ?? this;
        public virtual Context BaseContext => this;
        /// <summary>
        /// The package name is the lower-cased name of the entry assembly, or "android" before any
        /// activity exists, not the package from a manifest.
        /// </summary>
        public virtual string PackageName => ApplicationContext == this ? Android.App.Application.PackageNameOf() : ApplicationContext.PackageName;
        public virtual Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();
        public virtual ContentResolver ContentResolver => ApplicationContext == this ? contentResolver ??= new ContentResolver() : ApplicationContext.ContentResolver;
        ContentResolver contentResolver;

        public virtual Android.Content.Res.Resources Resources
            => resources ??= new Android.Content.Res.Resources(new Android.Content.Res.Configuration(), new Android.Util.DisplayMetrics());

        public virtual Context CreateConfigurationContext(Android.Content.Res.Configuration overrideConfiguration)
        {
            Context c = new Context(ApplicationContext);
            c.resources = new Android.Content.Res.Resources(overrideConfiguration.Copy(), new Android.Util.DisplayMetrics());
            c.resources.DisplayMetrics.SetTo(Resources.DisplayMetrics);
            return c;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Android.Content.Context
    {
        static readonly Application context = new Application();
        Application() : base(null) { }

        /// <summary>The application's context; its package is the assembly of the launched activity.</summary>
        public static Android.Content.Context Context => context;
        internal static Assembly EntryAssembly { get; set; }
        internal static string PackageNameOf() => EntryAssembly == null ? "android" : EntryAssembly.GetName().Name.ToLowerInvariant();
    }

    public class Activity : Android.Content.Context
    {
        readonly Android.Content.Context baseContext = Application.Context.CreateConfigurationContext(new Android.Content.Res.Configuration());

        public Activity() : base(Application.Context) { Application.EntryAssembly ??= GetType().Assembly; }

        public override Android.Content.Context BaseContext => baseContext;
        public override Android.Content.Res.Resources Resources => baseContext.Resources;
        public Android.Views.IWindowManager WindowManager { get; } = new Android.Views.WindowManager();

        /// <summary>
        /// Set only by FinishAffinity, which does nothing else: no activity is destroyed and no
        /// lifecycle callback runs, as would happen on Android.
        /// </summary>
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        /// <summary>Finishes this activity and the ones below it: the app's task ends.</summary>
        public void FinishAffinity() { IsFinishing = true; }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        /// <summary>What Android does when it starts an activity: OnCreate with the saved state.</summary>
        public void PerformCreate(Android.OS.Bundle savedInstanceState) { OnCreate(savedInstanceState); }
    }
}
