/*
 * Shows and drives an altitude calibration dialog, keeping two device settings (range gain and
 * zero offset) and a manual altitude input in step with the UI. Opening the dialog reads the
 * current values from the shared connected device's setup table and clamps them to its limit
 * table. Any value that had to be clamped is stored back and sent with ThreePartWriteCallback.
 * After that, each control change is written the same way. The shared loadCompleted flag separates
 * these programmatic loads from user edits, and every handler reports exceptions to App Center
 * Crashes.
 */
using System;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace MyApp.Views.Sensors;

public partial class AltitudeSensorPage
{
	#region Event Handlers

	/// <summary>
	/// Fills both calibration controls from the setup table, clamping each value into its limit
	/// range, and then shows the dialog.
	/// </summary>
	void activeSensorsAltitudeButton_Tapped(object sender, EventArgs e)
	{
		try
		{
			// Clearing the flag makes the ValueChanged handlers ignore the Value, Minimum and
			// Maximum assignments below, so only the explicit clamp writes in this method reach
			// the device.
			loadCompleted = false;
			// With a limit of 10..50 and a stored gain of 3, the control shows 10, the setup table
			// is set to 10 and 10 is written; a stored 30 is only displayed.
			if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain < App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin)
			{
				altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin;
				App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
				ThreePartWriteCallback((byte)230, (byte)108, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
			}
			else if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain > App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax)
			{
				altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax;
				App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
				ThreePartWriteCallback((byte)230, (byte)108, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
			}
			else
			{
				altitudeCalibrationRangeGainNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain;
			}
			// The control bounds are set after its Value, so they always come from the limit
			// table, even when no clamping happened.
			altitudeCalibrationRangeGainNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMin;
			altitudeCalibrationRangeGainNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateRangeGainMax;

			// When both zero-offset limits equal 255, the offset control is hidden and its stored
			// value is neither clamped nor written.
			if (App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin == 255 && App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax == 255)
			{
				altitudeCalibrationZeroOffsetNumericUpDown.IsVisible = false;
			}
			else
			{
				if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset < App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin)
				{
					altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin;
					App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
					ThreePartWriteCallback((byte)230, (byte)216, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
				}
				else if (App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset > App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax)
				{
					altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax;
					App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
					ThreePartWriteCallback((byte)230, (byte)216, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
				}
				else
				{
					altitudeCalibrationZeroOffsetNumericUpDown.Value = App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset;
				}
				altitudeCalibrationZeroOffsetNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMin;
				altitudeCalibrationZeroOffsetNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.AltitudeSensorCalibrateZeroOffsetMax;
			}
			altitudeCalibrationDialog.IsVisible = true;
			// Setting the flag only after the dialog is visible means later changes to the
			// controls count as user edits and are written.
			loadCompleted = true;
		}
		catch (Exception ex)
		{
			// If an exception is thrown partway through, the dialog stays hidden and loadCompleted
			// stays false, so later control changes are not written.
			Crashes.TrackError(ex);
		}
	}

	/// <summary>
	/// Only hides the dialog; each value was already written when it changed, so nothing is sent on
	/// close.
	/// </summary>
	void closeAltitudeCalibration_Tapped(object sender, EventArgs e)
	{
		altitudeCalibrationDialog.IsVisible = false;
	}

	void altitudeCalibrationRangeGainNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		try
		{
			// Skips writes while the open handler is still loading values into the control.
			if (loadCompleted)
			{
				App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain = Convert.ToInt32(altitudeCalibrationRangeGainNumericUpDown.Value);
				ThreePartWriteCallback((byte)230, (byte)108, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateRangeGain);
			}
		}
		catch (Exception ex)
		{
			Crashes.TrackError(ex);
		}
	}

	void altitudeCalibrationZeroOffsetNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		try
		{
			if (loadCompleted)
			{
				App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset = Convert.ToInt32(altitudeCalibrationZeroOffsetNumericUpDown.Value);
				ThreePartWriteCallback((byte)230, (byte)216, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeSensorCalibrateZeroOffset);
			}
		}
		catch (Exception ex)
		{
			Crashes.TrackError(ex);
		}
	}

	/// <summary>
	/// Behaves exactly like the close handler; there is no separate save step.
	/// </summary>
	void doneAltitudeCalibration_Tapped(object sender, EventArgs e)
	{
		altitudeCalibrationDialog.IsVisible = false;
	}

	void altitudeManualNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
	{
		try
		{
			if (loadCompleted)
			{
				// The control value is scaled by 100 before it is stored, so 12.34 becomes 1234 in
				// AltitudeInput.
				App.SharedConnectedDevice.SetupTableData.AltitudeInput = Convert.ToInt32(altitudeManualNumericUpDown.Value * 100);

				ThreePartWriteCallback((byte)230, (byte)168, (byte)App.SharedConnectedDevice.SetupTableData.AltitudeInput);
			}
		}
		catch (Exception ex)
		{
			Crashes.TrackError(ex);
		}
	}
	#endregion
}
