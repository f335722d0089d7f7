/*
 * Hosts the Xamarin.Forms app in a single Android activity. Before the base activity is created,
 * font scale and display density are fixed so text and layout stay at fixed sizes, and the
 * Resources override keeps handing out default-configured resources afterwards. OnCreate then
 * initialises Xamarin.Essentials and Forms, registers the services, keeps the screen on and loads
 * App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using MyApp.Droid;
using MyApp.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Android.Util.DisplayMetrics;


namespace MyApp.Droid
{
    /// <summary>
    /// Because these configuration changes are declared, rotation, resizing and UI mode switches
    /// are handled by the running activity instead of recreating it, so OnCreate and
    /// LoadApplication do not run again.
    /// </summary>
    [Activity(Label = "ECU V1.1", Icon = "@mipmap/ic_launcher",
        Theme = "@style/MainTheme", MainLauncher = true,
         ConfigurationChanges = ConfigChanges.ScreenSize
         | ConfigChanges.Orientation | ConfigChanges.ScreenLayout
         | ConfigChanges.UiMode | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // This runs before base.OnCreate, so the fixed metrics are set before the base
            // activity and Forms initialise.
            InitFontScale();
            base.OnCreate(savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // The services are registered before LoadApplication, so they can already be resolved
            // when App is constructed.
            DependencyService.Register<IConnectionService, ConnectionService>();
            DependencyService.Register<IPortalService, PortalService>();

            Xamarin.Essentials.DeviceDisplay.KeepScreenOn = true;
            LoadApplication(new App());
        }

        public void InitFontScale()
        {
            Android.Content.Res.Configuration configuration = Resources.Configuration;
            configuration.FontScale = 1;//0.85f = 85% - We prvent display font to be change if you have change it in settings
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            // Density comes from the device's stable DPI. With a stable value of 420, Density is 1
            // * 420 / 160 = 2.625. ScaledDensity is given the same value, so text scales like
            // every other dimension.
            metrics.Density = configuration.FontScale * (DensityDeviceStable / 160f);
            metrics.ScaledDensity = metrics.Density;
            configuration.DensityDpi = (int)DensityDeviceStable;
            metrics.DensityDpi = (DisplayMetricsDensity)DensityDeviceStable;
            BaseContext.ApplicationContext.CreateConfigurationContext(configuration);
            BaseContext.Resources.DisplayMetrics.SetTo(metrics);
        }

        public override Android.Content.Res.Resources Resources
        {
            get
            {
                Android.Content.Res.Resources res = base.Resources;
                Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
                config.SetToDefaults();
                // At 25 or above, a new configuration context built from defaults supplies the
                // resources. Otherwise the existing resources are updated in place with the
                // default configuration and their current metrics.
                if (DeviceInfo.Version.Major >= 25)
                {
                    return CreateConfigurationContext(config).Resources;
                }
                res.UpdateConfiguration(config, res.DisplayMetrics);
                return res;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding the result lets awaited Permissions.RequestAsync calls, such as the
            // Bluetooth request, complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
