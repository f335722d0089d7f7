/*
 * Boots the app: the constructor stores MaxPollErrorCount as 1 only if no value is persisted yet,
 * then shows AppShell, and OnStart starts App Center analytics and crash reporting.
 */
using MyApp.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MyApp
{
    public partial class App : Application
    {
        public static ConnectedDevice SharedConnectedDevice { get; set; }

        public App()
        {
            InitializeComponent();

            // Checking first keeps a value saved in an earlier run, and keeps Add from throwing on
            // a duplicate key.
            if (!Application.Current.Properties.ContainsKey("MaxPollErrorCount"))
            {
                Application.Current.Properties.Add("MaxPollErrorCount", 1);
                Application.Current.SavePropertiesAsync();
            }
            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
            Microsoft.AppCenter.AppCenter.Start("android={APP_CENTER_SECRET};",
                   typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
