/*
 * A page that fills a picker with tuning-mode names and turns each tap or selection into a
 * Xamarin.Forms MessagingCenter message named by a BluetoothService constant. A view element from
 * the page goes along as the sender. Because MessagingCenter matches on both the message name and
 * the sender's type, anything subscribing to these messages must use the same sender type.
 */
using System;
using Infragistics.XamarinForms.Controls.Charts;
using MyApp.Services;
using ReCarBatteryApp.Services;
using ReCarBatteryApp.ViewModels.Menu.AdvanceViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CruiseTimingGraphPage : ContentPage
    {
        private string TitleText;

        public CruiseTimingGraphPage()
        {
            // Runs first because it creates tuningModePicker and the other named elements that the
            // code below and the handlers use.
            InitializeComponent();

            // The picker shows each mode's InternalName string, so a selection yields that string
            // rather than the TuningMode object.
            string[] tuningModes = { TuningMode.EasyTuneOff.InternalName, TuningMode.TuneAll.InternalName,
                TuningMode.TuneAllL.InternalName, TuningMode.TuneAllR.InternalName, TuningMode.Initialise.InternalName};
            tuningModePicker.ItemsSource = tuningModes;
        }

        void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(title, BluetoothService.initialiseGraphLabel);
        }

        void showHideImage_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(showHideImage, BluetoothService.showHideLabel);
        }

        void flashWrite_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(connectionStatusImage, BluetoothService.flashWriteLabel);
        }

        void lowPressure_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(manifoldPressureLowImage, BluetoothService.lowPressureLabel);
        }

        void highPressure_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(manifoldPressureHighImage, BluetoothService.highPressureLabel);
        }

        void tuneMenu_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(manifoldPressureHighImage, BluetoothService.tuneShowMenuLabel);
        }

        void tuningModePicker_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Sends the selected InternalName as the message argument, so a subscriber needs the
            // three-type-argument form with string as the argument type.
            MessagingCenter.Send(tuningModePicker, BluetoothService.tuningModeChanged, tuningModePicker.SelectedItem.ToString());
        }

        void tuneUp_Tapped(object sender, EventArgs e)
        {
            // All four direction handlers share horizontalGridView as sender and differ only by
            // message name.
            MessagingCenter.Send(horizontalGridView, BluetoothService.tuneUp);
        }

        void tuneDown_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(horizontalGridView, BluetoothService.tuneDown);
        }

        void tuneLeft_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(horizontalGridView, BluetoothService.tuneLeft);
        }

        void tuneRight_Tapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(horizontalGridView, BluetoothService.tuneRight);
        }
    }
}
