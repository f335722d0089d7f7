using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    // FuelPage's constructor, state and the two layout methods its buildPage calls and no file holds.
    // The first commit has no change handlers for this page, so it only shows the unit's settings.
    public partial class FuelPage : ContentPage
    {
        bool loadCompleted;
        readonly Action FlashWriteCallback;
        readonly Action ExitCallback;
        readonly Action OfflineModeCallback;

        public FuelPage(Action flashWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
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
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) => Device.BeginInvokeOnMainThread(() => buildPage()));
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        void OfflineMode_Clicked(object sender, EventArgs e)
        {
            OfflineModeCallback();
        }

        void ExitThread_Clicked(object sender, EventArgs e)
        {
            ExitCallback();
        }

        /// <summary>
        /// Pump type 0 none, 1 MAP, 2 TPS, 3 both: shows the settings of the chosen pump.
        /// </summary>
        void SetAcceleratorPump()
        {
            short type = acceleratorPumpTypeComboBox.IsVisible && acceleratorPumpTypeComboBox.SelectedItem is PickerControlItem item ? item.ID : (short)0;
            acceleratorPumpMAPGroupBox.IsVisible = type == 1 || type == 3;
            acceleratorPumpTPSGroupBox.IsVisible = type == 2 || type == 3;
        }

        /// <summary>
        /// Shows the trim rows of the first count injectors.
        /// </summary>
        void SetInjectorTrimUI(int count)
        {
            Stepper[] trims = { injectorTrimInj1CountNumericUpDown, injectorTrimInj2CountNumericUpDown, injectorTrimInj3CountNumericUpDown, injectorTrimInj4CountNumericUpDown,
                injectorTrimInj5CountNumericUpDown, injectorTrimInj6CountNumericUpDown, injectorTrimInj7CountNumericUpDown, injectorTrimInj8CountNumericUpDown };
            for (int i = 0; i < trims.Length; i++)
                trims[i].IsVisible = i < count;
        }
    }
}
