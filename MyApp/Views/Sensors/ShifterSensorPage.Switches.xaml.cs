/*
 * Records shifter calibration points from taps on gear-position pictures and pushes each point to
 * the connected device. Each of the eight gear handlers follows the same path. It reads the
 * current ShifterPot value from the page's BindingContext view model and swaps the tapped picture
 * to its green icon. It then stores the value in the matching ShifterCalibration field of
 * App.SharedConnectedDevice.SetupTableData and sends it as one byte through
 * ThreePartWriteCallback. The remaining handlers delegate to the flash-write, offline-mode and
 * exit callbacks, and any caught exception is reported through App Center Crashes.TrackError.
 */
using System;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;

namespace MyApp.Views.Sensors
{
    public partial class ShifterSensorPage : ContentPage
    {
        /// <summary>
        /// Calibrates the P position: the pot reading goes to ShifterCalibrationP and is written
        /// with first argument 230, second argument 66 and false as the last argument, which is
        /// shared by every gear handler.
        /// </summary>
        private void switchPPictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If BindingContext is not a BaseViewModel, the cast throws InvalidCastException
                // here, before the icon or the setup table is touched, and the catch only reports
                // it.
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitchPPictureBox.Source = ImageSource.FromFile("icon_pgreen.png");
                // The setup table is updated before the write, so if the value cannot be converted
                // to a byte (for example 300 overflows Convert.ToByte), the stored value and green
                // icon remain while the device write is skipped.
                App.SharedConnectedDevice.SetupTableData.ShifterCalibrationP = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 66, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibrationP), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// R follows the same steps as P, with 67 as the second write argument and
        /// ShifterCalibrationR as the stored field.
        /// </summary>
        private void switchRPictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitchRPictureBox.Source = ImageSource.FromFile("icon_rgreen.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibrationR = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 67, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibrationR), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// N uses 68 and stores ShifterCalibrationN.
        /// </summary>
        private void switchNPictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitchNPictureBox.Source = ImageSource.FromFile("icon_ngreen.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibrationN = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 68, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibrationN), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// D uses 69 and stores ShifterCalibrationD.
        /// </summary>
        private void switchDPictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitchDPictureBox.Source = ImageSource.FromFile("icon_dgreen.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibrationD = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 69, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibrationD), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Numbered positions count downward in the second argument: 1 uses 73, 2 uses 72, 3 uses
        /// 71 and 4 uses 70, so P, R, N, D, 4, 3, 2, 1 map to 66 through 73 in order.
        /// </summary>
        private void switch1PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitch1PictureBox.Source = ImageSource.FromFile("icon_1green.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibration1 = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 73, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibration1), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void switch2PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitch2PictureBox.Source = ImageSource.FromFile("icon_2green.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibration2 = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 72, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibration2), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void switch3PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitch3PictureBox.Source = ImageSource.FromFile("icon_3green.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibration3 = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 71, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibration3), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void switch4PictureBox_Tapped(object sender, EventArgs e)
        {
            try
            {
                BaseViewModel setupPage = (BaseViewModel)BindingContext;
                shifterSwitch4PictureBox.Source = ImageSource.FromFile("icon_4green.png");
                App.SharedConnectedDevice.SetupTableData.ShifterCalibration4 = setupPage.ShifterPot;
                ThreePartWriteCallback(230, 70, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.ShifterCalibration4), false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Unlike the other handlers here, there is no try/catch, so any exception from
        /// FlashWriteCallback propagates out of the tap event.
        /// </summary>
        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            FlashWriteCallback();
        }

        /// <summary>
        /// Any exception from OfflineModeCallback is reported and swallowed, so the page stays
        /// open.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Exceptions from ExitCallback are likewise reported and swallowed rather than rethrown.
        /// </summary>
        private void ExitThread_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
