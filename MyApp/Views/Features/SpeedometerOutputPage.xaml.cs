/*
 * Shows the connected device's speedometer output settings and writes user edits back through
 * callbacks supplied by the page's owner. buildPage reads the shared device's limit and setup
 * tables, showing, hiding or locking each control and loading its value. Change handlers stay idle
 * until loadCompleted is set at the end of a build, so values loaded during a build are not
 * written back. Each accepted edit updates the shared setup table and sends a write through
 * ThreePartWriteCallback. A ReloadPage message, handled only while the page is shown, clears the
 * flag and rebuilds the page.
 */
using System;
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Features
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SpeedometerOutputPage : ContentPage
	{
		/// <summary>
		/// Last size seen by OnSizeAllocated, so UpdateLayout runs only when the size really
		/// changes.
		/// </summary>
		private double width;
		private double height;
		/// <summary>
		/// False until buildPage finishes; while false, the change handlers ignore events raised by
		/// loading values into controls.
		/// </summary>
		bool loadCompleted;
		Action FlashWriteCallback;
		Action<byte, byte, byte, bool> ThreePartWriteCallback;
		Action ExitCallback;
		Action OfflineModeCallback;
		/// <summary>
		/// Cleared just before the checkbox is reverted in code, so the CheckedChanged raised by
		/// that revert does not show the warning again.
		/// </summary>
		bool handleSelection = true;

		public SpeedometerOutputPage(Action flashWriteCallback, Action<byte, byte, byte, bool> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
		{
			try
			{
				InitializeComponent();
				FlashWriteCallback = flashWriteCallback;
				ThreePartWriteCallback = threePartWriteCallback;
				ExitCallback = exitCallback;
				OfflineModeCallback = offlineModeCallback;
				// Width and Height are not allocated yet here (Xamarin.Forms reports -1 for both),
				// so this first UpdateLayout takes the portrait branch until OnSizeAllocated
				// supplies real sizes.
				width = Width;
				height = Height;
				BindingContext = vm;
				UpdateLayout();

				Device.BeginInvokeOnMainThread(() =>
				{
					buildPage();
				});
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Contain event subscription for page reload
			MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
			{
				// Cleared before rebuilding so the controls' value changes during the rebuild are
				// not sent to the device; buildPage sets it again when it finishes.
				loadCompleted = false;

				Device.BeginInvokeOnMainThread(() =>
				{
					buildPage();
				});
			});
		}

		protected override void OnDisappearing()
		{
			try
			{
				// Pairs with the subscription in OnAppearing, so a ReloadPage message rebuilds the
				// page only while it is on screen.
				MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			try
			{
				base.OnSizeAllocated(width, height);

				if (this.width != width || this.height != height)
				{
					this.width = width;
					this.height = height;
					UpdateLayout();
				}
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		void UpdateLayout()
		{
			try
			{
				// Column widths and alignment live on the view model, so the bound XAML columns
				// pick them up through bindings.
				var viewModel = (BaseViewModel)BindingContext;

				// Example: 800 by 480 gives 200/100 with Start alignment; 480 by 800 gives 115/50
				// with Center. A square size takes the narrow branch because the test is strictly
				// greater.
				if (width > height)
				{
					viewModel.NameColumnWidth = 200;
					viewModel.ValueColumnWidth = 100;
					viewModel.ValueColumnHorizontalTextAlignment = "Start";
				}
				else
				{
					viewModel.NameColumnWidth = 115;
					viewModel.ValueColumnWidth = 50;
					viewModel.ValueColumnHorizontalTextAlignment = "Center";
				}
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		public void buildPage()
		{
			try
			{
                // Visibility and enabled state are restored first, so a reload does not keep
                // controls hidden or locked by the previous device's limits.
                speedOutputActiveCheckBox.IsVisible = true;
                // Controls are re-enabled here, but the up-downs' visibility is set by
                // SetSpeedOutputActiveLayout and the blocks below.
                speedOutputActiveCheckBox.IsEnabled = true;
                speedometerPulsesNumericUpDown.IsEnabled = true;
                speedoMeterCalibrationNumericUpDown.IsEnabled = true;

                // Speedometer Output active
                if (App.SharedConnectedDevice.LimitTableData.SpeedOutputOnMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputOnMax == 255)
                {
                    // Hide check box when limits don't match the data
                    speedOutputActiveCheckBox.IsVisible = false;
                }
                else
                {
                    // A nonzero stored value checks the box; while loadCompleted is false, the
                    // CheckedChanged this raises writes nothing.
                    speedOutputActiveCheckBox.IsChecked = Convert.ToBoolean(App.SharedConnectedDevice.SetupTableData.SpeedOutputOn);

                    if (App.SharedConnectedDevice.LimitTableData.SpeedOutputOnMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputOnMax)
                    {
                        // Disable if the value isn't adjustable
                        speedOutputActiveCheckBox.IsEnabled = false;
                    }
                }

                // Set layout for Speedometer Output active
                SetSpeedOutputActiveLayout();

				// Speedometer Output Pulses
				if (App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMax == 255)
				{
					// Hide speedometerPulsesNumericUpDown when limits don't match the data
					speedometerPulsesNumericUpDown.IsVisible = false;
				}
				else
				{
					// When the minimum equals the maximum, Minimum and Maximum are not assigned,
					// so the control keeps its earlier bounds and only shows the stored value,
					// disabled.
					if (App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMin == App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMax)
					{
						// Disable if the value isn't adjustable
						speedometerPulsesNumericUpDown.IsEnabled = false;
					}
					else
					{
						speedometerPulsesNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMin;
						speedometerPulsesNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMax;
					}

					// The up-down only hides itself here; when the limits are not both 255, its
					// visibility set by SetSpeedOutputActiveLayout above is left alone.
					speedometerPulsesNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.SpeedOutputPulses;
				}

				// Speedometer Calibration
				if (App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMax == 255)
				{
					// Hide speedoMeterCalibrationNumericUpDown when limits don't match the data
					speedoMeterCalibrationNumericUpDown.IsVisible = false;
				}
				else
				{
					if (App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMin == App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMax)
					{
						// Disable if the value isn't adjustable
						speedoMeterCalibrationNumericUpDown.IsEnabled = false;
					}
					else
					{
						speedoMeterCalibrationNumericUpDown.Minimum = App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMin;
						speedoMeterCalibrationNumericUpDown.Maximum = App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMax;
					}

					speedoMeterCalibrationNumericUpDown.Value = (double)App.SharedConnectedDevice.SetupTableData.SpeedometerCalibration;
				}

				// Reached only when nothing above threw; after an exception the flag stays false
				// and edits on this page are not written.
				loadCompleted = true;
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		/// <summary>
		/// Visibility follows the stored SpeedOutputOn value, not the checkbox, so after a
		/// cancelled change the layout matches the device's value.
		/// </summary>
		public void SetSpeedOutputActiveLayout()
		{
			try
			{
				// Set the layout of Speedometer Output active
				if (App.SharedConnectedDevice.SetupTableData.SpeedOutputOn == 0)
				{
					// Initialize all controls visibility
					speedometerPulsesNumericUpDown.IsVisible = false;
					speedoMeterCalibrationNumericUpDown.IsVisible = false;
				}
				else
				{
					// Initialize all controls visibility
					speedometerPulsesNumericUpDown.IsVisible = !(App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedOutputPulsesMax == 255);
					// With output on, each up-down is shown unless both of its limits are 255, the
					// same test buildPage uses to hide it.
					speedoMeterCalibrationNumericUpDown.IsVisible = !(App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMin == 255 && App.SharedConnectedDevice.LimitTableData.SpeedometerCalibrationMax == 255);
				}
			}
			catch (Exception e)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(e);
			}
		}

		void speedOutputActiveCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{
			try
			{
				if (loadCompleted == true)
				{
					if (handleSelection == true)
					{
						Device.BeginInvokeOnMainThread(async () =>
						{
							// DisplayAlert returns true for Ok. Only after Ok is the new state
							// written and stored; Cancel restores the checkbox from the stored
							// value.
							if (await DisplayAlert("WARNING", "The setting you are about to change will alter the Input or Output positions of your connections which may damage the ECU or your components on the engine. It is strongly advised to disconnect the output connectors from the ECU and confirm that wiring on your Engine correlates to the connections printed from the GP Layout in the software. If you don't want to change the setting on the device then click the CANCEL button. If you like to change the setting in the software, click the OK button.", "Ok", "Cancel"))
							{
								// Implement and save the speedOutputActiveCheckBox.IsChecked value.
								if (speedOutputActiveCheckBox.IsChecked)
								{
									// Sends the write before updating the shared setup table, so
									// SetSpeedOutputActiveLayout below sees the new value.
									ThreePartWriteCallback.Invoke(230, 116, 1, false);
									App.SharedConnectedDevice.SetupTableData.SpeedOutputOn = 1;
								}
								else
								{
									ThreePartWriteCallback.Invoke(230, 116, 0, false);
									App.SharedConnectedDevice.SetupTableData.SpeedOutputOn = 0;
								}
							}
							else
							{
								// Setting IsChecked below raises CheckedChanged again; with this
								// flag false, that nested call skips the dialog and then sets the
								// flag back to true.
								handleSelection = false;
								speedOutputActiveCheckBox.IsChecked = Convert.ToBoolean(App.SharedConnectedDevice.SetupTableData.SpeedOutputOn);
							}

							// Call SetSpeedOutputActiveLayout() to set the layout of Speedometer Output active
							SetSpeedOutputActiveLayout();
						});
					}

					// Runs right after the dialog is queued, before the user answers, so the flag
					// is restored for the next user change.
					handleSelection = true;
				}
			}
			catch (Exception ex)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(ex);
			}
		}

		void speedometerPulsesNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			try
			{
				if (loadCompleted == true)
				{
					// The shared setup table is updated before the byte conversion, so a value
					// above 255 leaves it updated while Convert.ToByte throws and no write is
					// sent; the exception is only tracked.
					App.SharedConnectedDevice.SetupTableData.SpeedOutputPulses = Convert.ToInt32(speedometerPulsesNumericUpDown.Value);
					ThreePartWriteCallback.Invoke(230, 47, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.SpeedOutputPulses), false);
				}
			}
			catch (Exception ex)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(ex);
			}
		}

		void speedoMeterCalibrationNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
		{
			try
			{
				if (loadCompleted == true)
				{
					// As with the pulses handler: the stored value changes first, and a value that
					// does not fit in a byte throws before the write is sent.
					App.SharedConnectedDevice.SetupTableData.SpeedometerCalibration = Convert.ToInt32(speedoMeterCalibrationNumericUpDown.Value);
					ThreePartWriteCallback.Invoke(230, 45, Convert.ToByte(App.SharedConnectedDevice.SetupTableData.SpeedometerCalibration), false);
				}
			}
			catch (Exception ex)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(ex);
			}
		}

		void flashWrite_Tapped(object sender, EventArgs e)
        {
			// Hands the flash write to the callback supplied by the page's owner.
			FlashWriteCallback.Invoke();
		}

		private void OfflineMode_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Exceptions from the owner's callback are tracked and not rethrown to the UI.
				OfflineModeCallback.Invoke();
			}
			catch (Exception ex)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(ex);
			}
		}

		private void ExitThread_Clicked(object sender, EventArgs e)
		{
			try
			{
				ExitCallback.Invoke();
			}
			catch (Exception ex)
			{
				// Send the exception log to AppCenter
				Crashes.TrackError(ex);
			}
		}
	}
}
