namespace MyApp.Models
{
    // Transmission-controller message codes, written from SpeedInputShaftSensorPage (no file gives the
    // item offsets; msgSetup is the setup-table write, 0xE6, as every other page sends it).
    public static class Data
    {
        public enum msgFunction { msgSetup = 0xE6 }

        public enum setupDataItem { SpeedInputShaftSensorActive, SpeedInputShaftSensorPulsesPerRevolution, SpeedInputShaftSensorCalibrationPercentage }

        public enum ActiveSensorSpeedOnOff { SENSOR_OFF, SENSOR_ON, SENSOR_ON_HALL }
    }

    // Setup-table offsets of OilTemperature2SensorPage's writes (no file gives their values).
    public enum SetupTableMapPage1 { OilTemperature2SensorTypeID }

    public enum SetupTableMapPage2 { OilTemperature2CalibrationPercentage }
}
