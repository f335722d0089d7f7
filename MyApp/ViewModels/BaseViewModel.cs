using MyApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MyApp.ViewModels
{
    /// <summary>
    /// Base for the app's screens. Every public property here raises PropertyChanged through
    /// SetProperty, so a bound screen refreshes only when a property setter is used. Writing a
    /// backing field directly changes the value without notifying anyone.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseViewModel()
        {
            // Brand is created here, so it is non-null after construction until something assigns
            // null to it. The argument 3 is passed to Branding as it stands.
            brand = new Models.Branding(3);
        }

        Branding brand;/// <summary>
        /// Gets or sets the brand.
        /// </summary>
        /// <value>
        /// The brand.
        /// </value>
        public Branding Brand
        {
            get { return brand;}
            set
            {
                // The name passed here must match the property name exactly. Bindings look up the
                // property by this text, so if the property is renamed and this string is not, the
                // screen stops updating. The same rule applies to every setter below.
                SetProperty(ref brand, value, "Brand");
            }
        }

        string applicationName = "ECU V1.1"; /// <summary>
        /// Gets or sets the application name.
        /// </summary>
        /// <value>
        /// The application name.
        /// </value>
        public string ApplicationName
        {
            get { return applicationName; }
            set
            {
                SetProperty(ref applicationName, value, "ApplicationName");
            }
        }

        bool passwordEnabled = true;
        public bool PasswordEnabled
        {
            get { return passwordEnabled; }
            set
            {
                SetProperty(ref passwordEnabled, value, "PasswordEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the width of the name column.
        /// </summary>
        /// <value>
        /// The width of the name column.
        /// </value>
        int nameColumnWidth = 115;
        public int NameColumnWidth
        {
            get { return nameColumnWidth; }
            set
            {
                SetProperty(ref nameColumnWidth, value, "NameColumnWidth");
            }
        }

        int valueColumnWidth = 50;
        /// <summary>
        /// Gets or sets the width of the value column.
        /// </summary>
        /// <value>
        /// The width of the value column.
        /// </value>
        public int ValueColumnWidth
        {
            get { return valueColumnWidth; }
            set
            {
                SetProperty(ref valueColumnWidth, value, "ValueColumnWidth");
            }
        }

        int sensorsFirstDescriptionColumnWidth = 110;
        /// <summary>
        /// Gets or sets the width of the sensors first description column.
        /// </summary>
        /// <value>
        /// The width of the sensors first description column.
        /// </value>
        public int SensorsFirstDescriptionColumnWidth
        {
            get { return sensorsFirstDescriptionColumnWidth; }
            set
            {
                SetProperty(ref sensorsFirstDescriptionColumnWidth, value, "SensorsFirstDescriptionColumnWidth");
            }
        }

        int sensorsSecondDescriptionColumnWidth = 110;
        /// <summary>
        /// Gets or sets the width of the sensors second description column.
        /// </summary>
        /// <value>
        /// The width of the sensors second description column.
        /// </value>
        public int SensorsSecondDescriptionColumnWidth
        {
            get { return sensorsSecondDescriptionColumnWidth; }
            set
            {
                SetProperty(ref sensorsSecondDescriptionColumnWidth, value, "SensorsSecondDescriptionColumnWidth");
            }
        }

        /// <summary>
        /// Held as text rather than an enum, so any string is accepted here. Only the binding or
        /// view that consumes it decides whether it is usable.
        /// </summary>
        string valueColumnHorizontalTextAlignment = "Center";
        /// <summary>
        /// Gets or sets the value column horizontal text alignment.
        /// </summary>
        /// <value>
        /// The value column horizontal text alignment.
        /// </value>
        public string ValueColumnHorizontalTextAlignment
        {
            get { return valueColumnHorizontalTextAlignment; }
            set
            {
                SetProperty(ref valueColumnHorizontalTextAlignment, value, "ValueColumnHorizontalTextAlignment");
            }
        }

        int graphTuneOptionsSize = 175;
        /// <summary>
        /// Gets or sets the size of the graph tune options.
        /// </summary>
        /// <value>
        /// The size of the graph tune options.
        /// </value>
        public int GraphTuneOptionsSize
        {
            get { return graphTuneOptionsSize; }
            set
            {
                SetProperty(ref graphTuneOptionsSize, value, "GraphTuneOptionsSize");
            }
        }

        /// <summary>
        /// Held as a file name. It must match an image shipped with the app for the screen to show
        /// anything.
        /// </summary>
        string deviceConnectionImage = "icon_unplugged.png";
        /// <summary>
        /// Gets or sets the device connection image.
        /// </summary>
        /// <value>
        /// The device connection image.
        /// </value>
        public string DeviceConnectionImage
        {
            get { return deviceConnectionImage; }
            set
            {
                SetProperty(ref deviceConnectionImage, value, "DeviceConnectionImage");
            }
        }

        
        string iconIndicator = "gif_connected.gif";
        /// <summary>
        /// Gets or sets the icon indicator.
        /// </summary>
        /// <value>
        /// The icon indicator.
        /// </value>
        public string IconIndicator
        {
            get { return iconIndicator; }
            set
            {
                SetProperty(ref iconIndicator, value, "IconIndicator");
            }
        }

        int graphTuningModeIndex = 0;
        /// <summary>
        /// Gets or sets the graph tuning mode index.
        /// </summary>
        /// <value>
        /// The graph tuning mode index.
        /// </value>
        public int GraphTuningModeIndex
        {
            get { return graphTuningModeIndex; }
            set
            {
                SetProperty(ref graphTuningModeIndex, value, "GraphTuningModeIndex");
            }
        }

        int matrixTuningModeIndex = 0;
        /// <summary>
        /// Gets or sets the matrix tuning mode index.
        /// </summary>
        /// <value>
        /// The matrix tuning mode index.
        /// </value>
        public int MatrixTuningModeIndex
        {
            get { return matrixTuningModeIndex; }
            set
            {
                SetProperty(ref matrixTuningModeIndex, value, "MatrixTuningModeIndex");
            }
        }

        bool showAllGraphLines = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show all graph lines].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show all graph lines]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAllGraphLines
        {
            get { return showAllGraphLines; }
            set
            {
                SetProperty(ref showAllGraphLines, value, "ShowAllGraphLines");
            }
        }

        bool realtimeEnabled = false;
        /// <summary>
        /// Gets or sets a value indicating whether [realtime enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [realtime enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool RealtimeEnabled
        {
            get { return realtimeEnabled; }
            set
            {
                SetProperty(ref realtimeEnabled, value, "RealtimeEnabled");
            }
        }

        bool offlineMap = false; /// <summary>
        /// Gets or sets a value indicating whether [offline map].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [offline map]; otherwise, <c>false</c>.
        /// </value>
        public bool OfflineMap
        {
            get { return offlineMap; }
            set
            {
                SetProperty(ref offlineMap, value, "OfflineMap");
            }
        }

        bool showLoadingIndicator = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show loading indicator].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show loading indicator]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowLoadingIndicator
        {
            get { return showLoadingIndicator; }
            set
            {
                SetProperty(ref showLoadingIndicator, value, "ShowLoadingIndicator");
            }
        }

        /// <summary>
        /// The show options buttons
        /// </summary>
        public bool showOptionsButtons = false;
        /// <summary>
        /// Gets or sets a value indicating whether [show options buttons].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show options buttons]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOptionsButtons
        {
            get { return showOptionsButtons; }
            set
            {
                // showOptionsButtons is a public field, so code can assign it without going
                // through this setter. Such writes raise no PropertyChanged, and the screen keeps
                // showing the old state.
                SetProperty(ref showOptionsButtons, value, "ShowOptionsButtons");
            }
        }

        string loadingIndicatorMessage = "Loading please wait...";
        /// <summary>
        /// Gets or sets the loading indicator message.
        /// </summary>
        /// <value>
        /// The loading indicator message.
        /// </value>
        public string LoadingIndicatorMessage
        {
            get { return loadingIndicatorMessage; }
            set
            {
                SetProperty(ref loadingIndicatorMessage, value, "LoadingIndicatorMessage");
            }
        }

        bool logRealtimeData = false;/// <summary>
        /// Gets or sets a value indicating whether [log realtime data].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [log realtime data]; otherwise, <c>false</c>.
        /// </value>
        public bool LogRealtimeData
        {
            get { return logRealtimeData; }
            set
            {
                SetProperty(ref logRealtimeData, value, "LogRealtimeData");
            }
        }

        /// <summary>
        /// LoggedData is a plain List, which raises no change events of its own. Adding entries to
        /// the existing list leaves bound views unaware of them.
        /// </summary>
        List<DataLogEntry> loggedData = new List<DataLogEntry>();
        /// <summary>
        /// Gets or sets the logged data.
        /// </summary>
        /// <value>
        /// The logged data.
        /// </value>
        public List<DataLogEntry> LoggedData
        {
            get { return loggedData; }
            set
            {
                // This notifies only when a different list instance is assigned, because equality
                // for List<T> is reference equality. Reassigning the same instance after adding to
                // it raises nothing.
                SetProperty(ref loggedData, value, "LoggedData");
            }
        }

        int rpm = 0;/// <summary>
        /// Gets or sets the RPM.
        /// </summary>
        /// <value>
        /// The RPM.
        /// </value>
        public int RPM
        {
            get { return rpm; }
            set
            {
                SetProperty(ref rpm, value, "RPM");
                // RPMFull is always recomputed from rpm, even when SetProperty found the value
                // unchanged and returned false. In that case RPMFull's own SetProperty suppresses
                // the duplicate notification. Example: RPM = 35 gives RPMFull = 3500, and setting
                // RPM = 35 again raises no events. "RPM" is raised before RPMFull is updated, so a
                // handler that reads RPMFull while handling "RPM" sees the previous value. The
                // multiplication is int arithmetic. In the default unchecked context, an rpm above
                // 21474836 wraps to a wrong value instead of throwing.
                RPMFull = rpm * 100;
            }
        }

        int rpmFull = 0;/// <summary>
        /// Gets or sets the full RPM.
        /// </summary>
        /// <value>
        /// The full RPM.
        /// </value>
        public int RPMFull
        {
            get { return rpmFull; }
            set
            {
                // Setting RPMFull directly does not change RPM. The next RPM assignment overwrites
                // it with rpm * 100.
                SetProperty(ref rpmFull, value, "RPMFull");
            }
        }

        int tps = 0; /// <summary>
        /// Gets or sets the tps.
        /// </summary>
        /// <value>
        /// The tps.
        /// </value>
        public int TPS
        {
            get { return tps; }
            set
            {
                SetProperty(ref tps, value, "TPS");
            }
        }


        /// <summary>
        /// The progress bar values are decimal while the readings are int or double, so callers
        /// must convert when feeding a bar from its reading. Decimal equality ignores scale: moving
        /// from 0.5m to 0.50m counts as no change and raises nothing.
        /// </summary>
        decimal tpsProgressBar = 0; /// <summary>
        /// Gets or sets the tps progress bar.
        /// </summary>
        /// <value>
        /// The tps progress bar.
        /// </value>
        public decimal TPSProgressBar
        {
            get { return tpsProgressBar; }
            set
            {
                SetProperty(ref tpsProgressBar, value, "TPSProgressBar");
            }
        }

        /* TPS RAW */
        int tpsRaw = 0; /// <summary>
        /// Gets or sets the tps raw.
        /// </summary>
        /// <value>
        /// The tps raw.
        /// </value>
        public int TPSRaw
        {
            get { return tpsRaw; }
            set
            {
                SetProperty(ref tpsRaw, value, "TPSRaw");
            }
        }

        /* MAP Sensor */
        double mapSensor = 0; /// <summary>
        /// Gets or sets the map sensor.
        /// </summary>
        /// <value>
        /// The map sensor.
        /// </value>
        public double MapSensor
        {
            get { return mapSensor; }
            set
            {
                SetProperty(ref mapSensor, value, "MapSensor");
            }
        }
        decimal mapSensorProgressBar = 0;/// <summary>
        /// Gets or sets the map sensor progress bar.
        /// </summary>
        /// <value>
        /// The map sensor progress bar.
        /// </value>
        public decimal MapSensorProgressBar
        {
            get { return mapSensorProgressBar; }
            set
            {
                SetProperty(ref mapSensorProgressBar, value, "MapSensorProgressBar");
            }
        }

        /* MAP Sensor RAW */
        int mapSensorRaw = 0; /// <summary>
                              /// Gets or sets the map sensor raw.
                              /// </summary>
                              /// <value>
                              /// The map sensor raw.
                              /// </value>
        public int MapSensorRaw
        {
            get { return mapSensorRaw; }
            set
            {
                SetProperty(ref mapSensorRaw, value, "MapSensorRaw");
            }
        }

        int lambda = 0;/// <summary>
        /// Gets or sets the lambda.
        /// </summary>
        /// <value>
        /// The lambda.
        /// </value>
        public int Lambda
        {
            get { return lambda; }
            set
            {
                SetProperty(ref lambda, value, "Lambda");
            }
        }

        decimal lambdaProgressBar = 0; /// <summary>
        /// Gets or sets the lambda progress bar.
        /// </summary>
        /// <value>
        /// The lambda progress bar.
        /// </value>
        public decimal LambdaProgressBar
        {
            get { return lambdaProgressBar; }
            set
            {
                SetProperty(ref lambdaProgressBar, value, "LambdaProgressBar");
            }
        }


        //waterTemp
        double waterTemperature = 0;/// <summary>
        /// Gets or sets the water temperature.
        /// </summary>
        /// <value>
        /// The water temperature.
        /// </value>
        public double WaterTemperature
        {
            get { return waterTemperature; }
            set
            {
                // For double properties the equality check uses double.Equals, which treats NaN as
                // equal to NaN. A sensor that keeps reporting NaN therefore notifies only on the
                // first NaN.
                SetProperty(ref waterTemperature, value, "WaterTemperature");
            }
        }


        //airTemp
        double airTemperature = 0;/// <summary>
        /// Gets or sets the air temperature.
        /// </summary>
        /// <value>
        /// The air temperature.
        /// </value>
        public double AirTemperature
        {
            get { return airTemperature; }
            set
            {
                SetProperty(ref airTemperature, value, "AirTemperature");
            }
        }



        int pot = 0;/// <summary>
        /// Gets or sets the pot.
        /// </summary>
        /// <value>
        /// The pot.
        /// </value>
        public int POT
        {
            get { return pot; }
            set
            {
                SetProperty(ref pot, value, "POT");
            }
        }


        decimal potProgressBar = 0;/// <summary>
        /// Gets or sets the pot progress bar.
        /// </summary>
        /// <value>
        /// The pot progress bar.
        /// </value>
        public decimal POTProgressBar
        {
            get { return potProgressBar; }
            set
            {
                SetProperty(ref potProgressBar, value, "POTProgressBar");
            }
        }


        double batteryVolts = 0; /// <summary>
        /// Gets or sets the battery volts.
        /// </summary>
        /// <value>
        /// The battery volts.
        /// </value>
        public double BatteryVolts
        {
            get { return batteryVolts; }
            set
            {
                SetProperty(ref batteryVolts, value, "BatteryVolts");
            }
        }


        double injector = 0; /// <summary>
        /// Gets or sets the injector.
        /// </summary>
        /// <value>
        /// The injector.
        /// </value>
        public double Injector
        {
            get { return injector; }
            set
            {
                SetProperty(ref injector, value, "Injector");
            }
        }


        decimal injectorProgressBar = 0;/// <summary>
        /// Gets or sets the injector progress bar.
        /// </summary>
        /// <value>
        /// The injector progress bar.
        /// </value>
        public decimal InjectorProgressBar
        {
            get { return injectorProgressBar; }
            set
            {
                SetProperty(ref injectorProgressBar, value, "InjectorProgressBar");
            }
        }


        double altitude = 0; /// <summary>
        /// Gets or sets the altitude.
        /// </summary>
        /// <value>
        /// The altitude.
        /// </value>
        public double Altitude
        {
            get { return altitude; }
            set
            {
                SetProperty(ref altitude, value, "Altitude");
            }
        }


        double fuelPressure = 0; /// <summary>
        /// Gets or sets the fuel pressure.
        /// </summary>
        /// <value>
        /// The fuel pressure.
        /// </value>
        public double FuelPressure
        {
            get { return fuelPressure; }
            set
            {
                SetProperty(ref fuelPressure, value, "FuelPressure");
            }
        }
        int timing = 0;/// <summary>
        /// Gets or sets the timing.
        /// </summary>
        /// <value>
        /// The timing.
        /// </value>
        public int Timing
        {
            get { return timing; }
            set
            {
                SetProperty(ref timing, value, "Timing");
            }
        }


        double injectorDuty = 0;/// <summary>
        /// Gets or sets the injector duty.
        /// </summary>
        /// <value>
        /// The injector duty.
        /// </value>
        public double InjectorDuty
        {
            get { return injectorDuty; }
            set
            {
                SetProperty(ref injectorDuty, value, "InjectorDuty");
            }
        }
        decimal injectorDutyProgressBar = 0; /// <summary>
        /// Gets or sets the injector duty progress bar.
        /// </summary>
        /// <value>
        /// The injector duty progress bar.
        /// </value>
        public decimal InjectorDutyProgressBar
        {
            get { return injectorDutyProgressBar; }
            set
            {
                SetProperty(ref injectorDutyProgressBar, value, "InjectorDutyProgressBar");
            }
        }


        int credits = 0;/// <summary>
        /// Gets or sets the credits.
        /// </summary>
        /// <value>
        /// The credits.
        /// </value>
        public int Credits
        {
            get { return credits; }
            set
            {
                SetProperty(ref credits, value, "Credits");
            }
        }

        //Realtime Overlay Data
        List<RealTimeError> realtimeErrorList = new List<RealTimeError>();/// <summary>
        /// Gets or sets the realtime error list.
        /// </summary>
        /// <value>
        /// The realtime error list.
        /// </value>
        public List<RealTimeError> RealtimeErrorList
        {
            get { return realtimeErrorList; }
            set
            {
                // Like the other lists, this notifies only when a new list instance is assigned.
                // Items added to or removed from the current list are not seen by bound views.
                SetProperty(ref realtimeErrorList, value, "RealtimeErrorList");
            }
        }
        /// <summary>
        /// Each overlay list starts empty rather than null, so a chart bound to it has a series to
        /// read before any data arrives. To show new points, assign a new list instance; mutating
        /// the existing one does not notify.
        /// </summary>
        List<ChartDataPoint> rpmRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                  /// Gets or sets the rpm realtime overlay list.
                                                                                  /// </summary>
                                                                                  /// <value>
                                                                                  /// The rpm realtime overlay list.
                                                                                  /// </value>
        public List<ChartDataPoint> RPMRealtimeOverlayList
        {
            get { return rpmRealtimeOverlayList; }
            set
            {
                SetProperty(ref rpmRealtimeOverlayList, value, "RPMRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> tpsRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                  /// Gets or sets the TPS realtime overlay list.
                                                                                  /// </summary>
                                                                                  /// <value>
                                                                                  /// The TPS realtime overlay list.
                                                                                  /// </value>
        public List<ChartDataPoint> TPSRealtimeOverlayList
        {
            get { return tpsRealtimeOverlayList; }
            set
            {
                SetProperty(ref tpsRealtimeOverlayList, value, "TPSRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> mapRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                  /// Gets or sets the map realtime overlay list.
                                                                                  /// </summary>
                                                                                  /// <value>
                                                                                  /// The map realtime overlay list.
                                                                                  /// </value>
        public List<ChartDataPoint> MAPRealtimeOverlayList
        {
            get { return mapRealtimeOverlayList; }
            set
            {
                SetProperty(ref mapRealtimeOverlayList, value, "MAPRealtimeOverlayList");
            }
        }
        List<ChartDataPoint> lambdaRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                     /// Gets or sets the lambda realtime overlay list.
                                                                                     /// </summary>
                                                                                     /// <value>
                                                                                     /// The lambda realtime overlay list.
                                                                                     /// </value>
        public List<ChartDataPoint> LambdaRealtimeOverlayList
        {
            get { return lambdaRealtimeOverlayList; }
            set
            {
                SetProperty(ref lambdaRealtimeOverlayList, value, "LambdaRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> waterTempRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                        /// Gets or sets the water temperature realtime overlay list.
                                                                                        /// </summary>
                                                                                        /// <value>
                                                                                        /// The water temperature realtime overlay list.
                                                                                        /// </value>
        public List<ChartDataPoint> WaterTempRealtimeOverlayList
        {
            get { return waterTempRealtimeOverlayList; }
            set
            {
                SetProperty(ref waterTempRealtimeOverlayList, value, "WaterTempRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> airTempRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                      /// Gets or sets the air temp realtime overlay list.
                                                                                      /// </summary>
                                                                                      /// <value>
                                                                                      /// The air temp realtime overlay list.
                                                                                      /// </value>
        public List<ChartDataPoint> AirTempRealtimeOverlayList
        {
            get { return airTempRealtimeOverlayList; }
            set
            {
                SetProperty(ref airTempRealtimeOverlayList, value, "AirTempRealtimeOverlayList");
            }
        }
        List<ChartDataPoint> potRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                  /// Gets or sets the POT realtime overlay list.
                                                                                  /// </summary>
                                                                                  /// <value>
                                                                                  /// The POT realtime overlay list.
                                                                                  /// </value>
        public List<ChartDataPoint> POTRealtimeOverlayList
        {
            get { return potRealtimeOverlayList; }
            set
            {
                SetProperty(ref potRealtimeOverlayList, value, "POTRealtimeOverlayList");
            }
        }
        List<ChartDataPoint> batteryRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                      /// Gets or sets the battery realtime overlay list.
                                                                                      /// </summary>
                                                                                      /// <value>
                                                                                      /// The battery realtime overlay list.
                                                                                      /// </value>
        public List<ChartDataPoint> BatteryRealtimeOverlayList
        {
            get { return batteryRealtimeOverlayList; }
            set
            {
                SetProperty(ref batteryRealtimeOverlayList, value, "BatteryRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> injectorRealtimeOverlayList = new List<ChartDataPoint>();
        public List<ChartDataPoint> InjectorRealtimeOverlayList
        {
            get { return injectorRealtimeOverlayList; }
            set
            {
                SetProperty(ref injectorRealtimeOverlayList, value, "InjectorRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> altitudeRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                       /// Gets or sets the altitude realtime overlay list.
                                                                                       /// </summary>
                                                                                       /// <value>
                                                                                       /// The altitude realtime overlay list.
                                                                                       /// </value>
        public List<ChartDataPoint> AltitudeRealtimeOverlayList
        {
            get { return altitudeRealtimeOverlayList; }
            set
            {
                SetProperty(ref altitudeRealtimeOverlayList, value, "AltitudeRealtimeOverlayList");
            }
        }

        List<ChartDataPoint> fuelPressureRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                           /// Gets or sets the fuel pressure realtime overlay list.
                                                                                           /// </summary>
                                                                                           /// <value>
                                                                                           /// The fuel pressure realtime overlay list.
                                                                                           /// </value>
        public List<ChartDataPoint> FuelPressureRealtimeOverlayList
        {
            get { return fuelPressureRealtimeOverlayList; }
            set
            {
                SetProperty(ref fuelPressureRealtimeOverlayList, value, "FuelPressureRealtimeOverlayList");
            }
        }
        List<ChartDataPoint> timingRealtimeOverlayList = new List<ChartDataPoint>();/// <summary>
                                                                                     /// Gets or sets the timing realtime overlay list.
                                                                                     /// </summary>
                                                                                     /// <value>
                                                                                     /// The timing realtime overlay list.
                                                                                     /// </value>
        public List<ChartDataPoint> TimingRealtimeOverlayList
        {
            get { return timingRealtimeOverlayList; }
            set
            {
                SetProperty(ref timingRealtimeOverlayList, value, "TimingRealtimeOverlayList");
            }
        }
        List<ChartDataPoint> injectorDutyRealtimeOverlayList = new List<ChartDataPoint>();
        public List<ChartDataPoint> InjectorDutyRealtimeOverlayList
        {
            get { return injectorDutyRealtimeOverlayList; }
            set
            {
                SetProperty(ref injectorDutyRealtimeOverlayList, value, "InjectorDutyRealtimeOverlayList");
            }
        }
        #region INotifyPropertyChanged
        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="backingStore">The backing store.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="onChanged">The on changed.</param>
        /// <returns></returns>
        protected bool SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            // EqualityComparer<T>.Default uses the type's own Equals: value equality for int,
            // double and decimal, and reference equality for List<T> and for classes that don't
            // override Equals. When the values are equal, nothing is stored, onChanged does not
            // run, no event is raised, and false is returned.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            // The field is stored before onChanged and before the event. Handlers that read the
            // property back therefore see the new value.
            backingStore = value;
            // onChanged runs before PropertyChanged is raised, so any state it updates is already
            // in place when listeners react. None of the setters in this class pass it.
            onChanged?.Invoke();
            // If a setter omits the name argument, CallerMemberName supplies the calling
            // property's name. The explicit literals used here take precedence over that default.
            OnPropertyChanged(propertyName);
            // True means the value really changed and listeners were notified. Callers can use it
            // to skip follow-up work on repeated values.
            return true;
        }

        int maxDashboardRPM = StoredDashboardSetting("MaxDashboardRPM", 80);
        public int MaxDashboardRPM
        {
            get { return maxDashboardRPM; }
            set { SetProperty(ref maxDashboardRPM, value, "MaxDashboardRPM"); }
        }

        int redlineRPMStart = StoredDashboardSetting("RedlineRPMStart", 60);
        public int RedlineRPMStart
        {
            get { return redlineRPMStart; }
            set { SetProperty(ref redlineRPMStart, value, "RedlineRPMStart"); }
        }

        int redlineRPMEnd = StoredDashboardSetting("RedlineRPMEnd", 80);
        public int RedlineRPMEnd
        {
            get { return redlineRPMEnd; }
            set { SetProperty(ref redlineRPMEnd, value, "RedlineRPMEnd"); }
        }

        int maxDashboardSpeed = StoredDashboardSetting("MaxDashboardSpeed", 260);
        public int MaxDashboardSpeed
        {
            get { return maxDashboardSpeed; }
            set { SetProperty(ref maxDashboardSpeed, value, "MaxDashboardSpeed"); }
        }

        /// <summary>
        /// A dashboard setting as DashboardSettingsPage saved it in Application.Properties, or its default.
        /// </summary>
        static int StoredDashboardSetting(string key, int defaultValue)
        {
            var properties = Xamarin.Forms.Application.Current?.Properties;
            return properties != null && properties.ContainsKey(key) && int.TryParse(properties[key]?.ToString(), out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The delegate is copied to a local first. A handler removed on another thread between
            // the null check and the call then cannot cause a null dereference.
            var changed = PropertyChanged;
            // With no subscribers there is nothing to notify. Property changes still take effect,
            // because the backing field was set before this call.
            if (changed == null)
                return;
            // Handlers run synchronously on the thread that called the setter. No switch to the UI
            // thread happens here, so readings set from a background thread raise their events on
            // that background thread.
            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        // Transmission-controller members
        int profilePot;
        public int ProfilePot
        {
            get { return profilePot; }
            set { SetProperty(ref profilePot, value, "ProfilePot"); }
        }

        int shifterPot;
        public int ShifterPot
        {
            get { return shifterPot; }
            set { SetProperty(ref shifterPot, value, "ShifterPot"); }
        }

        // Browser pages: the portal's document root (setting PORTAL_URL), as PortalService's listing gives folder URLs
        public string RootURL => (Environment.GetEnvironmentVariable("PORTAL_URL") ?? "http://127.0.0.1:35080/").TrimEnd('/') + "/files/";
    }
}
