using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.Services;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    /// <summary>
    /// Starts and stops the logging MainPage.ProcessRealTimeData does while vm.LogRealtimeData is
    /// set and this is the active real-time page, shows the logged frames and saves them as CSV.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataLoggerPage : ContentPage
    {
        public const string Header = "Time,RPM,MAP,TPS,Lambda,Water Temp,Air Temp,Battery,Injector,Timing";

        public DataLoggerPage(BaseViewModel vm)
        {
            try
            {
                InitializeComponent();
                BindingContext = vm;
                headerLabel.Text = Header;
                ShowEntries();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Logging only runs while this page is shown.
            SetLogging(false);
        }

        /// <summary>
        /// One frame as a CSV line, decoded as MainPage.ProcessRealTimeData decodes it; MAP uses
        /// the setup table's MapScale.
        /// </summary>
        public static string FrameLine(DataLogEntry entry, int mapScale)
        {
            byte[] d = entry.Data;
            CultureInfo c = CultureInfo.InvariantCulture;
            return string.Join(",",
                entry.Time.ToString("HH:mm:ss.fff", c),
                (d[0] * 100).ToString(c),
                Math.Round(d[1] / 255.0 * (mapScale / 10.0), 2).ToString(c),
                Math.Round(d[2] / 2.55).ToString(c),
                d[3].ToString(c),
                Math.Min(d[4] - 40, 140).ToString(c),
                Math.Min(d[5] - 40, 140).ToString(c),
                Math.Round(d[7] / 10.0, 1).ToString(c),
                Math.Round(d[8] / 10.0, 2).ToString(c),
                d[12].ToString(c));
        }

        /// <summary>
        /// The text the Save button writes: the header line, then one line per frame.
        /// </summary>
        public static string BuildLogText(IEnumerable<DataLogEntry> entries, int mapScale)
        {
            var text = new StringBuilder(Header).Append('\n');
            foreach (DataLogEntry entry in entries)
                text.Append(FrameLine(entry, mapScale)).Append('\n');
            return text.ToString();
        }

        static int MapScale => App.SharedConnectedDevice?.SetupTableData?.MapScale ?? 0;

        // The list is filled on the polling thread, so it is copied before it is read.
        DataLogEntry[] Entries => ((BaseViewModel)BindingContext).LoggedData?.ToArray() ?? new DataLogEntry[0];

        void ShowEntries()
        {
            DataLogEntry[] entries = Entries;
            countLabel.Text = entries.Length + " frames logged";
            entriesListView.ItemsSource = entries.Select(entry => FrameLine(entry, MapScale)).ToList();
        }

        void SetLogging(bool on)
        {
            try
            {
                ((BaseViewModel)BindingContext).LogRealtimeData = on;
                startButton.IsEnabled = !on;
                stopButton.IsEnabled = on;
                saveButton.IsEnabled = !on;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        void start_Clicked(object sender, EventArgs e)
        {
            ((BaseViewModel)BindingContext).LoggedData = new List<DataLogEntry>();
            SetLogging(true);
            ShowEntries();
            // The frame count is refreshed once a second while logging.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (!stopButton.IsEnabled)
                    return false;
                countLabel.Text = Entries.Length + " frames logged";
                return true;
            });
        }

        void stop_Clicked(object sender, EventArgs e)
        {
            SetLogging(false);
            ShowEntries();
        }

        async void save_Clicked(object sender, EventArgs e)
        {
            try
            {
                DataLogEntry[] entries = Entries;
                if (entries.Length == 0)
                {
                    await DisplayAlert("Data Logger", "Nothing has been logged yet.", "OK");
                    return;
                }

                string filename = "DataLog_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".csv";
                bool saved = DependencyService.Get<ILocalFileProvider>().SaveTextFile(BuildLogText(entries, MapScale), filename);
                await DisplayAlert("Data Logger", saved ? "The log was saved to Downloads as " + filename + "." : "The log could not be saved.", "OK");
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
                await DisplayAlert("Data Logger", "The log could not be saved.", "OK");
            }
        }
    }
}
