/*
 * Shows a device's sensor, idle, lambda, fuel and calibration settings, and can send the
 * active-sensor set back. The constructor clears activeSensorsState and wires image taps to the
 * dialog handlers. Each OnAppearing creates a new GalaxyCommsService, subscribes to its events and
 * queues a batch of read requests. Galaxy_ReceivedData splits each "command:v1,v2,..." reply and
 * fills the matching controls, scaling integer fields into decimals. activeSensorsState is filled
 * from replies and from the check boxes, and UpdateActiveSensors serializes it; OnDisappearing
 * uses the service that OnAppearing created, so OnAppearing must run first.
 */
using System;
using MyApp.Models;
using MyApp.Services;
using MyApp.Utils;
using Xamarin.Forms;

namespace MyApp.Views
{
    public partial class SensorsPage : ContentPage
    {
        /// <summary>
        /// Stays null until the first OnAppearing, and is replaced by a new instance on every
        /// appearance.
        /// </summary>
        Services.GalaxyCommsService galaxy = null;

        public SensorsPage()
        {
            InitializeComponent();

            LoadActiveSensors();
        }

        /// <summary>
        /// Runs from the constructor, after the field initializers, so activeSensorsState already
        /// exists with SensorTypeMaxIn entries. It has no awaits and so runs to completion before
        /// the constructor returns.
        /// </summary>
        async void LoadActiveSensors()
        {
            for (int i = 0; i < (int)Config.ActiveSensorTypes.SensorTypeMaxIn; i++)
            {
                // Every slot is reset to false, including sensor types that get no tap image
                // below, until a device reply overwrites them.
                activeSensorsState[i] = false;
                // Only eight sensor types have a tappable image; any other index just gets its
                // state reset.
                switch (i)
                {
                    case (int)Config.ActiveSensorTypes.SensorTypeTPS:
                        AddTapHandler(activeSensorsTPSButton, ShowTPSCalibrationBox);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeMAP:
                        AddTapHandler(activeSensorsMapButton, ShowMAPCalibrationBox);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeALT:
                        AddTapHandler(activeSensorsAltitudeButton, ShowAltitudeCalibrationBox);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeWATER_TEMP:
                        AddTapHandler(activeSensorsWaterTempButton, ShowWaterCalibration);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeCOOLANT:
                        AddTapHandler(activeSensorsAirTempButton, ShowAirCalibration);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeFUEL_PRESSURE:
                        AddTapHandler(activeSensorsFuelPressureButton, ShowFuelCalibration);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeTRIGGER:
                        AddTapHandler(activeSensorsTriggerButton, ShowTriggerBox);
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeHOME:
                        AddTapHandler(activeSensorsHomeButton, ShowHomeBox);
                        break;
                }
            }
        }

        /// <summary>
        /// Each call adds a new recognizer, so wiring the same image twice would raise the handler
        /// twice per tap.
        /// </summary>
        void AddTapHandler(Image image, EventHandler handler)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            image.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// The events are subscribed before any request goes out, so replies the service raises
        /// after these sends reach this page's handlers.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            galaxy = new Services.GalaxyCommsService();
            galaxy.DeviceConnected += Galaxy_DeviceConnected;
            galaxy.ReceivedData += Galaxy_ReceivedData;
            // Thirteen requests are queued in a fixed order; each reply is matched by its command
            // name in Galaxy_ReceivedData, not by arrival order.
            galaxy.SendData(CommMessages.BuildMessageGetActiveSensors());
            galaxy.SendData(CommMessages.BuildMessageGetHomeConfiguration());
            galaxy.SendData(CommMessages.BuildMessageIdleControlGetAll());
            galaxy.SendData(CommMessages.BuildMessageLambdaGetAll());
            galaxy.SendData(CommMessages.BuildMessageGetTPSCalibration());
            galaxy.SendData(CommMessages.BuildMessageGetMapCalibration());
            galaxy.SendData(CommMessages.BuildMessageGetAltitudeCalibration());
            galaxy.SendData(CommMessages.BuildMessageGetWaterCalibration());
            galaxy.SendData(CommMessages.BuildMessageGetAirCalibration());
            galaxy.SendData(CommMessages.BuildMessageGetFuelCalibration());
            galaxy.SendData(CommMessages.BuildMessageFuelControlGetAll());
            galaxy.SendData(CommMessages.BuildMessageGetVESyncType());
            galaxy.SendData(CommMessages.BuildMessageGetVESyncSen());
        }

        protected async override void OnDisappearing()
        {
            // Depends on galaxy being set by OnAppearing; if this ran first, galaxy would still be
            // null and the call would throw NullReferenceException.
            galaxy.Disconnect();
        }

        #region Comms service handling

        /// <summary>
        /// Picks the icon from galaxy.IsConnected at the time the event fires, so the same handler
        /// covers both connect and disconnect.
        /// </summary>
        private async void Galaxy_DeviceConnected(object sender, EventArgs e)
        {
            if (galaxy.IsConnected)
            {
                connectionStatusImage.Source = ImageSource.FromFile("bluetooth_blue.png");
            }
            else
            {
                connectionStatusImage.Source = ImageSource.FromFile("bluetooth_grey.png");
            }
        }

        /// <summary>
        /// Expects each message as a command name, a colon, then comma-separated values, e.g.
        /// "X:1,0,10" gives data[0] "X" and dataValues {"1","0","10"}. A message without ':' has no
        /// data[1] and throws IndexOutOfRangeException. A non-numeric field makes Convert.ToInt32
        /// throw FormatException. A command matching no case is ignored.
        /// </summary>
        private async void Galaxy_ReceivedData(object sender, string e)
        {
            var data = e.Split(':');
            var dataValues = data[1].Split(',');

            switch (data[0])
            {
                // Each case key is the command constant joined to CmdGet, so the received prefix
                // must equal that exact concatenation.
                case CommMessages.CmdGetActiveSensors + CommMessages.CmdGet:
                    {
                        // Values are taken by position. More values than SensorTypeMaxIn throws
                        // IndexOutOfRangeException, while fewer leaves the later slots with their
                        // previous state.
                        var i = 0;
                        foreach (var oneSensor in dataValues)
                        {
                            // A slot counts as active only when its whole text is exactly "1", so
                            // "10" gives false here even though SlotFlag reads its first character
                            // as set.
                            activeSensorsState[i++] = oneSensor == "1";
                        }

                        activeSensorsTPSCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeTPS];
                        // Secondary options come from single characters inside a slot's text, e.g.
                        // ALT slot "10" sets compensate (position 0) and clears the swap box
                        // (position 1).
                        activeSensorsTPSShowGraphCheckbox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeTPS, 0);
                        activeSensorsMapCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeMAP];
                        activeSensorsMapFilteredCheckbox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeMAP, 0);
                        activeSensorsAltitudeCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeALT];
                        activeSensorsAltitudeCompensateCheckbox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeALT, 0);
                        activeSensorsMapAltitudeSwopCheckBox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeALT, 1);
                        activeSensorsWaterTempCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeWATER_TEMP];
                        activeSensorsAirTempCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeCOOLANT];
                        activeSensorsFuelPressureCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeFUEL_PRESSURE];
                        activeSensorsFuelPressureShowGraphCheckBox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeFUEL_PRESSURE, 0);
                        activeSensorsBatteryCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeBATTERY];
                        activeSensorsBatteryShowGraphCheckBox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeBATTERY, 0);
                        activeSensorsLambdaCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeLAMBDA];
                        activeSensorsLambdaShowGraphCheckBox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeLAMBDA, 0);
                        activeSensorsTuningPotCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeTPOT];
                        activeSensorsTriggerCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeTRIGGER];
                        activeSensorsTriggerTestCheckBox.IsChecked = SlotFlag(dataValues, Config.ActiveSensorTypes.SensorTypeTRIGGER, 0);
                        activeSensorsHomeCheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeHOME];
                        activeSensorsCam1CheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeCam1In];
                        activeSensorsCam2CheckBox.IsChecked = activeSensorsState[(int)Config.ActiveSensorTypes.SensorTypeCam2In];
                    }
                    break;
                case CommMessages.CmdHomeGetConfiguration + CommMessages.CmdGet:
                    {
                        // Each get reply below fills its controls from fixed value positions, so
                        // the field order in the message is the contract.
                        homeTeethNumericUpDown.Value = Convert.ToInt32(dataValues[0]);
                    }
                    break;
                case CommMessages.CmdIdleGetAll + CommMessages.CmdGet:
                    {
                        idleControlTypeComboBox.SelectedIndex = Convert.ToInt32(dataValues[0]);
                        idleControlRPMNumericUpDown.Value = Convert.ToInt32(dataValues[1]);
                        // Percent fields arrive as integers in hundredths, e.g. "2550" becomes
                        // 25.5. The TPS cut-off below uses tenths, so "35" becomes 3.5.
                        idleControlStartPercentageNumericUpDown.Value = Convert.ToInt32(dataValues[2]) / 100.0;
                        idleControlResponseTimeUpNumericUpDown.Value = Convert.ToInt32(dataValues[3]);
                        idleControlResponseTimeDownNumericUpDown.Value = Convert.ToInt32(dataValues[4]);
                        idleControlLowLimitDutyCycleNumericUpDown.Value = Convert.ToInt32(dataValues[5]) / 100.0;
                        idleControlHighLimitDutyCycleNumericUpDown.Value = Convert.ToInt32(dataValues[6]) / 100.0;
                        idleControlTPSIdleCutOffNumericUpDown.Value = Convert.ToInt32(dataValues[7]) / 10.0;
                        // Appends the text "0 Hz" to the raw value rather than scaling it
                        // numerically, so "12" shows as "120 Hz".
                        idleControlDriverOutput1ValueLabel.Text = dataValues[8] + "0 Hz";
                        idleControlDriverOutput2ValueLabel.Text = dataValues[9] + "0 Hz";
                    }
                    break;
                case CommMessages.CmdLambdaGetAll + CommMessages.CmdGet:
                    {
                        lambdaTargetVoltsNumericUpDown.Value = Convert.ToInt32(dataValues[0]) / 100.0;
                        lambdaStartupDelayNumericUpDown.Value = Convert.ToInt32(dataValues[1]);
                        lambdaControlPercentageNumericUpDown.Value = Convert.ToInt32(dataValues[2]) / 100.0;
                        lambdaNoSamplesNumericUpDown.Value = Convert.ToInt32(dataValues[3]);
                        lambdaLowRPMLimitNumericUpDown.Value = Convert.ToInt32(dataValues[4]);
                        lambdaHighRPMLimitNumericUpDown.Value = Convert.ToInt32(dataValues[5]);
                        lambdaHighVacuumLimitNumericUpDown.Value = Convert.ToInt32(dataValues[6]);
                        // Value index 7 is skipped; the input type comes from index 8.
                        lambdaSensorInputTypeComboBox.SelectedIndex = Convert.ToInt32(dataValues[8]);

                        // Input type 0 disables the high-vacuum limit and hides its info label;
                        // any other index enables and shows them again.
                        if (lambdaSensorInputTypeComboBox.SelectedIndex == 0)
                        {
                            lambdaHighVacuumLimitNumericUpDown.IsEnabled = false;
                            lambdaHighVacuumLimitInfoLabel.IsVisible = false;
                        }
                        else
                        {
                            lambdaHighVacuumLimitNumericUpDown.IsEnabled = true;
                            lambdaHighVacuumLimitInfoLabel.IsVisible = true;
                        }
                    }
                    break;
                case CommMessages.CmdFuelGetAll + CommMessages.CmdGet:
                    {
                        // The same text append is used as for the idle outputs, e.g. "5" displays
                        // as "50 Hz".
                        fuelPumpDriverOutputValueLabel.Text = dataValues[0] + "0 Hz";
                        fuelControlSensitivityNumericUpDown.Value = Convert.ToInt32(dataValues[1]);
                        fuelSaftyPressureNumericUpDown.Value = Convert.ToInt32(dataValues[2]);
                        fuelPumpLowNumericUpDown.Value = Convert.ToInt32(dataValues[3]);
                        fuelPumpHighNumericUpDown.Value = Convert.ToInt32(dataValues[4]);
                    }
                    break;
                case CommMessages.CmdGetTPSCalibration + CommMessages.CmdGet:
                    {
                        // Parsing to int before display makes a non-numeric value throw, while the
                        // polarity text is shown as received.
                        minLabel.Text = "MIN " + Convert.ToInt32(dataValues[0]) + "mV";
                        maxLabel.Text = "MAX " + Convert.ToInt32(dataValues[1]) + "mV";
                        tpsPolarityLabel.Text = dataValues[2];

                    }
                    break;
                case CommMessages.CmdGetMapCalibration + CommMessages.CmdGet:
                    {
                        mapCalibrationRangeGainNumericUpDown.Value = Convert.ToDouble(dataValues[0]) / 1000.0;
                        mapCalibrationZeroOffsetNumericUpDown.Value = Convert.ToInt32(dataValues[1]);

                    }
                    break;
                case CommMessages.CmdGetAltitudeCalibration + CommMessages.CmdGet:
                    {
                        altitudeCalibrationRangeGainNumericUpDown.Value = Convert.ToDouble(dataValues[0]) / 1000.0;
                        altitudeCalibrationZeroOffsetNumericUpDown.Value = Convert.ToInt32(dataValues[1]);
                    }
                    break;
                case CommMessages.CmdGetWaterCalibration + CommMessages.CmdGet:
                    {
                        waterCalibrationValveNumericUpDown.Value = Convert.ToInt32(dataValues[0]);
                    }
                    break;
                case CommMessages.CmdGetAirCalibration + CommMessages.CmdGet:
                    {
                        airCalibrationValveNumericUpDown.Value = Convert.ToInt32(dataValues[0]);
                    }
                    break;
                case CommMessages.CmdGetFuelCalibration + CommMessages.CmdGet:
                    {
                        fuelCalibrationValveNumericUpDown.Value = Convert.ToInt32(dataValues[0]);
                    }
                    break;
                case CommMessages.CmdGetVariableEventsType + CommMessages.CmdGet:
                    {
                        aspirationTypeComboBox.SelectedIndex = Convert.ToInt32(dataValues[0]);
                    }
                    break;
                case CommMessages.CmdGetVariableEventsSensitivity + CommMessages.CmdGet:
                    {
                        // Fills the combo box index and register value from the first two
                        // positions of the reply.
                        tuningPOTTypeComboBox.SelectedIndex = Convert.ToInt32(dataValues[0]);
                        potRegisterNumericUpDown.Value = Convert.ToInt32(dataValues[1]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false instead of throwing when the sensor's slot or the character position is
        /// missing, so short replies leave option boxes unchecked. For values {"1","0","10"}, slot
        /// 2 position 1 reads '0' and gives false, and position 2 is out of range and also gives
        /// false.
        /// </summary>
        private static bool SlotFlag(string[] values, Config.ActiveSensorTypes sensor, int position)
        {
            var i = (int)sensor;
            return i < values.Length && position < values[i].Length && values[i][position] == '1';
        }
        #endregion

        /// <summary>
        /// Indexed by casting an ActiveSensorTypes value to int, so it holds one entry per type
        /// below SensorTypeMaxIn.
        /// </summary>
        public bool[] activeSensorsState = new bool[(int)Config.ActiveSensorTypes.SensorTypeMaxIn];

        protected override bool OnBackButtonPressed()
        {
            // The pop is not awaited, so this returns before the modal has finished closing.
            this.Navigation.PopModalAsync();
            return true; // return true if you want not to return to the prev page, false otherwise
        }

        /// <summary>
        /// Builds one comma-separated entry per sensor index in index order and sends it as the
        /// set-active-sensors message. Most entries carry the option characters from the check
        /// boxes, not the active state. ALT adds two characters, e.g. "10". HOME and TPOT only
        /// update activeSensorsState and leave an empty entry. Cam1 and Cam2 send their box without
        /// touching the state array.
        /// </summary>
        private void UpdateActiveSensors()
        {
            string sensorString = "";

            for (var i = 0; i < (int)Config.ActiveSensorTypes.SensorTypeMaxIn; i++)
            {
                switch (i)
                {
                    case (int)Config.ActiveSensorTypes.SensorTypeTPS:
                        activeSensorsState[i] = activeSensorsTPSCheckBox.IsChecked;
                        sensorString += activeSensorsTPSShowGraphCheckbox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeMAP:
                        activeSensorsState[i] = activeSensorsMapCheckBox.IsChecked;
                        sensorString += activeSensorsMapFilteredCheckbox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeALT:
                        activeSensorsState[i] = activeSensorsAltitudeCheckBox.IsChecked;
                        sensorString += activeSensorsAltitudeCompensateCheckbox.IsChecked ? "1" : "0";
                        sensorString += activeSensorsMapAltitudeSwopCheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeBATTERY:
                        activeSensorsState[i] = activeSensorsBatteryCheckBox.IsChecked;
                        sensorString += activeSensorsBatteryShowGraphCheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeLAMBDA:
                        activeSensorsState[i] = activeSensorsLambdaCheckBox.IsChecked;
                        sensorString += activeSensorsLambdaShowGraphCheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeTRIGGER:
                        activeSensorsState[i] = activeSensorsTriggerCheckBox.IsChecked;
                        sensorString += activeSensorsTriggerTestCheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeHOME:
                        activeSensorsState[i] = activeSensorsHomeCheckBox.IsChecked;
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeCam1In:
                        sensorString += activeSensorsCam1CheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeCam2In:
                        sensorString += activeSensorsCam2CheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeFUEL_PRESSURE:
                        activeSensorsState[i] = activeSensorsFuelPressureCheckBox.IsChecked;
                        sensorString += activeSensorsFuelPressureShowGraphCheckBox.IsChecked ? "1" : "0";
                        break;
                    case (int)Config.ActiveSensorTypes.SensorTypeTPOT:
                        activeSensorsState[i] = activeSensorsTuningPotCheckBox.IsChecked;
                        break;
                    // WATER_TEMP, COOLANT and any other unlisted type send the stored active state
                    // as "1" or "0".
                    default:
                        sensorString += (activeSensorsState[i] ? "1" : "0");
                        break;
                }
                // Every entry, including an empty one, gets a separator, so a type's position in
                // the list always equals its enum value.
                sensorString += ",";
            }
            // Removes the final comma; this requires at least one sensor type, since an empty
            // string would make Substring throw.
            sensorString = sensorString.Substring(0, sensorString.Length - 1);
            galaxy.SendData(CommMessages.BuildMessageSetActiveSensors(sensorString));
        }

        #region Show and hide dialog buttons

        /// <summary>
        /// Each handler has the EventHandler signature that AddTapHandler needs and forwards the
        /// tap to the matching click method without passing sender or event arguments.
        /// </summary>
        void ShowTriggerBox(object sender, System.EventArgs e)
        {
            activeSensorsTriggerImageButton_Click();
        }
        void ShowTPSCalibrationBox(object sender, System.EventArgs e)
        {
            tpsCalibrateButton_Click();
        }
        void ShowMAPCalibrationBox(object sender, System.EventArgs e)
        {
            activeSensorsMapCalibrateButton_Click();
        }
        void ShowAltitudeCalibrationBox(object sender, System.EventArgs e)
        {
            activeSensorsAltitudeCalibrateButton_Click();
        }
        void ShowWaterCalibration(object sender, System.EventArgs e)
        {
            activeSensorsWaterTempImageButton_Click();
        }
        void ShowAirCalibration(object sender, System.EventArgs e)
        {
            activeSensorsAirTempImageButton_Click();
        }
        void ShowFuelCalibration(object sender, System.EventArgs e)
        {
            activeSensorsFuelPressureImageButton_Click();
        }
        void ShowHomeBox(object sender, System.EventArgs e)
        {
            activeSensorsHomeImageButton_Click();
        }

        #endregion
    }
}
