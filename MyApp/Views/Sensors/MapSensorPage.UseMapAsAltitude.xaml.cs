/*
 * Reacts to the checkbox's CheckedChanged event by passing three bytes to ThreePartWriteCallback
 * and storing the chosen flag (1 when checked, 0 when not) in the shared device's setup table,
 * only once loadCompleted is true; exceptions are reported to App Center instead of being
 * rethrown.
 */
using System;
using Microsoft.AppCenter.Crashes;

using Xamarin.Forms;

namespace MyApp.Views.Sensors
{
    public partial class MapSensorPage : ContentPage
    {
        #region SensorsTabUseMAPAsAltitudeCheckBox

        private void activeSensorsUseMAPAsAltitudeCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                // Until loadCompleted is true, any change to the box, including one made from
                // code, calls nothing and leaves UseMAPAsAltitudeSensor as it was.
                if (loadCompleted)
                {
                    if (activeSensorsUseMAPAsAltitudeCheckBox.IsChecked)
                    {
                        // The callback runs before the table is updated, so if it throws, the
                        // catch leaves UseMAPAsAltitudeSensor at its old value.
                        ThreePartWriteCallback(0xE6, 0xD9, 0x01);
                        App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor = 0x01;
                    }
                    else
                    {
                        ThreePartWriteCallback(0xE6, 0xD9, 0x00);
                        App.SharedConnectedDevice.SetupTableData.UseMAPAsAltitudeSensor = 0x00;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        #endregion
    }
}
