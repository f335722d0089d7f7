/*
 * Starts the app's portrait, single-top launcher activity. It swaps the splash theme for the main
 * one, initializes Xamarin.Forms and analytics, and loads the Prism App with an Android
 * initializer. Ads, cached image rendering and the shared face client are configured after that.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Hardware;
using Android.Locations;
using Android.Media;
using Android.OS;
using Android.Util;
using Xamarin.Forms;
using Myapp.Droid.Services;
using Myapp.Services;
using Android.Webkit;
using Android.Graphics;
using Android.Runtime;
using Android.Gms.Ads;
using Android.Content.Res;
using FFImageLoading.Forms.Droid;
using Prism.Ioc;
using Prism;
using Xamarin.Cognitive.Face;

namespace Myapp.Droid
{
    [Activity(Label = "Mirip Siapa", Icon = "@drawable/icon", Theme = "@style/splashscreen",ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These layout resources must be set before base.OnCreate, which reads them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            // Replaces the splash theme declared on the activity.
            SetTheme(Resource.Style.MainTheme);
            base.OnCreate(bundle);
            // Forms must be initialized before LoadApplication creates the App.
            Forms.Init(this, bundle);
            GAService_Android.GetGASInstance().Initialize_NativeGAS(this);
            LoadApplication(new App(new AndroidInitializer()));
            MobileAds.Initialize(this.ApplicationContext, "YOUR_ADMOB_APP_ID");

            CachedImageRenderer.Init(false);

            FaceClient.Shared.Endpoint = "https://southeastasia.api.cognitive.microsoft.com/face/v1.0";
            FaceClient.Shared.SubscriptionKey = "YOUR_FACE_API_SUBSCRIPTION_KEY";
        }
    }


    public class AndroidInitializer : IPlatformInitializer
    {
        /// <summary>
        /// The empty body adds no platform-specific registrations to the container.
        /// </summary>
        public void RegisterTypes(IContainerRegistry container)
        { }
    }
}
