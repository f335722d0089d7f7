using Microsoft.AppCenter.Crashes;
using MyApp.Views.Sensors;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    // The Sensors menu rows that open the per-sensor pages; each page gets BuildMenuCallback so the row's icon follows.
    public partial class MainPage : ContentPage
    {
        async void mapSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new MapSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void altitudeSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new AltitudeSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void waterSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new WaterSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void airSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new AirSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void potSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new POTSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void fuelPressureSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new FuelPressureSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void cam1Sensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new Cam1SensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void cam2Sensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new Cam2SensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        async void dualMapSwitchSensor_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PushAsync(new DualMapSwitchSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
