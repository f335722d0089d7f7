/*
 * Sensors menu taps go through OpenPage with a null key, so, unlike the graph and matrix rows,
 * they leave the active real-time page as it was and only push the page built by the lambda. Each
 * sensor page gets the flash-write and three-part write callbacks, the shared vm and
 * BuildMenuCallback, but not the exit or offline callbacks the graph pages receive.
 */
using MyApp.Views.Sensors;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    // The Sensors menu rows that open the per-sensor pages; each page gets BuildMenuCallback so the row's icon follows.
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// BuildMenuCallback is passed as a delegate, not called, so the menu is rebuilt only when
        /// the sensor page invokes it, not when the page opens.
        /// </summary>
        void mapSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new MapSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void altitudeSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new AltitudeSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void waterSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new WaterSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void airSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new AirSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void potSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new POTSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void fuelPressureSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new FuelPressureSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void cam1Sensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new Cam1SensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void cam2Sensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new Cam2SensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
        void dualMapSwitchSensor_Tapped(object sender, EventArgs e) => OpenPage(null, () => new DualMapSwitchSensorPage(flashWriteDeviceCallback, threePartWriteDeviceCallback, vm, BuildMenuCallback));
    }
}
