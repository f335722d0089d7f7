/*
 * Drives one RPM progress bar from the shared view model and passes exit, offline-mode and
 * settings taps on to the caller. The page listens to the view model's property changes only
 * between OnAppearing and OnDisappearing. Each RPM change queues UpdateDash on the main thread,
 * which resizes and recolours the bar. The settings page receives the same two callbacks plus
 * UpdateDash, so it can redraw this gauge after its edits.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    /// <summary>
    /// Live gauges for the values MainPage.ProcessRealTimeData puts on the view model while this
    /// is the active real-time page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        Action ExitCallback;
        Action OfflineModeCallback;

        public DashboardPage(BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                BindingContext = vm;
                // Drawn once here so the bar shows the current value before any RPM change is
                // raised.
                UpdateDash();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((BaseViewModel)BindingContext).PropertyChanged += Vm_PropertyChanged;
            // Redrawn on every appearance because changes raised while the page was hidden were
            // not received.
            UpdateDash();
        }

        protected override void OnDisappearing()
        {
            // With the unsubscribe below, a hidden page stops redrawing, and the view model no
            // longer references this page through the handler.
            base.OnDisappearing();
            ((BaseViewModel)BindingContext).PropertyChanged -= Vm_PropertyChanged;
        }

        void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Frames arrive on the polling thread.
            if (e.PropertyName == "RPM")
                Device.BeginInvokeOnMainThread(UpdateDash);
        }

        /// <summary>
        /// RPM (hundreds) against the dashboard settings, also in hundreds: the bar is full at
        /// MaxDashboardRPM, orange from RedlineRPMStart and red from RedlineRPMEnd.
        /// </summary>
        void UpdateDash()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;
                // With RPM 45 and MaxDashboardRPM 60 the bar is 0.75 full; above the maximum it
                // stays at 1, and a maximum of 0 or less gives an empty bar instead of a division
                // by zero.
                rpmProgressBar.Progress = vm.MaxDashboardRPM > 0 ? Math.Min(1.0, (double)vm.RPM / vm.MaxDashboardRPM) : 0;
                // Red is checked first: with RedlineRPMStart 50 and RedlineRPMEnd 55, RPM 52 is
                // orange and RPM 55 is red.
                rpmProgressBar.ProgressColor = vm.RPM >= vm.RedlineRPMEnd ? Color.Red : vm.RPM >= vm.RedlineRPMStart ? Color.Orange : Color.LimeGreen;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        async void settings_Tapped(object sender, EventArgs e)
        {
            try
            {
                // UpdateDash is passed along so the settings page can redraw this bar against its
                // new limits.
                await Navigation.PushAsync(new DashboardSettingsPage((BaseViewModel)BindingContext, ExitCallback, OfflineModeCallback, UpdateDash));
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }
    }
}
