/*
 * Code-behind for a sensor page that picks which input selects the active map and calibrates a
 * potentiometer for the map switches. The constructor wires shared services from DependencyService
 * and subscribes to connection and calibration events. The page then mirrors the shared
 * POTCalibrationState in the switch icons and dialog. Taps write that state and send calibration
 * or sensor commands through DispatchService. The combo box and numeric selector push their
 * choices into the device ID object and the persisted Settings.
 */
using System;
using System.Diagnostics;

using MyApp.Models;
using MyApp.ViewModels;

using MyApp.Services.Topics;
using MyApp.Models.Packets.Frontend;
using MyApp.Models.Packets.Frontend.Settings;
using MyApp.Models.CAN;
using MyApp.Helpers;

using Xamarin.Forms;

namespace MyApp.Views.Sensors
{
    public partial class MapSelectionSensorPage : ContentPage
    {
        /// <summary>
        /// View model taken from DependencyService and also used as the page's BindingContext, so
        /// the flags set on it drive the bound UI.
        /// </summary>
        private MapSelectionSensorViewModel sensor;
        private DispatchService dispatchService;

        public MapSelectionSensorPage()
        {
            InitializeComponent();

            // Has to be fetched before ConnectTCUButton, which dereferences it to reach
            // vehicleControlAgent.
            dispatchService = DependencyService.Get<DispatchService>();
            ConnectTCUButton();
            ConnectPOTCalibrationDialog();
            sensor = DependencyService.Get<MapSelectionSensorViewModel>();
            this.BindingContext = sensor;

            CandidateUtils candidateUtilsTemp = DependencyService.Get<CandidateUtils>();
            // Maps the stored sensor device ID to a combo index: 0x0D gives 1, 0x26 gives 2, 0x34
            // gives 3, and 0x00 or any unrecognised ID gives 0. GetDeviceID is called again for
            // each comparison.
            mapSelectionComboBox.SelectedIndex = candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorDeviceID() == 0x00 ? 0 :
                                                 candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorDeviceID() == 0x0D ? 1 :
                                                 candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorDeviceID() == 0x26 ? 2 :
                                                 candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorDeviceID() == 0x34 ? 3 : 0;
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            // The current view is disposed before the TCU connection flow starts.
            dispatchService.DisposeView();
            dispatchService.SensorsPageConnectTCU();
        }

        private void ConnectTCUButton()
        {
            dispatchService.vehicleControlAgent.TCUButtonState.CollectionChanged += OnButtonSelected;
        }

        /// <summary>
        /// Runs on every change to the TCUButtonState collection and refreshes the connection
        /// indicators from the live connection state.
        /// </summary>
        private void OnButtonSelected(object sender, EventArgs e)
        {
            // The loading indicator shows only while the TCU is disconnected on a non-iOS
            // platform; on iOS it is always hidden.
            if (!dispatchService.IsTCUConnected() && Device.RuntimePlatform != Device.iOS)
            {
                sensor.ShowLoadingIndicator = true;
            }
            else
            {
                sensor.ShowLoadingIndicator = false;
            }

            sensor.connectionStatusColourChanger();
            sensor.connectionStatusImageAnimationToggle();
        }

        private void ConnectPOTCalibrationDialog()
        {
            device_alive deviceAliveTemp = DependencyService.Get<device_alive>();
            deviceAliveTemp.POTCalibrationDialog += OnPOTCalibrationRequest;
            // POTStateChanged is subscribed through the type, not through the instance used above,
            // so this page reacts to state changes from any source.
            POTCalibrationState.POTStateChanged += OnPOTCalibrationStateValueChanged;
        }

        private async void OnPOTCalibrationRequest(object sender, uint deviceDisplayMode)
        {
            // Keeps the display mode reported by the device before the alive-broadcast window
            // opens.
            deviceDisplayModeInt = deviceDisplayMode;
            await Helpers.OpenWindow.ShowAliveBroadcastAsync();
        }

        /// <summary>
        /// Redraws the calibration dialog and switch icons from the shared POTCalibrationState.
        /// Black marks a calibrated switch and red an uncalibrated one.
        /// </summary>
        private void OnPOTCalibrationStateValueChanged(object sender, EventArgs e)
        {
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            switch (POTCalibrationStateTemp.ShowMapCalibrationDialog)
            {
                case true:
                    mapCalibrationDialog.IsVisible = true;
                    break;
                case false:
                    mapCalibrationDialog.IsVisible = false;
                    break;
            }
            // Switch 1 follows SetPOTSwitch alone: true gives a black icon, false gives a red one.
            switch (POTCalibrationStateTemp.SetPOTSwitch)
            {
                case true:
                    MapSwitch1PictureBox.Source = "icon_1black.png";
                    break;
                case false:
                    MapSwitch1PictureBox.Source = "icon_1red.png";
                    break;
            }
            // Map2 to Map4 each turn only their own icon black, so icons set black earlier stay
            // black. For any value not listed, icons 2 to 4 are left unchanged.
            switch (POTCalibrationStateTemp.SetMapPOTValue)
            {
                case (int)Constants.POTCalibration.MapPOTSwitch.Map2POTSwitch:
                    MapSwitch2PictureBox.Source = "icon_2black.png";
                    break;
                case (int)Constants.POTCalibration.MapPOTSwitch.Map3POTSwitch:
                    MapSwitch3PictureBox.Source = "icon_3black.png";
                    break;
                case (int)Constants.POTCalibration.MapPOTSwitch.Map4POTSwitch:
                    MapSwitch4PictureBox.Source = "icon_4black.png";
                    break;
                case (int)Constants.POTCalibration.MapPOTSwitch.POTReset:
                    // On reset with SetPOTSwitch true, switch 1 stays black (set above) and
                    // switches 2 to 4 go red. Otherwise all four go red.
                    if (POTCalibrationStateTemp.SetPOTSwitch == true)
                    {
                        MapSwitch2PictureBox.Source = "icon_2red.png";
                        MapSwitch3PictureBox.Source = "icon_3red.png";
                        MapSwitch4PictureBox.Source = "icon_4red.png";
                    }
                    else
                    {
                        MapSwitch1PictureBox.Source = "icon_1red.png";
                        MapSwitch2PictureBox.Source = "icon_2red.png";
                        MapSwitch3PictureBox.Source = "icon_3red.png";
                        MapSwitch4PictureBox.Source = "icon_4red.png";
                    }
                    break;
            }
        }

        private void closeMapCalibration_Tapped(object sender, EventArgs e)
        {
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            // The value is set before the MapCalibration call because the call reads it back from
            // the state object.
            POTCalibrationStateTemp.SetMapPOTValue = (int)Constants.POTCalibration.MapPOTSwitch.POTReset;
            POTCalibrationStateTemp.ShowMapCalibrationDialog = false;
            dispatchService.MapCalibration(POTCalibrationStateTemp.SetMapPOTValue);
        }

        private void mapSwitch1PictureBox_Tapped(object sender, EventArgs e)
        {
            // Tapping switch 1 sends the reset value with SetPOTSwitch true. The state handler
            // then draws switch 1 black and switches 2 to 4 red.
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            POTCalibrationStateTemp.SetMapPOTValue = (int)Constants.POTCalibration.MapPOTSwitch.POTReset;
            POTCalibrationStateTemp.SetPOTSwitch = true;
            dispatchService.MapCalibration(POTCalibrationStateTemp.SetMapPOTValue);
        }

        private void mapSwitch2PictureBox_Tapped(object sender, EventArgs e)
        {
            // SetPOTSwitch false makes the state handler draw switch 1 red while marking switch 2
            // black.
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            POTCalibrationStateTemp.SetMapPOTValue = (int)Constants.POTCalibration.MapPOTSwitch.Map2POTSwitch;
            POTCalibrationStateTemp.SetPOTSwitch = false;
            dispatchService.MapCalibration(POTCalibrationStateTemp.SetMapPOTValue);
        }

        private void mapSwitch3PictureBox_Tapped(object sender, EventArgs e)
        {
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            POTCalibrationStateTemp.SetMapPOTValue = (int)Constants.POTCalibration.MapPOTSwitch.Map3POTSwitch;
            POTCalibrationStateTemp.SetPOTSwitch = false;
            dispatchService.MapCalibration(POTCalibrationStateTemp.SetMapPOTValue);
        }

        private void mapSwitch4PictureBox_Tapped(object sender, EventArgs e)
        {
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            POTCalibrationStateTemp.SetMapPOTValue = (int)Constants.POTCalibration.MapPOTSwitch.Map4POTSwitch;
            POTCalibrationStateTemp.SetPOTSwitch = false;
            dispatchService.MapCalibration(POTCalibrationStateTemp.SetMapPOTValue);
        }

        /// <summary>
        /// Hides the dialog without sending a command or resetting SetMapPOTValue, unlike
        /// closeMapCalibration_Tapped.
        /// </summary>
        private void doneMapCalibration_Tapped(object sender, EventArgs e)
        {
            POTCalibrationState POTCalibrationStateTemp = DependencyService.Get<POTCalibrationState>();
            POTCalibrationStateTemp.ShowMapCalibrationDialog = false;
        }

        /// <summary>
        /// Stores the chosen sensor in two places: the device ID object and
        /// Settings.MapSelectionSensorIndex, as index 0 to 3. An index outside 0 to 3, such as -1
        /// when nothing is selected, changes neither.
        /// </summary>
        private void mapSelectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CandidateUtils candidateUtilsTemp = DependencyService.Get<CandidateUtils>();
            switch (mapSelectionComboBox.SelectedIndex)
            {
                case 0: // Rotary Switch
                    candidateUtilsTemp.GetDeviceID().SetMapSelectionSensorDeviceID((byte)Constants.Sensors.MapSelectionSensor.RotarySwitch);
                    Settings.MapSelectionSensorIndex = 0;
                    break;
                case 1: // Controller Switch
                    candidateUtilsTemp.GetDeviceID().SetMapSelectionSensorDeviceID((byte)Constants.Sensors.MapSelectionSensor.ControllerSwitch);
                    Settings.MapSelectionSensorIndex = 1;
                    break;
                case 2: // CAN Switch
                    candidateUtilsTemp.GetDeviceID().SetMapSelectionSensorDeviceID((byte)Constants.Sensors.MapSelectionSensor.CANSwitch);
                    Settings.MapSelectionSensorIndex = 2;
                    break;
                case 3: // Profile POT
                    candidateUtilsTemp.GetDeviceID().SetMapSelectionSensorDeviceID((byte)Constants.Sensors.MapSelectionSensor.ProfilePOT);
                    Settings.MapSelectionSensorIndex = 3;
                    break;
            }
        }

        private void mapSelectionButton_Tapped(object sender, EventArgs e)
        {
            // The control value is truncated to int and later to byte, so 3.0 becomes 3. Values
            // above 255 wrap when cast to byte.
            Settings.MapSelectionSensorSwitchValue = (int)mapNoNumericUpDown.Value;
            CandidateUtils candidateUtilsTemp = DependencyService.Get<CandidateUtils>();
            candidateUtilsTemp.GetDeviceID().SetMapSwitchSelectionValue((byte)Settings.MapSelectionSensorSwitchValue);
            // Sends the map selection sensor calibration using the device ID and switch value just
            // stored, read back through the device ID getters.
            dispatchService.SensorTCUCalibration((byte)Constants.Sensors.SensorType.MapSelectionSensor, candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorDeviceID(), candidateUtilsTemp.GetDeviceID().GetMapSelectionSensorSwitchValue(), false);
        }

        private async void OfflineMode_Clicked(object sender, EventArgs e)
        {
            // Same order as flashWrite_Tapped: the view is disposed before navigating back to the
            // main page.
            dispatchService.DisposeView();
            dispatchService.MainPageConnect();
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            dispatchService.AbandonConnectionThread();
        }

        /// <summary>
        /// Rewrites the selector's own value: a new value of 0 to 7 is replaced by
        /// Constants.MapSwitch.Map1 to Map8 in order. Fractions are truncated by the int cast, and
        /// any other value is left as entered.
        /// </summary>
        private void mapNoNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            switch ((int)e.NewValue) // Inverse Numeric Up/Down
            {
                case 0:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map1;
                    break;
                case 1:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map2;
                    break;
                case 2:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map3;
                    break;
                case 3:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map4;
                    break;
                case 4:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map5;
                    break;
                case 5:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map6;
                    break;
                case 6:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map7;
                    break;
                case 7:
                    mapNoNumericUpDown.Value = (int)Constants.MapSwitch.Map8;
                    break;
            }
        }
    }
}
