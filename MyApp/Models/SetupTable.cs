/*
 * Holds one engine and transmission setup as a flat set of settable properties: scalar settings as
 * short, int or bool, text as strings, charts and matrices as raw byte arrays, and outputs and
 * gears as GPOutput and GearData references. Nothing in the class reads, validates or converts any
 * value, so every range, unit and byte layout is whatever the filling code decides. Several
 * settings appear under two names, such as CylindersType and CylindersTypeID, stored as
 * independent properties, so setting one leaves the other untouched and callers must keep them
 * consistent.
 */
namespace MyApp.Models
{
    public class SetupTable
    {
        /// <summary>
        /// Assigns nothing, so a new instance has every number at 0, every bool false, and every
        /// string, byte array, GPOutput and GearData reference null; reading FuelMatrixData.Length
        /// or a member of GP1 before filling them throws a NullReferenceException.
        /// </summary>
        public SetupTable()
        {

        }

        public int TimingSensor { get; set; }
        public int GearTeeth { get; set; }
        /// <summary>
        /// Mode and type settings like this are short while most numeric settings are int; a short
        /// holds -32768 to 32767, so storing an int here needs a cast that wraps in an unchecked
        /// context, e.g. (short)40000 gives -25536.
        /// </summary>
        public short IgnitionCoilType { get; set; }
        /// <summary>
        /// Independent of InjectorRatioValue further down; nothing copies one into the other.
        /// </summary>
        public int InjectorRatio { get; set; }
        /// <summary>
        /// Independent of StartPrimePulseMilliseconds further down, so the two can hold different
        /// values.
        /// </summary>
        public int PreStartPrimePulse { get; set; }
        public short TPSSensorMode { get; set; }
        public short WaterTempSensorMode { get; set; }
        public short AirTempSensorMode { get; set; }
        public short LambdaSensorMode { get; set; }
        public short MapSensorMode { get; set; }
        public int LambdaTargetVolts { get; set; }
        public int LambdaControlPercentage { get; set; }
        public int LambdaNumberOfSamples { get; set; }
        public short DualMapSwitch { get; set; }
        public short POTSelectionType { get; set; }
        /// <summary>
        /// FuelCutRPM and FuelCutVacuum are separate from FuelCutOffRPM and FuelCutOffVacuum
        /// further down; writing one pair does not change the other.
        /// </summary>
        public int FuelCutRPM { get; set; }
        public int FuelCutVacuum { get; set; }
        public int IdleActiveTPS { get; set; }
        /// <summary>
        /// Separate from LambdaRPMLowLimit further down; the two are not kept equal.
        /// </summary>
        public int LambdaLowRPMLimit { get; set; }
        public int LambdaHighLoadLimit { get; set; }
        public short CrankTDCSensorMode { get; set; }
        public short CamHomeSensorMode { get; set; }
        public short BatterySensorMode { get; set; }
        public int AcceleratorPumpVacuumSensitivity { get; set; }
        public int AcceleratorPumpVacuumPercentageEnrichment { get; set; }
        public int AcceleratorPumpVacuumMaxRPM { get; set; }
        public int AcceleratorPumpTPSSensitivity { get; set; }
        public int AcceleratorPumpTPSPercentageEnrichment { get; set; }
        public int AcceleratorPumpTPSMaxRPM { get; set; }
        public int CamIntakeRPMResolution { get; set; }
        public int CamExhaustRPMResolution { get; set; }
        public short CamIntakeType { get; set; }
        public short CamExhaustType { get; set; }
        public int IdlePin1Index { get; set; }
        public int IdlePin2Index { get; set; }
        /// <summary>
        /// Separate from IdleRPM further down, which is not kept equal to it.
        /// </summary>
        public int IdleControlTargetRPM { get; set; }
        public int IdleControlStartOpeningPercentage { get; set; }
        public short AcceleratorPumpType { get; set; }
        /// <summary>
        /// Low and High are plain ints with no check between them, so nothing stops TPSOffsetLow
        /// from exceeding TPSOffsetHigh; the same holds for the POT offsets, the coil charge times
        /// and the VVTI RPM limits.
        /// </summary>
        public int TPSOffsetLow { get; set; }
        public int TPSOffsetHigh { get; set; }
        /// <summary>
        /// The five split-fuel values are declared out of order, First through Fifth scattered
        /// across the class, and nothing here relates them to one another.
        /// </summary>
        public int SecondSplitFuel { get; set; }
        public int FourthSplitFuel { get; set; }
        public int MaxInjectionTime { get; set; }
        public int PostStartEnrichment { get; set; }
        public int WaterTemperatureSensorCalibratePercentage { get; set; }
        public int TachoOutputPulsesPerRPM { get; set; }
        public int LaunchControlRPMLimiter { get; set; }
        public int LaunchControlTiming { get; set; }
        public int LaunchControlFuelEnrichment { get; set; }
        /// <summary>
        /// Held apart from EngineType, so a bool here and a short type code there can disagree.
        /// </summary>
        public bool TwoStrokeEngine { get; set; }
        public int AirTemperatureSensorCalibratePercentage { get; set; }
        public short EngineType { get; set; }
        public int MapSensorCalibrateRangeGain { get; set; }
        public int IdleControlOpenResponseTime { get; set; }
        public int IdleControlCloseResponseTime { get; set; }
        public int IdleControlMinCloseDuty { get; set; }
        public int IdleControlMaxOpenDuty { get; set; }
        public int ThirdSplitFuel { get; set; }
        /// <summary>
        /// A short, while IdleControlTypeID further down is an int, so copying that value into this
        /// one needs an explicit cast.
        /// </summary>
        public short IdleControlType { get; set; }
        public short FuelTuningMode { get; set; }
        public int TimingGraphSplit { get; set; }
        public int FuelSensorCalibrateZeroOffset { get; set; }
        public int MaximumTiming { get; set; }
        /// <summary>
        /// Short here but int in ThrottleSelectionTypeID further down; the two are stored
        /// separately.
        /// </summary>
        public short ThrottleSelectionType { get; set; }
        public int MaxTrailingDegrees { get; set; }
        public int MicroFuelingInjectorDutyLimit { get; set; }
        public int MicroFuelingInjectorRatioAdjustment { get; set; }
        public int MicroFuelingInjectionTimeLimit { get; set; }
        public int ManifoldPressureLimit { get; set; }
        public int HighTemperatureLimit { get; set; }
        public int LambdaStartUpDelaySeconds { get; set; }
        public int InjectionSyncTooth { get; set; }
        /// <summary>
        /// Short here, while InjectionTypeID further down is an int; copying between them needs a
        /// cast and nothing keeps them matching.
        /// </summary>
        public short InjectionType { get; set; }
        public short MapNumber { get; set; }
        public bool CrankTDCSensorTestMode { get; set; }
        public short TPSOperation { get; set; }
        public int TPSGain { get; set; }
        public short LaunchLimiterType { get; set; }
        public int AuxiliaryOne { get; set; }
        public short LaunchActivationMethodType { get; set; }
        /// <summary>
        /// Both this and CylindersTypeID are short, so one can be assigned to the other directly,
        /// but nothing does so.
        /// </summary>
        public short CylindersType { get; set; }
        public int RPMRange { get; set; }
        public int CoilChargeTimeHigh { get; set; }
        public int MapScale { get; set; }
        public int NormalRPMLimit { get; set; }
        public short EngineShutdownType { get; set; }
        public short CoilPackCombinationTypeID { get; set; }
        public int HighTemperatureRPMLimit { get; set; }
        public short FuelPressureMode { get; set; }
        public int FuelSensorValue { get; set; }
        public int FuelSensorCalibrateRangeGain { get; set; }
        public int FuelControlSensitivity { get; set; }
        public int CoilChargeTimeLow { get; set; }
        public int FirstSplitFuel { get; set; }
        public int IgnitionTimingAdjustment { get; set; }
        public int VTechTPS { get; set; }
        public int FifthSplitFuel { get; set; }
        public int AuxiliaryTwo { get; set; }
        public int POTValue { get; set; }
        public int FuelSafetyPressure { get; set; }
        public int MapSyncTooth { get; set; }
        public short AltitudeSelectionType { get; set; }
        public short MicroFuelingType { get; set; }
        /// <summary>
        /// Short here, while AspirationTypeID below is an int; the two are kept apart.
        /// </summary>
        public short AspirationType { get; set; }
        public bool InjectorRealtimeActivate { get; set; }
        public bool TimingRealtimeActivate { get; set; }
        public int LambdaRPMHighLimit { get; set; }
        public int FuelCutTPS { get; set; }
        public int AltitudeSensorCalibrateRangeGain { get; set; }
        public short TimeTuningMode { get; set; }
        public short ECUCode { get; set; }
        public int TPSDiv { get; set; }
        public int TPSCalibrateRegister { get; set; }
        public int FuelMatrixRPMResolution { get; set; }
        public int TimingMatrixRPMResolution { get; set; }
        public short Cam1LevelInputMode { get; set; }
        public short Cam2LevelInputMode { get; set; }
        public short LambdaSensorBandType { get; set; }
        public int FuelPumpLowLimit { get; set; }
        public int FuelPumpHighLimit { get; set; }
        public int AcceleratorPumpTPSStrokes { get; set; }
        public int AcceleratorPumpVacuumStrokes { get; set; }
        /// <summary>
        /// An int here but a short in Product, so copying a value above 32767 into Product wraps
        /// unless it is checked first.
        /// </summary>
        public int SponsorCounter { get; set; }
        public int FuelOffset { get; set; }
        public int VVTICam1RPMHigh { get; set; }
        public int VVTICam1RPMLow { get; set; }
        public int VVTICam1TPS { get; set; }
        public int VVTICam2RPMHigh { get; set; }
        public int VVTICam2RPMLow { get; set; }
        public int VVTICam2TPS { get; set; }
        public int VVTIIntakeRPMHigh { get; set; }
        public int VVTIIntakeRPMLow { get; set; }
        public int VVTIIntakeTPS { get; set; }
        public int FlatShiftDelay { get; set; }
        public bool AntiLag { get; set; }
        public int AntiLagMinimumRPM { get; set; }
        public short AdjustmentType { get; set; }
        /// <summary>
        /// Nothing ties this count to how many of GP1 to GP10 are set; a value above 10 has no
        /// matching property to use.
        /// </summary>
        public int NumberOfGPOutputsAvailable { get; set; }
        public bool OnboardMapSensor { get; set; }
        public int FuelPumpPinIndex { get; set; }
        public int MicroFuelPinIndex { get; set; }
        public int Cam1PinIndex { get; set; }
        public int Cam2PinIndex { get; set; }
        public int IntakeFlapPinIndex { get; set; }
        public int RPMOutputPinIndex { get; set; }
        /// <summary>
        /// Eight separate trim values numbered from 1; NumberOfTrimInjectors is not checked against
        /// them, and a count above 8 has no matching property.
        /// </summary>
        public int INJ1TrimValue { get; set; }
        public int INJ2TrimValue { get; set; }
        public int INJ3TrimValue { get; set; }
        public int INJ4TrimValue { get; set; }
        public int INJ5TrimValue { get; set; }
        public int INJ6TrimValue { get; set; }
        public int INJ7TrimValue { get; set; }
        public int INJ8TrimValue { get; set; }
        public int NumberOfTrimInjectors { get; set; }
        public int POTDiv { get; set; }
        public int POTOffsetLow { get; set; }
        public int POTOffsetHigh { get; set; }
        public int LowWaterTempRPMLimit { get; set; }
        public int DualMapLocation { get; set; }
        public short CrankSensorType { get; set; }
        public int SynchronizingTooth { get; set; }
        public int LaunchRecoverDelay { get; set; }
        public int LaunchRapidFireFrequency { get; set; }
        public int InjectionDegrees { get; set; }
        public int AntiLagSparkTiming { get; set; }
        public int AntiLagFuelEnrichment { get; set; }
        public int AntiLagMapVacuumCutOff { get; set; }
        public int AntiLagTPSCutOff { get; set; }
        public int AltitudeInput { get; set; }
        public bool EnableAndroidCommunication { get; set; }
        /// <summary>
        /// These strings start as null, not empty, so string.IsNullOrEmpty is the check that covers
        /// an unset value.
        /// </summary>
        public string VehicleName { get; set; }
        public string VehicleModel { get; set; }
        public string EngineTypeDescription { get; set; }
        public int MapSensorCalibrateZeroOffset { get; set; }
        public int AltitudeSensorCalibrateZeroOffset { get; set; }
        /// <summary>
        /// An int rather than a bool, so any integer can be stored; MapAltitudeSensorSwop further
        /// down is a separate bool.
        /// </summary>
        public int UseMAPAsAltitudeSensor { get; set; }
        public int WaterTempHotCalibration { get; set; }
        public int AirTempHotCalibration { get; set; }
        public short EngineLimiterType { get; set; }
        public int EngineRapidFireFrequency { get; set; }
        /// <summary>
        /// The setter stores the caller's array reference itself, so later changes made through
        /// that reference show up here.
        /// </summary>
        public byte[] MapPassword { get; set; }
        /// <summary>
        /// Each chart and matrix is a raw byte array whose length and layout nothing here sets or
        /// checks; two instances given the same array share every edit to it.
        /// </summary>
        public byte[] ManifoldVSFuelPressureChartData { get; set; }
        public byte[] LowCompensationPressureChartData { get; set; }
        public byte[] LowCruiseCompensationPressureChartData { get; set; }
        public byte[] CruiseCompensationPressureChartData { get; set; }
        public byte[] HighCruiseCompensationPressureChartData { get; set; }
        public byte[] WOTCompensationPressureChartData { get; set; }
        public byte[] MicroFuelVacuumCorrectionChartData { get; set; }
        public byte[] FuelMatrixData { get; set; }
        public byte[] TimingChartData { get; set; }
        public byte[] ManifoldPressureChartDataLowData { get; set; }
        public byte[] ManifoldPressureChartDataHighData { get; set; }
        public byte[] TrailingDegreesChartData { get; set; }
        public byte[] FuelPressureSetPointChartData { get; set; }
        public byte[] TimingMatrixData { get; set; }
        public byte[] WaterTemperatureFuelChartData { get; set; }
        public byte[] WaterTemperatureTimingChartData { get; set; }
        public byte[] WaterPrimeChartData { get; set; }
        public byte[] WaterAccTPSChartData { get; set; }
        public byte[] WaterAccMAPChartData { get; set; }
        public byte[] WaterStartEnrichmentChartData { get; set; }
        public byte[] AirTemperatureFuelChartData { get; set; }
        public byte[] AirTemperatureTimingChartData { get; set; }
        public byte[] LambdaManifoldPressureChartData { get; set; }
        public byte[] LambdaRPMCompensationChartData { get; set; }
        public byte[] InjectionDegreesPrimaryChartData { get; set; }
        public byte[] InjectionDegreesSecondaryChartData { get; set; }
        public byte[] TPSCompensationChartData { get; set; }
        public byte[] ChargeVoltageFuelCompesationChartData { get; set; }
        public byte[] ChargeVoltageTimingCompesationChartData { get; set; }
        public byte[] FuelPressureCorrectionChartData { get; set; }
        /// <summary>
        /// Ten separate properties numbered from 1, not an array, so code that visits every output
        /// must name GP1 through GP10 one by one; each stays null until assigned.
        /// </summary>
        public GPOutput GP1 { get; set; }
        public GPOutput GP2 { get; set; }
        public GPOutput GP3 { get; set; }
        public GPOutput GP4 { get; set; }
        public GPOutput GP5 { get; set; }
        public GPOutput GP6 { get; set; }
        public GPOutput GP7 { get; set; }
        public GPOutput GP8 { get; set; }
        public GPOutput GP9 { get; set; }
        public GPOutput GP10 { get; set; }
        /// <summary>
        /// The intake matrix is declared here and the exhaust matrix further down, after the pin
        /// indexes, and the two are independent arrays.
        /// </summary>
        public byte[] CamIntakeMatrixData { get; set; }
        /// <summary>
        /// Eight coil and eight injector pin indexes numbered from 1, plus the other pin index
        /// fields elsewhere; nothing here checks that two outputs avoid using the same index.
        /// </summary>
        public int Coil1PinIndex { get; set; }
        public int Coil2PinIndex { get; set; }
        public int Coil3PinIndex { get; set; }
        public int Coil4PinIndex { get; set; }
        public int Coil5PinIndex { get; set; }
        public int Coil6PinIndex { get; set; }
        public int Coil7PinIndex { get; set; }
        public int Coil8PinIndex { get; set; }
        public int Injector1PinIndex { get; set; }
        public int Injector2PinIndex { get; set; }
        public int Injector3PinIndex { get; set; }
        public int Injector4PinIndex { get; set; }
        public int Injector5PinIndex { get; set; }
        public int Injector6PinIndex { get; set; }
        public int Injector7PinIndex { get; set; }
        public int Injector8PinIndex { get; set; }
        public int AntiLagPinIndex { get; set; }
        public byte[] CamExhaustMatrixData { get; set; }
        public int failSafeValue { get; set; }

        // [pages-for-main] SensorsPage's old names that no write of its ties to a setup offset; not read from the unit.
        public int AspirationTypeID { get; set; }
        public int FuelCalculationTypeID { get; set; }
        public int HomeTeeth { get; set; }
        public int IdleControlTypeID { get; set; }
        public int IdleCutOffTPS { get; set; }
        public int IdleDownResponse { get; set; }
        public int IdleHighResponse { get; set; }
        public int IdleLowResponse { get; set; }
        public int IdleRPM { get; set; }
        public int IdleStartPercentage { get; set; }
        public int IdleUpResponse { get; set; }
        /// <summary>
        /// Separate from LambdaLowRPMLimit above; nothing keeps the two equal.
        /// </summary>
        public int LambdaRPMLowLimit { get; set; }
        public int LambdaSensorTypeID { get; set; }
        public int LambdaVacuumHighLimit { get; set; }
        /// <summary>
        /// A bool, while UseMAPAsAltitudeSensor above is an int; the two are independent.
        /// </summary>
        public bool MapAltitudeSensorSwop { get; set; }
        public int POTRegister { get; set; }
        // Transmission-controller members
        public short MapSelectionTypeID { get; set; }
        public short OilTemperature1SensorTypeID { get; set; }
        public short OilTemperature2SensorTypeID { get; set; }
        public short ShifterSensorTypeID { get; set; }
        public short TipTronicTypeID { get; set; }
        public short CylindersTypeID { get; set; }
        public short RPMSpeedSensorTypeID { get; set; }
        /// <summary>
        /// These switch-like members, with OverDriveSwitch, SportSwitch, RPMInputActive,
        /// SpeedOutputOn and the shaft sensor Active fields, are ints rather than bools, so the
        /// class doesn't limit them to two states.
        /// </summary>
        public int BrakeSwitch { get; set; }
        public int FourWheelDrive { get; set; }
        public int LowRangeSwitch { get; set; }
        public int TransferBoxRatioPercentage { get; set; }
        /// <summary>
        /// Four separate calibration ints numbered from 1, set and read individually.
        /// </summary>
        public int MapCalibration1 { get; set; }
        public int MapCalibration2 { get; set; }
        public int MapCalibration3 { get; set; }
        public int MapCalibration4 { get; set; }
        public int OilTemperature1CalibrationPercentage { get; set; }
        /// <summary>
        /// Each temperature has its own max-gear value; nothing checks those gears against
        /// NumberOfGears or keeps Cold, High and Overheat in any order.
        /// </summary>
        public int OverheatTemperature { get; set; }
        public int OverheatTemperatureMaxGear { get; set; }
        public int HighTemperature { get; set; }
        public int HighTemperatureMaxGear { get; set; }
        public int ColdTemperature { get; set; }
        public int ColdTemperatureMaxGear { get; set; }
        public int OilTemperature2CalibrationPercentage { get; set; }
        public int OverDriveSwitch { get; set; }
        public int RPMInputActive { get; set; }
        public int EngineIdleRPM { get; set; }
        public int EngineMaxRPM { get; set; }
        public int RPMPulsesPerRevolution { get; set; }
        public int SecondGearStart { get; set; }
        public int ShifterTypeID { get; set; }
        /// <summary>
        /// Eight separate shifter calibration ints, P, R, N and D, then 1 to 4; nothing checks them
        /// against ShifterTypeID.
        /// </summary>
        public int ShifterCalibrationP { get; set; }
        public int ShifterCalibrationR { get; set; }
        public int ShifterCalibrationN { get; set; }
        public int ShifterCalibrationD { get; set; }
        public int ShifterCalibration1 { get; set; }
        public int ShifterCalibration2 { get; set; }
        public int ShifterCalibration3 { get; set; }
        public int ShifterCalibration4 { get; set; }
        public int SpeedInputShaftSensorActive { get; set; }
        public int SpeedInputShaftSensorPulsesPerRevolution { get; set; }
        public int SpeedInputShaftSensorCalibrationPercentage { get; set; }
        public int SpeedOutputShaftSensorActive { get; set; }
        public int SpeedOutputShaftSensorPulsesPerRevolution { get; set; }
        public int SpeedOutputShaftSensorCalibrationPercentage { get; set; }
        public int SportSwitch { get; set; }
        public int SpeedOutputOn { get; set; }
        public int SpeedOutputPulses { get; set; }
        public int SpeedometerCalibration { get; set; }
        /// <summary>
        /// Not checked against Gear1Data to Gear10Data; a count above 10 has no matching property,
        /// and any GearData left unassigned is null.
        /// </summary>
        public int NumberOfGears { get; set; }
        public int TorqueConverterStallSpeed { get; set; }
        public int MaximumSpeed { get; set; }
        /// <summary>
        /// High and Low lockup percentages are plain ints with no check that High is the larger.
        /// </summary>
        public int LockupTPSHighPercentage { get; set; }
        public int LockupTPSLowPercentage { get; set; }
        /// <summary>
        /// These counts are not checked against the four line-pressure arrays and two
        /// oil-temperature arrays below, each of which stays null until assigned.
        /// </summary>
        public int NumberOfShiftSolenoids { get; set; }
        public int NumberOfLinePressureGraphs { get; set; }
        public int NumberOfOilTemperatureGraphs { get; set; }
        public GearData Gear1Data { get; set; }
        public GearData Gear2Data { get; set; }
        public GearData Gear3Data { get; set; }
        public GearData Gear4Data { get; set; }
        public GearData Gear5Data { get; set; }
        public GearData Gear6Data { get; set; }
        public GearData Gear7Data { get; set; }
        public GearData Gear8Data { get; set; }
        public GearData Gear9Data { get; set; }
        public GearData Gear10Data { get; set; }
        public byte[] LinePressureOneGraphData { get; set; }
        public byte[] LinePressureTwoGraphData { get; set; }
        public byte[] LinePressureThreeGraphData { get; set; }
        public byte[] LinePressureFourGraphData { get; set; }
        public byte[] OilTemperature10KGraphData { get; set; }
        public byte[] OilTemperature2KGraphData { get; set; }

        // [features] GeneralPage's and FuelPage's old names that no write ties to a setup offset; not read from the unit.
        public bool SetupSave { get; set; }
        /// <summary>
        /// Separate from PostStartEnrichment above; each property holds only what is written to it.
        /// </summary>
        public int StartEnrichment { get; set; }
        public int MaxFueling { get; set; }
        /// <summary>
        /// Kept apart from PreStartPrimePulse above, so the two can differ.
        /// </summary>
        public int StartPrimePulseMilliseconds { get; set; }
        public int FuelCutOffVacuum { get; set; }
        public int FuelCutOffRPM { get; set; }
        public int InjectionTeeth { get; set; }
        public int InjectorRatioValue { get; set; }
        /// <summary>
        /// An int, while InjectionType above is a short, so copying this value there needs a cast
        /// that wraps values beyond the short range.
        /// </summary>
        public int InjectionTypeID { get; set; }
        public int ThrottleSelectionTypeID { get; set; }
    }
}
