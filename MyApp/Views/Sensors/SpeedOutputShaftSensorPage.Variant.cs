// Members of another version of SpeedOutputShaftSensorPage, moved out of SpeedOutputShaftSensorPage.Layout.xaml.cs: they use members that exist
// nowhere here (SpeedOutputShaftSensorViewModel and handlers that repeat the built copy). The built class replaces them; this file stays out of the build (see the README).
namespace MyApp.Views.Sensors
{
    public partial class SpeedOutputShaftSensorPage
    {

        void activeSensorsSpeedCheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            bool state = activeSensorsSpeedCheckBox.IsChecked;
            
            changeActiveSensorsSpeed();
            if(state)
                DisplayAlert("Speed Sensor", "Speed Output Shaft Sensor On.", "OK");
            else
                DisplayAlert("Speed Sensor", "Speed Output Shaft Sensor Off.", "OK");
            
        }

        void speedOutputShaftSensorPulsesRevolutionNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            // The stepper runs from 0 to 255 in steps of 1, so the cast gives a whole number in
            // that range, for example 12.0 becomes 12.
            var value = (int) e.NewValue;
            changeSpeedOutputShaftSensorValue(value);
        }

        void activeSensorsSpeedButton_Tapped(System.Object sender, System.EventArgs e)
        {
            ShowCalibration(true);
        }
        void flashWrite_Tapped(System.Object sender, System.EventArgs e)
        {
            var result = MyApp.Logic.ReadWriteFlashService.invokeService();
            DisplayAlert("Converter Communication", result.Result, "OK");
        }


        ///Speed Sensor Calibration
        void closeSpeedCalibration_Tapped(System.Object sender, System.EventArgs e)
        {
            ShowCalibration(false);
        }
        void doneSpeedCalibration_Tapped(System.Object sender, System.EventArgs e)
        {
            ShowCalibration(false);
            changeSpeedCalibrationSensorValue((int) speedCalibrationValveNumericUpDown.Value);
        }
        void speedCalibrationValveNumericUpDown_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            // The value is a whole number from 0 to 100, set by the stepper's limits.
            SpeedCalibrationValue = (int) speedCalibrationValveNumericUpDown.Value;
            changeSpeedCalibrationSensorTestValue((int) speedCalibrationValveNumericUpDown.Value);
        }
    }
}
