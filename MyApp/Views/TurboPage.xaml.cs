/*
 * Page handlers that turn value changes on the VVTI number controls into writes to the connected
 * device, plus two buttons that hand control back through callbacks. Each value handler does
 * nothing until loadCompleted is true, then scales the control's value, stores it in
 * App.SharedConnectedDevice.SetupTableData, and sends it as one byte through
 * ThreePartWriteCallback with first argument 230 and its own second argument. The paired low and
 * high RPM controls limit each other so that low never exceeds high. Any exception is reported to
 * App Center Crashes rather than rethrown.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    public partial class TurboPage : ContentPage
    {
        private void vvtiCam2RPMHighNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The low control's Maximum is raised or lowered to this value, so the low RPM
                    // can never be set above the high RPM.
                    vvtiCam2RPMLowNumericUpDown.Maximum = vvtiCam2RPMHighNumericUpDown.Value;
                    // RPM is stored in hundreds: 6500 becomes 65. Convert.ToInt32 rounds a half to
                    // the even integer, so 6550 gives 65.5 and is stored as 66.
                    App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh = Convert.ToInt32(vvtiCam2RPMHighNumericUpDown.Value / 100);
                    // Convert.ToByte throws OverflowException for values above 255, such as RPM
                    // over 25549. The catch below then reports it, and nothing is written.
                    ThreePartWriteCallback(230, 127, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTICam2RPMHigh));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void vvtiCam2RPMLowNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // This mirrors the high handler: the high control's Minimum follows this value
                    // to keep the pair ordered.
                    vvtiCam2RPMHighNumericUpDown.Minimum = vvtiCam2RPMLowNumericUpDown.Value;
                    App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow = Convert.ToInt32(vvtiCam2RPMLowNumericUpDown.Value / 100);
                    ThreePartWriteCallback(230, 128, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTICam2RPMLow));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void vvtiCam2TPSNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    // The TPS value is scaled by 2.55 onto 0–255, so 100 becomes 255. A value of
                    // 50 gives 127.5, which rounds to 128.
                    App.SharedConnectedDevice.SetupTableData.VVTICam2TPS = Convert.ToInt32(vvtiCam2TPSNumericUpDown.Value * Convert.ToDouble(2.55));
                    ThreePartWriteCallback(230, 129, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTICam2TPS));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void vvtiIntakeRPMHighNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    vvtiIntakeRPMLowNumericUpDown.Maximum = vvtiIntakeRPMHighNumericUpDown.Value;
                    App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh = Convert.ToInt32(vvtiIntakeRPMHighNumericUpDown.Value / 100);
                    ThreePartWriteCallback(230, 130, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMHigh));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void vvtiIntakeRPMLowNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    vvtiIntakeRPMHighNumericUpDown.Minimum = vvtiIntakeRPMLowNumericUpDown.Value;
                    App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow = Convert.ToInt32(vvtiIntakeRPMLowNumericUpDown.Value / 100);
                    ThreePartWriteCallback(230, 131, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTIIntakeRPMLow));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void vvtiIntakeTPSNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS = Convert.ToInt32(vvtiIntakeTPSNumericUpDown.Value * Convert.ToDouble(2.55));
                    ThreePartWriteCallback(230, 132, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.VVTIIntakeTPS));
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// This forwards to OfflineModeCallback. Any exception from it is reported and then
        /// swallowed.
        /// </summary>
        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                OfflineModeCallback();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// This forwards to ExitCallback. Any failure is reported in the same way instead of
        /// crashing the page.
        /// </summary>
        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
    }
}
