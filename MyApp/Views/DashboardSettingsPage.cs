/*
 * Lets the user edit four dashboard limits (maximum RPM, redline start and end, maximum speed)
 * held on a shared BaseViewModel. Each change is written back to the view model and to the
 * application's persisted properties. The caller supplies the view model plus three actions: two
 * click handlers invoke the exit and offline actions, and each accepted value change invokes the
 * dashboard-update action. The page's size decides the column widths and value alignment it sets
 * on the view model, and these are recomputed whenever the allocated size changes. Each method
 * catches its own exceptions and reports them to App Center instead of letting them escape.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardSettingsPage : ContentPage
    {
        /// <summary>
        /// When false, the four ValueChanged handlers ignore events. buildPage clears it while it
        /// copies view-model values into the controls, so those programmatic changes are not
        /// written back, saved or passed to the dashboard callback.
        /// </summary>
        bool loadCompleted = false;
        /// <summary>
        /// Last size used for layout, compared in OnSizeAllocated so the layout is only recomputed
        /// when the size really changes.
        /// </summary>
        private double width;
        private double height;
        private Action ExitCallback;
        private Action OfflineModeCallback;
        private Action UpdateDashCallback;

        public DashboardSettingsPage(BaseViewModel vm, Action exitCallback, Action offlineModeCallback, Action updateDashCallback)
        {
            try
            {
                loadCompleted = true;
                InitializeComponent();

                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                UpdateDashCallback = updateDashCallback;
                // Before layout, Xamarin.Forms reports Width and Height as -1. The first
                // UpdateLayout therefore sees -1 by -1, which is not wider than tall, and applies
                // the portrait values until a real size arrives.
                width = Width;
                height = Height;

                // Must be set before UpdateLayout and buildPage, since both cast BindingContext to
                // BaseViewModel.
                BindingContext = vm;

                UpdateLayout();
                buildPage();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            try
            {
                base.OnSizeAllocated(width, height);

                // The comparison skips calls that report a size equal to the stored one.
                if (this.width != width || this.height != height)
                {
                    this.width = width;
                    this.height = height;
                    //Resize your elements here
                    UpdateLayout();
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void UpdateLayout()
        {
            try
            {
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // Landscape only when strictly wider than tall. For example, 800 by 400 gives
                // columns of 200 and 100 with start alignment, while a square 500 by 500 takes the
                // else branch and gets 115, 50 and centered values.
                if (width > height)
                {
                    vm.NameColumnWidth = 200;
                    vm.ValueColumnWidth = 100;
                    vm.ValueColumnHorizontalTextAlignment = "Start";
                }
                else
                {
                    vm.NameColumnWidth = 115;
                    vm.ValueColumnWidth = 50;
                    vm.ValueColumnHorizontalTextAlignment = "Center";
                }
            }

            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }
        public void buildPage()
        {
            try
            {
                loadCompleted = false;
                BaseViewModel vm = (BaseViewModel)BindingContext;

                // Setting Value can raise the control's ValueChanged event, and with the flag
                // cleared that handler returns without acting.
                maxRPMNumericUpDown.Value = vm.MaxDashboardRPM;
                redlineRPMStartNumericUpDown.Value = vm.RedlineRPMStart;
                redlineRPMEndNumericUpDown.Value = vm.RedlineRPMEnd;
                maxSpeedNumericUpDown.Value = vm.MaxDashboardSpeed;

                loadCompleted = true;
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // An exception thrown by the caller's action is caught and reported here rather
                // than propagating out of the click event.
                OfflineModeCallback();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void ExitThread_Clicked(object sender, EventArgs e)
        {
            try
            {
                ExitCallback();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void maxRPMNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    BaseViewModel vm = (BaseViewModel)BindingContext;
                    // Convert.ToInt32 rounds the control's double to the nearest integer, with
                    // halves going to the even number, so 6500.5 becomes 6500; the result is
                    // stored as a string under a key matching the property name.
                    vm.MaxDashboardRPM = Convert.ToInt32(maxRPMNumericUpDown.Value);
                    Application.Current.Properties["MaxDashboardRPM"] = vm.MaxDashboardRPM.ToString();
                    // The save is not awaited, so the dashboard callback runs while persisting may
                    // still be in progress.
                    Application.Current.SavePropertiesAsync();
                    UpdateDashCallback();
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void redlineRPMStartNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    BaseViewModel vm = (BaseViewModel)BindingContext;
                    // Follows the same steps as the maximum RPM handler: round, store on the view
                    // model, persist as a string, then notify the dashboard.
                    vm.RedlineRPMStart = Convert.ToInt32(redlineRPMStartNumericUpDown.Value);
                    Application.Current.Properties["RedlineRPMStart"] = vm.RedlineRPMStart.ToString();
                    Application.Current.SavePropertiesAsync();
                    UpdateDashCallback();
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void redlineRPMEndNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    BaseViewModel vm = (BaseViewModel)BindingContext;
                    vm.RedlineRPMEnd = Convert.ToInt32(redlineRPMEndNumericUpDown.Value);
                    Application.Current.Properties["RedlineRPMEnd"] = vm.RedlineRPMEnd.ToString();
                    Application.Current.SavePropertiesAsync();
                    UpdateDashCallback();
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        private void maxSpeedNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    BaseViewModel vm = (BaseViewModel)BindingContext;
                    vm.MaxDashboardSpeed = Convert.ToInt32(maxSpeedNumericUpDown.Value);
                    Application.Current.Properties["MaxDashboardSpeed"] = vm.MaxDashboardSpeed.ToString();
                    Application.Current.SavePropertiesAsync();
                    UpdateDashCallback();
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }
    }
}
