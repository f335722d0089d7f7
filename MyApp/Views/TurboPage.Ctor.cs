/*
 * Fills the variable cam timing steppers from the shared limit and setup tables. buildPage is
 * queued on the main thread from the constructor and again on each "ReloadPage" message. That
 * subscription exists only while the page is shown: it is made in OnAppearing and dropped in
 * OnDisappearing, so a reload sent while the page is covered does not reach it. The flash-write
 * tap hands off to MainPage's callback.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using MyApp.Views.Features;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    // TurboPage's constructor, state and loading, which its handlers use and no file holds.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurboPage : ContentPage
    {
        bool loadCompleted;
        readonly Action FlashWriteCallback;
        readonly Action<byte, byte, byte> ThreePartWriteCallback;
        readonly Action ExitCallback;
        readonly Action OfflineModeCallback;

        public TurboPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                BindingContext = vm;
                Device.BeginInvokeOnMainThread(() => buildPage());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // Cleared before the queued rebuild and set again at the end of buildPage, so
                // loadCompleted stays false while the steppers are being refilled.
                loadCompleted = false;
                Device.BeginInvokeOnMainThread(() => buildPage());
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// RPM settings are stored in hundreds and TPS settings as 0-255 (shown as percent).
        /// </summary>
        public void buildPage()
        {
            try
            {
                LimitTable l = App.SharedConnectedDevice.LimitTableData;
                SetupTable s = App.SharedConnectedDevice.SetupTableData;
                // For example, a stored VVTICam2RPMHigh of 45 shows as 4500 in the stepper; the
                // limits are passed exactly as the limit table holds them, with no scaling.
                FeatureControls.SetStepper(vvtiCam2RPMHighNumericUpDown, l.VVTICam2RPMHighMin, l.VVTICam2RPMHighMax, s.VVTICam2RPMHigh * 100);
                FeatureControls.SetStepper(vvtiCam2RPMLowNumericUpDown, l.VVTICam2RPMLowMin, l.VVTICam2RPMLowMax, s.VVTICam2RPMLow * 100);
                // A stored 128 gives 128 / 2.55 = 50.196..., which rounds to 50 percent; 255 gives
                // 100.
                FeatureControls.SetStepper(vvtiCam2TPSNumericUpDown, l.VVTICam2TPSMin, l.VVTICam2TPSMax, Math.Round(s.VVTICam2TPS / 2.55));
                FeatureControls.SetStepper(vvtiIntakeRPMHighNumericUpDown, l.VVTIIntakeRPMHighMin, l.VVTIIntakeRPMHighMax, s.VVTIIntakeRPMHigh * 100);
                FeatureControls.SetStepper(vvtiIntakeRPMLowNumericUpDown, l.VVTIIntakeRPMLowMin, l.VVTIIntakeRPMLowMax, s.VVTIIntakeRPMLow * 100);
                FeatureControls.SetStepper(vvtiIntakeTPSNumericUpDown, l.VVTIIntakeTPSMin, l.VVTIIntakeTPSMax, Math.Round(s.VVTIIntakeTPS / 2.55));
                // Set only after every stepper is filled; an exception on any earlier line leaves
                // it false.
                loadCompleted = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
