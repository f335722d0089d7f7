/*
 * Holds a lower and an upper bound for each numeric setting as a pair of public properties ending
 * in Min and Max, and fills in default bounds when an instance is created. The parameterless
 * constructor assigns most pairs, mostly 0 to 255, with wider, fractional, negative or narrow
 * bounds where its assignments set them. Two blocks near the end get 255 at both ends from
 * property initializers, which run before the constructor body and are never reassigned by it.
 * Pairs that neither the constructor nor an initializer touches keep the default 0 at both ends.
 * There are no other methods, and every property can be overwritten after construction, so the
 * values here are only starting bounds.
 */
using System;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace MyApp.Models
{
    /// <summary>
    /// A plain data holder: all members are read-write auto-properties, so reading a bound is a
    /// getter call and nothing is computed. Most pairs are double, and the AltitudeInput and
    /// EnableAndroidCommunication pairs are byte. Setters do not compare a Min with its Max, so a
    /// caller that writes Max below Min gets that pair stored exactly as written.
    /// </summary>
    public class LimitTable
    {
        /// <summary>
        /// Runs after the property initializers further down, so the 255/255 pairs are already in
        /// place when this body starts, and nothing here changes them. Each statement is a plain
        /// store, so their order only matters when one property is assigned twice, and then the
        /// later store is the one that stays. Integer literals such as 255 widen to double on
        /// assignment, so TimingSensorMax holds 255.0.
        /// </summary>
        public LimitTable()
        {
            // Most pairs in this constructor follow the pattern starting here: a lower bound of 0
            // and an upper bound of 255. Pairs that break that pattern are the ones to check
            // before treating a bound as generic.
            TimingSensorMin = 0;
            TimingSensorMax = 255;

            GearTeethMin = 0;
            GearTeethMax = 255;

            IgnitionCoilTypeMin = 0;
            // The upper bound is 3, not 255, so this pair allows four whole values from 0 to 3.
            // AcceleratorPumpType, IdleControlType and CrankSensorType also use 0..3.
            IgnitionCoilTypeMax = 3;

            InjectorRatioMin = 0;
            InjectorRatioMax = 255;

            PreStartPrimePulseMin = 0;
            PreStartPrimePulseMax = 255;

            TPSSensorModeMin = 0;
            TPSSensorModeMax = 255;

            WaterTempSensorModeMin = 0;
            WaterTempSensorModeMax = 255;

            AirTempSensorModeMin = 0;
            AirTempSensorModeMax = 255;

            LambdaSensorModeMin = 0;
            LambdaSensorModeMax = 255;

            MapSensorModeMin = 0;
            MapSensorModeMax = 255;

            LambdaTargetVoltsMin = 0;
            LambdaTargetVoltsMax = 255;

            LambdaControlPercentageMin = 0;
            LambdaControlPercentageMax = 255;

            LambdaNumberOfSamplesMin = 0;
            LambdaNumberOfSamplesMax = 255;

            DualMapSwitchMin = 0;
            // The upper bound is 1, so this pair allows only 0 and 1. EngineShutdownType,
            // LambdaSensorBandType, AdjustmentType, EnableAndroidCommunication and
            // UseMAPAsAltitudeSensor use the same 0..1 bounds.
            DualMapSwitchMax = 1;

            POTSelectionTypeMin = 0;
            // The upper bound is 5, giving six whole values from 0 to 5, the same as InjectionType
            // and CoilPackCombinationTypeID.
            POTSelectionTypeMax = 5;

            FuelCutRPMMin = 0;
            // 25500 is the ceiling that the RPM-named pairs in this constructor use instead of
            // 255. TimingGraphSplit, CamIntakeRPMResolution, CamExhaustRPMResolution,
            // TachoOutputPulsesPerRPM and RPMOutputPinIndex get it too.
            FuelCutRPMMax = 25500;

            FuelCutVacuumMin = Convert.ToDouble(0);
            FuelCutVacuumMax = Convert.ToDouble(2.5);

            IdleActiveTPSMin = 0;
            IdleActiveTPSMax = 255;

            LambdaLowRPMLimitMin = 0;
            LambdaLowRPMLimitMax = 25500;

            LambdaHighLoadLimitMin = 0;
            LambdaHighLoadLimitMax = 255;

            CrankTDCSensorModeMin = 0;
            CrankTDCSensorModeMax = 255;

            // CamHomeSensorMode is assigned again near the end of the constructor with the same
            // 0..255. The later store overwrites this one, so changing only these two lines would
            // have no effect once construction finishes.
            CamHomeSensorModeMin = 0;
            CamHomeSensorModeMax = 255;

            BatterySensorModeMin = 0;
            BatterySensorModeMax = 255;

            AcceleratorPumpVacuumSensitivityMin = 0;
            AcceleratorPumpVacuumSensitivityMax = 255;

            AcceleratorPumpVacuumPercentageEnrichmentMin = Convert.ToDouble(0);
            // The fractional ceiling 25.5 appears on the AcceleratorPump percentage-enrichment
            // pairs, MaxInjectionTime, PostStartEnrichment, MicroFuelingInjectionTimeLimit, both
            // CoilChargeTime pairs and FuelOffset. Like 2.5, it is stored exactly in a double.
            AcceleratorPumpVacuumPercentageEnrichmentMax = Convert.ToDouble(25.5);

            AcceleratorPumpVacuumMaxRPMMin = 0;
            // The vacuum and TPS accelerator-pump groups are set up symmetrically. Each has
            // Sensitivity 0..255, PercentageEnrichment 0..25.5 and MaxRPM 0..25500, and the
            // Strokes pairs assigned later are 0..255 for both.
            AcceleratorPumpVacuumMaxRPMMax = 25500;

            AcceleratorPumpTPSSensitivityMin = 0;
            AcceleratorPumpTPSSensitivityMax = 255;

            AcceleratorPumpTPSPercentageEnrichmentMin = Convert.ToDouble(0);
            AcceleratorPumpTPSPercentageEnrichmentMax = Convert.ToDouble(25.5);

            AcceleratorPumpTPSMaxRPMMin = 0;
            AcceleratorPumpTPSMaxRPMMax = 25500;

            CamIntakeRPMResolutionMin = 0;
            CamIntakeRPMResolutionMax = 25500;

            CamExhaustRPMResolutionMin = 0;
            CamExhaustRPMResolutionMax = 25500;

            CamIntakeTypeMin = 0;
            CamIntakeTypeMax = 255;

            CamExhaustTypeMin = 0;
            CamExhaustTypeMax = 255;

            // This pair is 0..25500, but IdleRPM in the initializer block below is a separate pair
            // fixed at 255/255, so the two names do not share bounds.
            IdleControlTargetRPMMin = 0;
            IdleControlTargetRPMMax = 25500;

            // A percentage-named pair that still gets the 0..255 ceiling rather than 0..100. The
            // same holds for the two temperature-sensor CalibratePercentage pairs and
            // LambdaControlPercentage.
            IdleControlStartOpeningPercentageMin = 0;
            IdleControlStartOpeningPercentageMax = 255;

            AcceleratorPumpTypeMin = 0;
            AcceleratorPumpTypeMax = 3;

            TPSOffsetLowMin = 0;
            TPSOffsetLowMax = 255;

            TPSOffsetHighMin = 0;
            TPSOffsetHighMax = 255;

            SecondSplitFuelMin = 0;
            SecondSplitFuelMax = 255;

            FourthSplitFuelMin = 0;
            FourthSplitFuelMax = 255;

            MaxInjectionTimeMin = Convert.ToDouble(0);
            // A Max of 25.5 and a Min of 0.0 mean a value such as 25.6 falls outside this pair,
            // while 25.5 itself is the top of the range.
            MaxInjectionTimeMax = Convert.ToDouble(25.5);

            PostStartEnrichmentMin = Convert.ToDouble(0);
            PostStartEnrichmentMax = Convert.ToDouble(25.5);

            WaterTemperatureSensorCalibratePercentageMin = 0;
            WaterTemperatureSensorCalibratePercentageMax = 255;

            // Although this pair counts pulses, it takes the 25500 ceiling of the RPM-named pairs
            // rather than 255.
            TachoOutputPulsesPerRPMMin = 0;
            TachoOutputPulsesPerRPMMax = 25500;

            LaunchControlRPMLimiterMin = 0;
            LaunchControlRPMLimiterMax = 25500;

            // One of only two pairs in this table with a negative lower bound; AntiLagSparkTiming
            // is the other, with the same -30..60. The span is 90 wide, from -30.0 to 60.0 once
            // widened to double.
            LaunchControlTimingMin = -30;
            LaunchControlTimingMax = 60;

            LaunchControlFuelEnrichmentMin = 0;
            LaunchControlFuelEnrichmentMax = 255;

            TwoStrokeEngineMin = 0;
            TwoStrokeEngineMax = 255;

            AirTemperatureSensorCalibratePercentageMin = 0;
            AirTemperatureSensorCalibratePercentageMax = 255;

            EngineTypeMin = 0;
            EngineTypeMax = 255;

            MapSensorCalibrateRangeGainMin = 0;
            MapSensorCalibrateRangeGainMax = 255;

            IdleControlOpenResponseTimeMin = 0;
            IdleControlOpenResponseTimeMax = 255;

            IdleControlCloseResponseTimeMin = 0;
            IdleControlCloseResponseTimeMax = 255;

            IdleControlMinCloseDutyMin = 0;
            IdleControlMinCloseDutyMax = 255;

            IdleControlMaxOpenDutyMin = 0;
            IdleControlMaxOpenDutyMax = 255;

            ThirdSplitFuelMin = 0;
            ThirdSplitFuelMax = 255;

            // This 0..3 pair is separate from IdleControlTypeID further down, which is fixed at
            // 255/255, so code that reads one name does not see the other's bounds.
            IdleControlTypeMin = 0;
            IdleControlTypeMax = 3;

            FuelTuningModeMin = 0;
            // The upper bound is 4, giving five whole values from 0 to 4, the same bounds
            // TimeTuningMode gets.
            FuelTuningModeMax = 4;

            TimingGraphSplitMin = 0;
            // Gets the 25500 ceiling even though its name carries no RPM, so it follows the wide
            // pattern, not the 0..255 one.
            TimingGraphSplitMax = 25500;

            MaximumTimingMin = 0;
            MaximumTimingMax = 255;

            ThrottleSelectionTypeMin = 0;
            ThrottleSelectionTypeMax = 255;

            MaxTrailingDegreesMin = 0;
            MaxTrailingDegreesMax = 255;

            MicroFuelingInjectorDutyLimitMin = 0;
            MicroFuelingInjectorDutyLimitMax = 255;

            MicroFuelingInjectorRatioAdjustmentMin = 0;
            MicroFuelingInjectorRatioAdjustmentMax = 255;

            MicroFuelingInjectionTimeLimitMin = Convert.ToDouble(0);
            MicroFuelingInjectionTimeLimitMax = Convert.ToDouble(25.5);

            ManifoldPressureLimitMin = 0;
            ManifoldPressureLimitMax = 255;

            HighTemperatureLimitMin = 0;
            HighTemperatureLimitMax = 255;

            LambdaStartUpDelaySecondsMin = 0;
            LambdaStartUpDelaySecondsMax = 255;

            InjectionSyncToothMin = 0;
            InjectionSyncToothMax = 255;

            InjectionTypeMin = 0;
            // This 0..5 pair is separate from InjectionTypeID, which the initializer block fixes
            // at 255/255.
            InjectionTypeMax = 5;

            MapNumberMin = 0;
            MapNumberMax = 255;

            CrankTDCSensorTestModeMin = 0;
            CrankTDCSensorTestModeMax = 255;

            TPSOperationMin = 0;
            TPSOperationMax = 255;

            TPSGainMin = 0;
            TPSGainMax = 255;

            LaunchLimiterTypeMin = 0;
            // LaunchLimiterType, EngineLimiterType, LaunchActivationMethodType and
            // MicroFuelingType all use 0..2, three whole values.
            LaunchLimiterTypeMax = 2;

            EngineLimiterTypeMin = 0;
            EngineLimiterTypeMax = 2;

            AuxiliaryOneMin = 0;
            AuxiliaryOneMax = 255;

            LaunchActivationMethodTypeMin = 0;
            LaunchActivationMethodTypeMax = 2;

            CylindersTypeMin = 0;
            // CylindersType is bounded 0..12, while CylindersTypeID in the transmission-controller
            // block is never assigned and stays at 0/0.
            CylindersTypeMax = 12;

            RPMRangeMin = 0;
            RPMRangeMax = 25500;

            CoilChargeTimeHighMin = Convert.ToDouble(0);
            CoilChargeTimeHighMax = Convert.ToDouble(25.5);

            MapScaleMin = Convert.ToDouble(0);
            // MapScale is a double with bounds 0.0 to 7.0. DualMapLocation, assigned near the end,
            // also uses 0..7.
            MapScaleMax = Convert.ToDouble(7);

            NormalRPMLimitMin = 0;
            NormalRPMLimitMax = 25500;

            EngineShutdownTypeMin = 0;
            EngineShutdownTypeMax = 1;

            CoilPackCombinationTypeIDMin = 0;
            // Its 0..5 bounds match the range noted beside the property declaration.
            CoilPackCombinationTypeIDMax = 5;

            HighTemperatureRPMLimitMin = 0;
            HighTemperatureRPMLimitMax = 25500;

            FuelPressureModeMin = 0;
            FuelPressureModeMax = 255;

            FuelSensorValueMin = 0;
            FuelSensorValueMax = 255;

            FuelSensorCalibrateRangeGainMin = 0;
            FuelSensorCalibrateRangeGainMax = 255;

            FuelControlSensitivityMin = 0;
            FuelControlSensitivityMax = 255;

            CoilChargeTimeLowMin = Convert.ToDouble(0);
            CoilChargeTimeLowMax = Convert.ToDouble(25.5);

            FirstSplitFuelMin = 0;
            FirstSplitFuelMax = 255;

            IgnitionTimingAdjustmentMin = 0;
            IgnitionTimingAdjustmentMax = 255;

            VTechTPSMin = 0;
            VTechTPSMax = 255;

            FifthSplitFuelMin = 0;
            FifthSplitFuelMax = 255;

            AuxiliaryTwoMin = 0;
            AuxiliaryTwoMax = 255;

            POTValueMin = 0;
            POTValueMax = 255;

            FuelSafetyPressureMin = 0;
            FuelSafetyPressureMax = 255;

            MapSyncToothMin = 0;
            MapSyncToothMax = 255;

            AltitudeSelectionTypeMin = 0;
            AltitudeSelectionTypeMax = 255;

            MicroFuelingTypeMin = 0;
            MicroFuelingTypeMax = 2;

            AspirationTypeMin = 0;
            // AspirationType gets 0..255 here, while AspirationTypeID, declared in the initializer
            // block, stays fixed at 255/255.
            AspirationTypeMax = 255;

            InjectorRealtimeActivateMin = 0;
            InjectorRealtimeActivateMax = 255;

            TimingRealtimeActivateMin = 0;
            TimingRealtimeActivateMax = 255;

            LambdaRPMHighLimitMin = 0;
            // LambdaRPMHighLimit gets 0..25500 here, while LambdaRPMLowLimit is not assigned in
            // this constructor and keeps its 255/255 initializer. So the high and low pairs do not
            // share a scale by default, and LambdaLowRPMLimit is yet another pair, 0..25500.
            LambdaRPMHighLimitMax = 25500;

            FuelCutTPSMin = 0;
            FuelCutTPSMax = 255;

            AltitudeSensorCalibrateRangeGainMin = 0;
            AltitudeSensorCalibrateRangeGainMax = 255;

            TimeTuningModeMin = 0;
            TimeTuningModeMax = 4;

            TPSCalibrateRegisterMin = 0;
            TPSCalibrateRegisterMax = 255;

            FuelMatrixRPMResolutionMin = 0;
            FuelMatrixRPMResolutionMax = 25500;

            TimingMatrixRPMResolutionMin = 0;
            TimingMatrixRPMResolutionMax = 25500;

            Cam1LevelInputModeMin = 0;
            Cam1LevelInputModeMax = 255;

            Cam2LevelInputModeMin = 0;
            Cam2LevelInputModeMax = 255;

            LambdaSensorBandTypeMin = 0;
            LambdaSensorBandTypeMax = 1;

            FuelPumpLowLimitMin = 0;
            FuelPumpLowLimitMax = 255;

            FuelPumpHighLimitMin = 0;
            FuelPumpHighLimitMax = 255;

            AcceleratorPumpTPSStrokesMin = 0;
            AcceleratorPumpTPSStrokesMax = 255;

            AcceleratorPumpVacuumStrokesMin = 0;
            AcceleratorPumpVacuumStrokesMax = 255;

            FuelOffsetMin = Convert.ToDouble(0);
            FuelOffsetMax = Convert.ToDouble(25.5);

            VVTICam1RPMHighMin = 0;
            VVTICam1RPMHighMax = 25500;

            VVTICam1RPMLowMin = 0;
            VVTICam1RPMLowMax = 25500;

            VVTICam1TPSMin = 0;
            VVTICam1TPSMax = 255;

            VVTICam2RPMHighMin = 0;
            VVTICam2RPMHighMax = 25500;

            VVTICam2RPMLowMin = 0;
            VVTICam2RPMLowMax = 25500;

            VVTICam2TPSMin = 0;
            VVTICam2TPSMax = 255;

            VVTIIntakeRPMHighMin = 0;
            VVTIIntakeRPMHighMax = 25500;

            VVTIIntakeRPMLowMin = 0;
            VVTIIntakeRPMLowMax = 25500;

            VVTIIntakeTPSMin = 0;
            VVTIIntakeTPSMax = 255;

            FlatShiftDelayMin = 0;
            FlatShiftDelayMax = 255;

            AntiLagMin = 0;
            AntiLagMax = 255;

            AntiLagMinimumRPMMin = 0;
            AntiLagMinimumRPMMax = 25500;

            NumberOfGPOutputsAvailableMin = 0;
            NumberOfGPOutputsAvailableMax = 255;

            OnboardMapSensorMin = 0;
            OnboardMapSensorMax = 255;

            RPMOutputPinIndexMin = 0;
            // Named as an index but assigned the 25500 ceiling of the RPM-named pairs, so an index
            // check against this Max admits values far above 255.
            RPMOutputPinIndexMax = 25500;

            // The eight injector trim pairs, INJ1 to INJ8, share 90..110, ten either side of 100.
            // Apart from the 255/255 blocks, these are the only pairs whose lower bound is above
            // zero.
            INJ1TrimValueMin = 90;
            INJ1TrimValueMax = 110;

            INJ2TrimValueMin = 90;
            INJ2TrimValueMax = 110;

            INJ3TrimValueMin = 90;
            INJ3TrimValueMax = 110;

            INJ4TrimValueMin = 90;
            INJ4TrimValueMax = 110;

            INJ5TrimValueMin = 90;
            INJ5TrimValueMax = 110;

            INJ6TrimValueMin = 90;
            INJ6TrimValueMax = 110;

            INJ7TrimValueMin = 90;
            INJ7TrimValueMax = 110;

            INJ8TrimValueMin = 90;
            INJ8TrimValueMax = 110;

            NumberOfTrimInjectorsMin = 0;
            // The upper bound is 8, matching the count of INJ1 to INJ8 trim pairs declared in this
            // class.
            NumberOfTrimInjectorsMax = 8;

            POTOffsetLowMin = 0;
            POTOffsetLowMax = 255;

            POTOffsetHighMin = 0;
            POTOffsetHighMax = 255;

            LowWaterTempRPMLimitMin = 0;
            LowWaterTempRPMLimitMax = 25500;

            CrankSensorTypeMin = 0;
            CrankSensorTypeMax = 3;

            // Second assignment of CamHomeSensorMode. It runs after the first, so these are the
            // values the instance keeps, and any change to this pair must be made here, or at both
            // places.
            CamHomeSensorModeMin = 0;
            CamHomeSensorModeMax = 255;

            LaunchRecoverDelayMin = 0;
            LaunchRecoverDelayMax = 255;

            LaunchRapidFireFrequencyMin = 0;
            LaunchRapidFireFrequencyMax = 255;

            EngineRapidFireFrequencyMin = 0;
            EngineRapidFireFrequencyMax = 255;

            AdjustmentTypeMin = 0;
            // Narrow 0..1 pair. It is assigned here although its properties are declared in the
            // middle of the class; declaration order has no effect on which value it holds.
            AdjustmentTypeMax = 1;

            AntiLagSparkTimingMin = -30;
            // Same -30..60 as LaunchControlTiming. The Min assignment stores -30.0 in a double,
            // which can hold the negative value.
            AntiLagSparkTimingMax = 60;

            AntiLagFuelEnrichmentMin = 0;
            AntiLagFuelEnrichmentMax = 255;

            AntiLagMapVacuumCutOffMin = Convert.ToDouble(0);
            AntiLagMapVacuumCutOffMax = Convert.ToDouble(2.5);

            AntiLagTPSCutOffMin = 0;
            AntiLagTPSCutOffMax = 255;

            AltitudeInputMin = 0;
            // AltitudeInput is byte-typed, so the int constants convert implicitly because they
            // fit in 0..255. A constant above 255 here would not compile, so 255 is the largest
            // Max this pair can hold.
            AltitudeInputMax = 255;

            EnableAndroidCommunicationMin = 0;
            // Also byte-typed, with 0..1. Unlike the double pairs, a fractional value cannot be
            // stored in these properties.
            EnableAndroidCommunicationMax = 1;

            // Max is assigned before Min here and on the next pair. Since the setters are plain
            // stores, the order does not change the result.
            MapSensorCalibrateZeroOffsetMax = 255;
            MapSensorCalibrateZeroOffsetMin = 0;

            AltitudeSensorCalibrateZeroOffsetMax = 255;
            AltitudeSensorCalibrateZeroOffsetMin = 0;

            FuelSensorCalibrateZeroOffsetMin = 0;
            FuelSensorCalibrateZeroOffsetMax = 255;

            SynchronizingToothMin = 0;
            SynchronizingToothMax = 255;

            UseMAPAsAltitudeSensorMin = 0;
            // This 0..1 pair is separate from MapAltitudeSensorSwop, which is fixed at 255/255 by
            // its initializer.
            UseMAPAsAltitudeSensorMax = 1;

            DualMapLocationMin = 0;
            // The upper bound is 7, giving eight whole values from 0 to 7.
            DualMapLocationMax = 7;

            WaterTempHotCalibrationMin = 0;
            // Last assignments in the constructor. Properties not assigned anywhere above and
            // without an initializer keep 0 at both ends after construction.
            WaterTempHotCalibrationMax = 255;

            AirTempHotCalibrationMin = 0;
            AirTempHotCalibrationMax = 255;

        }

        /// <summary>
        /// Properties start here. Their declaration order differs from the constructor's assignment
        /// order in places, for example AdjustmentType, FuelSensorCalibrateZeroOffset and
        /// EngineLimiterType, so look up a pair's default by name, not by position.
        /// </summary>
        public double TimingSensorMin { get; set; }
        public double TimingSensorMax { get; set; }

        public double GearTeethMin { get; set; }
        public double GearTeethMax { get; set; }

        public double IgnitionCoilTypeMin { get; set; }
        public double IgnitionCoilTypeMax { get; set; }

        public double InjectorRatioMin { get; set; }
        public double InjectorRatioMax { get; set; }

        public double PreStartPrimePulseMin { get; set; }
        public double PreStartPrimePulseMax { get; set; }

        public double TPSSensorModeMin { get; set; }
        public double TPSSensorModeMax { get; set; }

        public double WaterTempSensorModeMin { get; set; }
        public double WaterTempSensorModeMax { get; set; }

        public double AirTempSensorModeMin { get; set; }
        public double AirTempSensorModeMax { get; set; }

        public double LambdaSensorModeMin { get; set; }
        public double LambdaSensorModeMax { get; set; }

        public double MapSensorModeMin { get; set; }
        public double MapSensorModeMax { get; set; }

        public double LambdaTargetVoltsMin { get; set; }
        public double LambdaTargetVoltsMax { get; set; }

        public double LambdaControlPercentageMin { get; set; }
        public double LambdaControlPercentageMax { get; set; }

        public double LambdaNumberOfSamplesMin { get; set; }
        public double LambdaNumberOfSamplesMax { get; set; }

        public double DualMapSwitchMin { get; set; }
        public double DualMapSwitchMax { get; set; }

        public double POTSelectionTypeMin { get; set; }
        public double POTSelectionTypeMax { get; set; }

        public double FuelCutRPMMin { get; set; }
        public double FuelCutRPMMax { get; set; }

        public double FuelCutVacuumMin { get; set; }
        public double FuelCutVacuumMax { get; set; }

        public double IdleActiveTPSMin { get; set; }
        public double IdleActiveTPSMax { get; set; }

        public double LambdaLowRPMLimitMin { get; set; }
        public double LambdaLowRPMLimitMax { get; set; }

        public double LambdaHighLoadLimitMin { get; set; }
        public double LambdaHighLoadLimitMax { get; set; }

        public double CrankTDCSensorModeMin { get; set; }
        public double CrankTDCSensorModeMax { get; set; }

        /// <summary>
        /// Assigned twice in the constructor; the later assignment is the one that determines the
        /// value after construction.
        /// </summary>
        public double CamHomeSensorModeMin { get; set; }
        public double CamHomeSensorModeMax { get; set; }

        public double BatterySensorModeMin { get; set; }
        public double BatterySensorModeMax { get; set; }

        public double AcceleratorPumpVacuumSensitivityMin { get; set; }
        public double AcceleratorPumpVacuumSensitivityMax { get; set; }

        public double AcceleratorPumpVacuumPercentageEnrichmentMin { get; set; }
        public double AcceleratorPumpVacuumPercentageEnrichmentMax { get; set; }

        public double AcceleratorPumpVacuumMaxRPMMin { get; set; }
        public double AcceleratorPumpVacuumMaxRPMMax { get; set; }

        public double AcceleratorPumpTPSSensitivityMin { get; set; }
        public double AcceleratorPumpTPSSensitivityMax { get; set; }

        public double AcceleratorPumpTPSPercentageEnrichmentMin { get; set; }
        public double AcceleratorPumpTPSPercentageEnrichmentMax { get; set; }

        public double AcceleratorPumpTPSMaxRPMMin { get; set; }
        public double AcceleratorPumpTPSMaxRPMMax { get; set; }

        public double CamIntakeRPMResolutionMin { get; set; }
        public double CamIntakeRPMResolutionMax { get; set; }

        public double CamExhaustRPMResolutionMin { get; set; }
        public double CamExhaustRPMResolutionMax { get; set; }

        public double CamIntakeTypeMin { get; set; }
        public double CamIntakeTypeMax { get; set; }

        public double CamExhaustTypeMin { get; set; }
        public double CamExhaustTypeMax { get; set; }

        public double IdleControlTargetRPMMin { get; set; }
        public double IdleControlTargetRPMMax { get; set; }

        public double IdleControlStartOpeningPercentageMin { get; set; }
        public double IdleControlStartOpeningPercentageMax { get; set; }

        public double AcceleratorPumpTypeMin { get; set; }
        public double AcceleratorPumpTypeMax { get; set; }

        public double TPSOffsetLowMin { get; set; }
        public double TPSOffsetLowMax { get; set; }

        public double TPSOffsetHighMin { get; set; }
        public double TPSOffsetHighMax { get; set; }

        public double SecondSplitFuelMin { get; set; }
        public double SecondSplitFuelMax { get; set; }

        public double FourthSplitFuelMin { get; set; }
        public double FourthSplitFuelMax { get; set; }

        public double MaxInjectionTimeMin { get; set; }
        public double MaxInjectionTimeMax { get; set; }

        public double PostStartEnrichmentMin { get; set; }
        public double PostStartEnrichmentMax { get; set; }

        public double WaterTemperatureSensorCalibratePercentageMin { get; set; }
        public double WaterTemperatureSensorCalibratePercentageMax { get; set; }

        public double TachoOutputPulsesPerRPMMin { get; set; }
        public double TachoOutputPulsesPerRPMMax { get; set; }

        public double LaunchControlRPMLimiterMin { get; set; }
        public double LaunchControlRPMLimiterMax { get; set; }

        /// <summary>
        /// A double pair whose default lower bound is negative, so code that assumes every Min is
        /// zero or more does not hold for this pair.
        /// </summary>
        public double LaunchControlTimingMin { get; set; }
        public double LaunchControlTimingMax { get; set; }

        public double LaunchControlFuelEnrichmentMin { get; set; }
        public double LaunchControlFuelEnrichmentMax { get; set; }

        public double TwoStrokeEngineMin { get; set; }
        public double TwoStrokeEngineMax { get; set; }

        public double AirTemperatureSensorCalibratePercentageMin { get; set; }
        public double AirTemperatureSensorCalibratePercentageMax { get; set; }

        public double EngineTypeMin { get; set; }
        public double EngineTypeMax { get; set; }

        public double MapSensorCalibrateRangeGainMin { get; set; }
        public double MapSensorCalibrateRangeGainMax { get; set; }

        public double IdleControlOpenResponseTimeMin { get; set; }
        public double IdleControlOpenResponseTimeMax { get; set; }

        public double IdleControlCloseResponseTimeMin { get; set; }
        public double IdleControlCloseResponseTimeMax { get; set; }

        public double IdleControlMinCloseDutyMin { get; set; }
        public double IdleControlMinCloseDutyMax { get; set; }

        public double IdleControlMaxOpenDutyMin { get; set; }
        public double IdleControlMaxOpenDutyMax { get; set; }

        public double ThirdSplitFuelMin { get; set; }
        public double ThirdSplitFuelMax { get; set; }

        public double IdleControlTypeMin { get; set; }
        public double IdleControlTypeMax { get; set; }

        public double FuelTuningModeMin { get; set; }
        public double FuelTuningModeMax { get; set; }

        public double TimingGraphSplitMin { get; set; }
        public double TimingGraphSplitMax { get; set; }

        /// <summary>
        /// Declared here but assigned near the end of the constructor, with 0..255.
        /// </summary>
        public double FuelSensorCalibrateZeroOffsetMin { get; set; }
        public double FuelSensorCalibrateZeroOffsetMax { get; set; }

        public double MaximumTimingMin { get; set; }
        public double MaximumTimingMax { get; set; }

        public double ThrottleSelectionTypeMin { get; set; }
        public double ThrottleSelectionTypeMax { get; set; }

        public double MaxTrailingDegreesMin { get; set; }
        public double MaxTrailingDegreesMax { get; set; }

        public double MicroFuelingInjectorDutyLimitMin { get; set; }
        public double MicroFuelingInjectorDutyLimitMax { get; set; }

        public double MicroFuelingInjectorRatioAdjustmentMin { get; set; }
        public double MicroFuelingInjectorRatioAdjustmentMax { get; set; }

        public double MicroFuelingInjectionTimeLimitMin { get; set; }
        public double MicroFuelingInjectionTimeLimitMax { get; set; }

        public double ManifoldPressureLimitMin { get; set; }
        public double ManifoldPressureLimitMax { get; set; }

        public double HighTemperatureLimitMin { get; set; }
        public double HighTemperatureLimitMax { get; set; }

        public double LambdaStartUpDelaySecondsMin { get; set; }
        public double LambdaStartUpDelaySecondsMax { get; set; }

        public double InjectionSyncToothMin { get; set; }
        public double InjectionSyncToothMax { get; set; }

        public double InjectionTypeMin { get; set; }
        public double InjectionTypeMax { get; set; }

        public double MapNumberMin { get; set; }
        public double MapNumberMax { get; set; }

        public double CrankTDCSensorTestModeMin { get; set; }
        public double CrankTDCSensorTestModeMax { get; set; }

        public double TPSOperationMin { get; set; }
        public double TPSOperationMax { get; set; }

        public double TPSGainMin { get; set; }
        public double TPSGainMax { get; set; }

        public double LaunchLimiterTypeMin { get; set; }
        public double LaunchLimiterTypeMax { get; set; }

        public double AuxiliaryOneMin { get; set; }
        public double AuxiliaryOneMax { get; set; }

        public double LaunchActivationMethodTypeMin { get; set; }
        public double LaunchActivationMethodTypeMax { get; set; }

        public double CylindersTypeMin { get; set; }
        public double CylindersTypeMax { get; set; }

        public double RPMRangeMin { get; set; }
        public double RPMRangeMax { get; set; }

        public double CoilChargeTimeHighMin { get; set; }
        public double CoilChargeTimeHighMax { get; set; }

        public double MapScaleMin { get; set; }
        public double MapScaleMax { get; set; }

        public double NormalRPMLimitMin { get; set; }
        public double NormalRPMLimitMax { get; set; }

        public double EngineShutdownTypeMin { get; set; }
        public double EngineShutdownTypeMax { get; set; }

        public double CoilPackCombinationTypeIDMin { get; set; }
        /// <summary>
        /// The Max property ends with a trailing comment. The constructor sets 5, consistent with
        /// it.
        /// </summary>
        public double CoilPackCombinationTypeIDMax { get; set; }	//from 0 to 5

        public double HighTemperatureRPMLimitMin { get; set; }
        public double HighTemperatureRPMLimitMax { get; set; }

        public double FuelPressureModeMin { get; set; }
        public double FuelPressureModeMax { get; set; }

        public double FuelSensorValueMin { get; set; }
        public double FuelSensorValueMax { get; set; }

        public double FuelSensorCalibrateRangeGainMin { get; set; }
        public double FuelSensorCalibrateRangeGainMax { get; set; }

        public double FuelControlSensitivityMin { get; set; }
        public double FuelControlSensitivityMax { get; set; }

        public double CoilChargeTimeLowMin { get; set; }
        public double CoilChargeTimeLowMax { get; set; }

        public double FirstSplitFuelMin { get; set; }
        public double FirstSplitFuelMax { get; set; }

        public double IgnitionTimingAdjustmentMin { get; set; }
        public double IgnitionTimingAdjustmentMax { get; set; }

        public double VTechTPSMin { get; set; }
        public double VTechTPSMax { get; set; }

        public double FifthSplitFuelMin { get; set; }
        public double FifthSplitFuelMax { get; set; }

        public double AuxiliaryTwoMin { get; set; }
        public double AuxiliaryTwoMax { get; set; }

        public double POTValueMin { get; set; }
        public double POTValueMax { get; set; }

        public double FuelSafetyPressureMin { get; set; }
        public double FuelSafetyPressureMax { get; set; }

        public double MapSyncToothMin { get; set; }
        public double MapSyncToothMax { get; set; }

        public double AltitudeSelectionTypeMin { get; set; }
        public double AltitudeSelectionTypeMax { get; set; }

        public double MicroFuelingTypeMin { get; set; }
        public double MicroFuelingTypeMax { get; set; }

        public double AspirationTypeMin { get; set; }
        public double AspirationTypeMax { get; set; }

        public double InjectorRealtimeActivateMin { get; set; }
        public double InjectorRealtimeActivateMax { get; set; }

        public double TimingRealtimeActivateMin { get; set; }
        public double TimingRealtimeActivateMax { get; set; }

        public double LambdaRPMHighLimitMin { get; set; }
        public double LambdaRPMHighLimitMax { get; set; }

        public double FuelCutTPSMin { get; set; }
        public double FuelCutTPSMax { get; set; }

        public double AltitudeSensorCalibrateRangeGainMin { get; set; }
        public double AltitudeSensorCalibrateRangeGainMax { get; set; }

        public double TimeTuningModeMin { get; set; }
        public double TimeTuningModeMax { get; set; }

        /// <summary>
        /// The constructor never assigns ECUCode and it has no initializer, so both bounds stay at
        /// 0.0. A range of 0 to 0 admits only zero.
        /// </summary>
        public double ECUCodeMin { get; set; }
        public double ECUCodeMax { get; set; }

        public double TPSCalibrateRegisterMin { get; set; }
        public double TPSCalibrateRegisterMax { get; set; }

        public double FuelMatrixRPMResolutionMin { get; set; }
        public double FuelMatrixRPMResolutionMax { get; set; }

        public double TimingMatrixRPMResolutionMin { get; set; }
        public double TimingMatrixRPMResolutionMax { get; set; }

        public double Cam1LevelInputModeMin { get; set; }
        public double Cam1LevelInputModeMax { get; set; }

        public double Cam2LevelInputModeMin { get; set; }
        public double Cam2LevelInputModeMax { get; set; }

        public double LambdaSensorBandTypeMin { get; set; }
        public double LambdaSensorBandTypeMax { get; set; }

        public double FuelPumpLowLimitMin { get; set; }
        public double FuelPumpLowLimitMax { get; set; }

        public double FuelPumpHighLimitMin { get; set; }
        public double FuelPumpHighLimitMax { get; set; }

        public double AcceleratorPumpTPSStrokesMin { get; set; }
        public double AcceleratorPumpTPSStrokesMax { get; set; }

        public double AcceleratorPumpVacuumStrokesMin { get; set; }
        public double AcceleratorPumpVacuumStrokesMax { get; set; }

        /// <summary>
        /// SponsorCounter has no constructor assignment or initializer, so it is 0/0 after
        /// construction.
        /// </summary>
        public double SponsorCounterMin { get; set; }
        public double SponsorCounterMax { get; set; }

        public double FuelOffsetMin { get; set; }
        public double FuelOffsetMax { get; set; }

        public double VVTICam1RPMHighMin { get; set; }
        public double VVTICam1RPMHighMax { get; set; }

        public double VVTICam1RPMLowMin { get; set; }
        public double VVTICam1RPMLowMax { get; set; }

        public double VVTICam1TPSMin { get; set; }
        public double VVTICam1TPSMax { get; set; }

        public double VVTICam2RPMHighMin { get; set; }
        public double VVTICam2RPMHighMax { get; set; }

        public double VVTICam2RPMLowMin { get; set; }
        public double VVTICam2RPMLowMax { get; set; }

        public double VVTICam2TPSMin { get; set; }
        public double VVTICam2TPSMax { get; set; }

        public double VVTIIntakeRPMHighMin { get; set; }
        public double VVTIIntakeRPMHighMax { get; set; }

        public double VVTIIntakeRPMLowMin { get; set; }
        public double VVTIIntakeRPMLowMax { get; set; }

        public double VVTIIntakeTPSMin { get; set; }
        public double VVTIIntakeTPSMax { get; set; }

        public double FlatShiftDelayMin { get; set; }
        public double FlatShiftDelayMax { get; set; }

        public double AntiLagMin { get; set; }
        public double AntiLagMax { get; set; }

        public double AntiLagMinimumRPMMin { get; set; }
        public double AntiLagMinimumRPMMax { get; set; }

        public double AdjustmentTypeMin { get; set; }
        public double AdjustmentTypeMax { get; set; }

        public double NumberOfGPOutputsAvailableMin { get; set; }
        public double NumberOfGPOutputsAvailableMax { get; set; }

        public double OnboardMapSensorMin { get; set; }
        public double OnboardMapSensorMax { get; set; }

        public double RPMOutputPinIndexMin { get; set; }
        public double RPMOutputPinIndexMax { get; set; }

        public double INJ1TrimValueMin { get; set; }
        public double INJ1TrimValueMax { get; set; }

        public double INJ2TrimValueMin { get; set; }
        public double INJ2TrimValueMax { get; set; }

        public double INJ3TrimValueMin { get; set; }
        public double INJ3TrimValueMax { get; set; }

        public double INJ4TrimValueMin { get; set; }
        public double INJ4TrimValueMax { get; set; }

        public double INJ5TrimValueMin { get; set; }
        public double INJ5TrimValueMax { get; set; }

        public double INJ6TrimValueMin { get; set; }
        public double INJ6TrimValueMax { get; set; }

        public double INJ7TrimValueMin { get; set; }
        public double INJ7TrimValueMax { get; set; }

        public double INJ8TrimValueMin { get; set; }
        public double INJ8TrimValueMax { get; set; }

        public double NumberOfTrimInjectorsMin { get; set; }
        public double NumberOfTrimInjectorsMax { get; set; }

        /// <summary>
        /// POTDiv is not assigned in the constructor, so it stays 0/0. The neighbouring
        /// POTOffsetLow and POTOffsetHigh pairs get 0..255.
        /// </summary>
        public double POTDivMin { get; set; }
        public double POTDivMax { get; set; }

        public double POTOffsetLowMin { get; set; }
        public double POTOffsetLowMax { get; set; }

        public double POTOffsetHighMin { get; set; }
        public double POTOffsetHighMax { get; set; }

        public double LowWaterTempRPMLimitMin { get; set; }
        public double LowWaterTempRPMLimitMax { get; set; }

        public double DualMapLocationMin { get; set; }
        public double DualMapLocationMax { get; set; }

        public double CrankSensorTypeMin { get; set; }
        public double CrankSensorTypeMax { get; set; }

        public double SynchronizingToothMin { get; set; }
        public double SynchronizingToothMax { get; set; }

        public double LaunchRecoverDelayMin { get; set; }
        public double LaunchRecoverDelayMax { get; set; }

        public double LaunchRapidFireFrequencyMin { get; set; }
        public double LaunchRapidFireFrequencyMax { get; set; }

        /// <summary>
        /// InjectionDegrees is never assigned in the constructor, leaving 0/0, unlike
        /// InjectionSyncTooth and InjectionType above.
        /// </summary>
        public double InjectionDegreesMin { get; set; }
        public double InjectionDegreesMax { get; set; }

        public double AntiLagSparkTimingMin { get; set; }
        public double AntiLagSparkTimingMax { get; set; }

        public double AntiLagFuelEnrichmentMin { get; set; }
        public double AntiLagFuelEnrichmentMax { get; set; }

        public double AntiLagMapVacuumCutOffMin { get; set; }
        public double AntiLagMapVacuumCutOffMax { get; set; }

        public double AntiLagTPSCutOffMin { get; set; }
        public double AntiLagTPSCutOffMax { get; set; }

        /// <summary>
        /// The only byte-typed pair besides EnableAndroidCommunication. Reading it as double
        /// elsewhere widens it without loss, but writing needs a value from 0 to 255.
        /// </summary>
        public byte AltitudeInputMin { get; set; }
        public byte AltitudeInputMax { get; set; }

        public byte EnableAndroidCommunicationMin { get; set; }
        public byte EnableAndroidCommunicationMax { get; set; }

        /// <summary>
        /// Assigned in the constructor with Max first, giving 0..255. Both zero-offset pairs for
        /// the MAP and altitude sensors follow this pattern.
        /// </summary>
        public double MapSensorCalibrateZeroOffsetMin { get; set; }
        public double MapSensorCalibrateZeroOffsetMax { get; set; }

        public double AltitudeSensorCalibrateZeroOffsetMin { get; set; }
        public double AltitudeSensorCalibrateZeroOffsetMax { get; set; }

        public double UseMAPAsAltitudeSensorMin { get; set; }
        public double UseMAPAsAltitudeSensorMax { get; set; }

        public double WaterTempHotCalibrationMin { get; set; }
        public double WaterTempHotCalibrationMax { get; set; }

        public double AirTempHotCalibrationMin { get; set; }
        public double AirTempHotCalibrationMax { get; set; }

        /// <summary>
        /// Declared last among the constructor-assigned pairs, but set early in the constructor to
        /// 0..2.
        /// </summary>
        public double EngineLimiterTypeMin { get; set; }
        public double EngineLimiterTypeMax { get; set; }

        /// <summary>
        /// Gets 0..255, as does the LaunchRapidFireFrequency pair.
        /// </summary>
        public double EngineRapidFireFrequencyMin { get; set; }
        public double EngineRapidFireFrequencyMax { get; set; }

        // [pages-for-main] SensorsPage's settings that no write ties to a setup offset: 255/255, not applicable.
        public double AspirationTypeIDMin { get; set; } = 255; public double AspirationTypeIDMax { get; set; } = 255;
        /// <summary>
        /// HomeTeeth is fixed at 255/255 by its initializer, while GearTeeth above is 0..255. The
        /// two do not share bounds.
        /// </summary>
        public double HomeTeethMin { get; set; } = 255; public double HomeTeethMax { get; set; } = 255;
        /// <summary>
        /// IdleControlTypeID is separate from the 0..3 IdleControlType pair. This one keeps 255 at
        /// both ends because the constructor never assigns it.
        /// </summary>
        public double IdleControlTypeIDMin { get; set; } = 255; public double IdleControlTypeIDMax { get; set; } = 255;
        public double IdleCutOffTPSMin { get; set; } = 255; public double IdleCutOffTPSMax { get; set; } = 255;
        public double IdleDownResponseMin { get; set; } = 255; public double IdleDownResponseMax { get; set; } = 255;
        public double IdleHighResponseMin { get; set; } = 255; public double IdleHighResponseMax { get; set; } = 255;
        public double IdleLowResponseMin { get; set; } = 255; public double IdleLowResponseMax { get; set; } = 255;
        /// <summary>
        /// IdleRPM keeps 255/255, while IdleControlTargetRPM is 0..25500. Code that reads the wrong
        /// one gets a very different range.
        /// </summary>
        public double IdleRPMMin { get; set; } = 255; public double IdleRPMMax { get; set; } = 255;
        /// <summary>
        /// IdleStartPercentage is 255/255, separate from IdleControlStartOpeningPercentage, which
        /// is 0..255.
        /// </summary>
        public double IdleStartPercentageMin { get; set; } = 255; public double IdleStartPercentageMax { get; set; } = 255;
        public double IdleUpResponseMin { get; set; } = 255; public double IdleUpResponseMax { get; set; } = 255;
        /// <summary>
        /// LambdaRPMLowLimit stays 255/255 and is a different property from LambdaLowRPMLimit,
        /// which the constructor sets to 0..25500.
        /// </summary>
        public double LambdaRPMLowLimitMin { get; set; } = 255; public double LambdaRPMLowLimitMax { get; set; } = 255;
        /// <summary>
        /// LambdaSensorTypeID stays 255/255, independent of LambdaSensorMode (0..255) and
        /// LambdaSensorBandType (0..1).
        /// </summary>
        public double LambdaSensorTypeIDMin { get; set; } = 255; public double LambdaSensorTypeIDMax { get; set; } = 255;
        public double LambdaVacuumHighLimitMin { get; set; } = 255; public double LambdaVacuumHighLimitMax { get; set; } = 255;
        /// <summary>
        /// MapAltitudeSensorSwop is fixed at 255/255, while UseMAPAsAltitudeSensor is 0..1.
        /// </summary>
        public double MapAltitudeSensorSwopMin { get; set; } = 255; public double MapAltitudeSensorSwopMax { get; set; } = 255;
        /// <summary>
        /// Last pair of the SensorsPage initializer block. Because Min equals Max, any range check
        /// against it passes only for exactly 255.
        /// </summary>
        public double POTRegisterMin { get; set; } = 255; public double POTRegisterMax { get; set; } = 255;
        // Transmission-controller members
        public double MapSelectionTypeIDMin { get; set; }
        /// <summary>
        /// No member of this block has an initializer or a constructor assignment, so each pair
        /// stays at 0.0 for both Min and Max until a caller sets it.
        /// </summary>
        public double MapSelectionTypeIDMax { get; set; }
        public double OilTemperature1SensorTypeIDMin { get; set; }
        public double OilTemperature1SensorTypeIDMax { get; set; }
        public double OilTemperature2SensorTypeIDMin { get; set; }
        public double OilTemperature2SensorTypeIDMax { get; set; }
        public double ShifterSensorTypeIDMin { get; set; }
        public double ShifterSensorTypeIDMax { get; set; }
        public double TipTronicTypeIDMin { get; set; }
        public double TipTronicTypeIDMax { get; set; }
        /// <summary>
        /// CylindersTypeID here is 0/0, independent of CylindersType, which the constructor sets to
        /// 0..12.
        /// </summary>
        public double CylindersTypeIDMin { get; set; }
        public double CylindersTypeIDMax { get; set; }
        public double RPMSpeedSensorTypeIDMin { get; set; }
        public double RPMSpeedSensorTypeIDMax { get; set; }
        public double BrakeSwitchMin { get; set; }
        public double BrakeSwitchMax { get; set; }
        public double FourWheelDriveMin { get; set; }
        public double FourWheelDriveMax { get; set; }
        public double LowRangeSwitchMin { get; set; }
        public double LowRangeSwitchMax { get; set; }
        public double TransferBoxRatioPercentageMin { get; set; }
        public double TransferBoxRatioPercentageMax { get; set; }
        public double MapCalibration1Min { get; set; }
        public double MapCalibration1Max { get; set; }
        public double MapCalibration2Min { get; set; }
        public double MapCalibration2Max { get; set; }
        public double MapCalibration3Min { get; set; }
        public double MapCalibration3Max { get; set; }
        public double MapCalibration4Min { get; set; }
        public double MapCalibration4Max { get; set; }
        public double OilTemperature1CalibrationPercentageMin { get; set; }
        public double OilTemperature1CalibrationPercentageMax { get; set; }
        public double OverheatTemperatureMin { get; set; }
        public double OverheatTemperatureMax { get; set; }
        public double OverheatTemperatureMaxGearMin { get; set; }
        public double OverheatTemperatureMaxGearMax { get; set; }
        /// <summary>
        /// HighTemperature is distinct from HighTemperatureLimit, which is 0..255, and from
        /// HighTemperatureRPMLimit, which is 0..25500. This one stays 0/0.
        /// </summary>
        public double HighTemperatureMin { get; set; }
        public double HighTemperatureMax { get; set; }
        public double HighTemperatureMaxGearMin { get; set; }
        public double HighTemperatureMaxGearMax { get; set; }
        public double ColdTemperatureMin { get; set; }
        public double ColdTemperatureMax { get; set; }
        public double ColdTemperatureMaxGearMin { get; set; }
        public double ColdTemperatureMaxGearMax { get; set; }
        public double OilTemperature2CalibrationPercentageMin { get; set; }
        public double OilTemperature2CalibrationPercentageMax { get; set; }
        public double OverDriveSwitchMin { get; set; }
        public double OverDriveSwitchMax { get; set; }
        public double RPMInputActiveMin { get; set; }
        public double RPMInputActiveMax { get; set; }
        /// <summary>
        /// The engine RPM pairs in this block stay 0/0 instead of taking the 25500 ceiling used by
        /// the RPM-named pairs the constructor assigns.
        /// </summary>
        public double EngineIdleRPMMin { get; set; }
        public double EngineIdleRPMMax { get; set; }
        public double EngineMaxRPMMin { get; set; }
        public double EngineMaxRPMMax { get; set; }
        public double RPMPulsesPerRevolutionMin { get; set; }
        public double RPMPulsesPerRevolutionMax { get; set; }
        public double SecondGearStartMin { get; set; }
        public double SecondGearStartMax { get; set; }
        public double ShifterTypeIDMin { get; set; }
        public double ShifterTypeIDMax { get; set; }
        public double SpeedInputShaftSensorActiveMin { get; set; }
        public double SpeedInputShaftSensorActiveMax { get; set; }
        public double SpeedInputShaftSensorPulsesPerRevolutionMin { get; set; }
        public double SpeedInputShaftSensorPulsesPerRevolutionMax { get; set; }
        public double SpeedInputShaftSensorCalibrationPercentageMin { get; set; }
        public double SpeedInputShaftSensorCalibrationPercentageMax { get; set; }
        public double SpeedOutputShaftSensorActiveMin { get; set; }
        public double SpeedOutputShaftSensorActiveMax { get; set; }
        public double SpeedOutputShaftSensorPulsesPerRevolutionMin { get; set; }
        public double SpeedOutputShaftSensorPulsesPerRevolutionMax { get; set; }
        public double SpeedOutputShaftSensorCalibrationPercentageMin { get; set; }
        public double SpeedOutputShaftSensorCalibrationPercentageMax { get; set; }
        public double SportSwitchMin { get; set; }
        public double SportSwitchMax { get; set; }
        public double SpeedOutputOnMin { get; set; }
        public double SpeedOutputOnMax { get; set; }
        public double SpeedOutputPulsesMin { get; set; }
        public double SpeedOutputPulsesMax { get; set; }
        public double SpeedometerCalibrationMin { get; set; }
        public double SpeedometerCalibrationMax { get; set; }
        /// <summary>
        /// Like the rest of this block, NumberOfGears stays 0/0, so a count check against it admits
        /// only zero until the pair is set.
        /// </summary>
        public double NumberOfGearsMin { get; set; }
        public double NumberOfGearsMax { get; set; }
        public double TorqueConverterStallSpeedMin { get; set; }
        public double TorqueConverterStallSpeedMax { get; set; }
        public double MaximumSpeedMin { get; set; }
        public double MaximumSpeedMax { get; set; }
        public double LockupTPSHighPercentageMin { get; set; }
        public double LockupTPSHighPercentageMax { get; set; }
        public double LockupTPSLowPercentageMin { get; set; }
        public double LockupTPSLowPercentageMax { get; set; }
        public double NumberOfShiftSolenoidsMin { get; set; }
        public double NumberOfShiftSolenoidsMax { get; set; }
        public double NumberOfLinePressureGraphsMin { get; set; }
        public double NumberOfLinePressureGraphsMax { get; set; }
        public double NumberOfOilTemperatureGraphsMin { get; set; }
        /// <summary>
        /// Last pair of the transmission-controller block, also 0/0 by default.
        /// </summary>
        public double NumberOfOilTemperatureGraphsMax { get; set; }

        // [features] GeneralPage's and FuelPage's settings that no write ties to a setup offset: 255/255, not applicable.
        public double SetupSaveMin { get; set; } = 255; public double SetupSaveMax { get; set; } = 255;
        /// <summary>
        /// StartEnrichment is 255/255, separate from PostStartEnrichment, which is 0..25.5.
        /// </summary>
        public double StartEnrichmentMin { get; set; } = 255; public double StartEnrichmentMax { get; set; } = 255;
        public double MaxFuelingMin { get; set; } = 255; public double MaxFuelingMax { get; set; } = 255;
        /// <summary>
        /// StartPrimePulseMilliseconds stays 255/255, while PreStartPrimePulse is 0..255.
        /// </summary>
        public double StartPrimePulseMillisecondsMin { get; set; } = 255; public double StartPrimePulseMillisecondsMax { get; set; } = 255;
        /// <summary>
        /// FuelCutOffVacuum is fixed at 255/255, whereas FuelCutVacuum is 0..2.5. These are two
        /// unrelated pairs despite the similar names.
        /// </summary>
        public double FuelCutOffVacuumMin { get; set; } = 255; public double FuelCutOffVacuumMax { get; set; } = 255;
        /// <summary>
        /// FuelCutOffRPM is 255/255, while FuelCutRPM is 0..25500.
        /// </summary>
        public double FuelCutOffRPMMin { get; set; } = 255; public double FuelCutOffRPMMax { get; set; } = 255;
        /// <summary>
        /// InjectionTeeth stays 255/255, independent of InjectionSyncTooth, which is 0..255.
        /// </summary>
        public double InjectionTeethMin { get; set; } = 255; public double InjectionTeethMax { get; set; } = 255;
        /// <summary>
        /// InjectorRatioValue is 255/255, apart from InjectorRatio, which is 0..255.
        /// </summary>
        public double InjectorRatioValueMin { get; set; } = 255; public double InjectorRatioValueMax { get; set; } = 255;
        /// <summary>
        /// InjectionTypeID is 255/255, while InjectionType is 0..5.
        /// </summary>
        public double InjectionTypeIDMin { get; set; } = 255; public double InjectionTypeIDMax { get; set; } = 255;
        /// <summary>
        /// ThrottleSelectionTypeID is 255/255, while ThrottleSelectionType is 0..255.
        /// </summary>
        public double ThrottleSelectionTypeIDMin { get; set; } = 255; public double ThrottleSelectionTypeIDMax { get; set; } = 255;
        /// <summary>
        /// FuelCalculationTypeID has no counterpart assigned in the constructor, so its only
        /// default is 255 at both ends.
        /// </summary>
        public double FuelCalculationTypeIDMin { get; set; } = 255; public double FuelCalculationTypeIDMax { get; set; } = 255;
    }
}
