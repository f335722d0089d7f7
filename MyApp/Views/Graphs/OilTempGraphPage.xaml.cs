using System;
using System.Threading.Tasks;
using MyApp.ViewModels;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MyApp.Services;

namespace MyApp.Views.Graphs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OilTempGraphPage : ContentPage
    {

        OilTempGraphViewModel viewModel;

        public OilTempGraphPage()
        {
            // The view model is created before InitializeComponent so it already exists when the
            // XAML loads; BindingContext is set afterwards, so bindings resolve once
            // ApplyViewModelProperties runs.
            AssignViewModelProperties();
            InitializeComponent();
            ApplyViewModelProperties();
        }

        void AssignViewModelProperties()
        {
            this.viewModel = new OilTempGraphViewModel();
        }

        void ApplyViewModelProperties()
        {
            this.BindingContext = viewModel;
        }

        /// <summary>
        /// This method will set the next tuning mode
        /// </summary>
        public void UpdateCurrentTuneMethods()
        {

            // Flips cModeEnabled on every call, whatever item is selected and even when none is;
            // two calls restore the original value.
            DataStore.cModeEnabled = (DataStore.cModeEnabled == 1) ? 0 : 1;

            // With no selection, nothing is sent and the animation is not started.
            if (tuningModePicker.SelectedItem != null)
            {
                // Dispatch compares against the Picker's literal strings, so renaming an item in
                // the XAML silently drops its command.
                if (tuningModePicker.SelectedItem.ToString() == "Initialise")
                {
                    DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.InitialiseAdjustmentsTable);
                    imageStateChanged(1);
                }
                else if (tuningModePicker.SelectedItem.ToString() == "Easy Tune Off")
                {
                    // Only this branch writes infoLabel; other modes leave the previous text in
                    // place.
                    infoLabel.Text = "Easy Tune: Off";

                    DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.DisableEasyTune);
                    imageStateChanged(1);
                }
                else
                {
                    // Every non-Initialise, non-Off item reaches imageStateChanged below, even one
                    // that matches none of these strings and sends nothing.
                    if (tuningModePicker.SelectedItem.ToString() == "Tune All")
                    {
                        DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.AllBanksOilTempOn);

                    }
                    else if (tuningModePicker.SelectedItem.ToString() == "Tune All Left")
                    {
                        DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.LeftBankOilTempOn);
                    }
                    else if (tuningModePicker.SelectedItem.ToString() == "Tune All Right")
                    {
                        DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.RightBankOilTempOn);
                    }
                    imageStateChanged(1);
                }
                
            }


        }

        /// <summary>
        /// Empty on purpose: changing the picker sends nothing; commands go out only through
        /// UpdateCurrentTuneMethods.
        /// </summary>
        void tuningModePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This event, will increase the feature tuning additions.
        /// 
        /// Returns nothing
        /// 
        /// </summary>
        void tuneUp_Tapped(object sender, EventArgs e)
        {
            // Each tap sends one control byte; repeated taps send repeated steps, with no local
            // limit on the count.
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.AdjustmentsTableOilTempCorrectionUp);

            imageStateChanged(1);
        }

        /// <summary>
        /// This event, will decrease the feature tuning additions.
        /// 
        /// Returns nothing
        /// 
        /// </summary>
        void tuneDown_Tapped(object sender, EventArgs e)
        {
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.AdjustmentsTableOilTempCorrectionDown);
            imageStateChanged(1);
        }

        /// <summary>
        /// This event, will shift the entire table left across bank 1.
        /// 
        /// Returns nothing
        /// 
        /// </summary>
        void tuneLeft_Tapped(object sender, EventArgs e)
        {
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.EnableSmoothTuneLeft);
            imageStateChanged(1);
        }

        /// <summary>
        /// This event, will shift the entire table right across bank 1.
        /// 
        /// Returns nothing
        /// 
        /// </summary>
        void tuneRight_Tapped(object sender, EventArgs e)
        {
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.EnableSmoothTuneRight);
            imageStateChanged(1);
        }

        /// <summary>
        /// This event states that there is a change in the image and it will be animated.
        /// 
        /// Returns nothing
        /// </summary>
        /// <param name="changeType">Change type.</param>
        void imageStateChanged(int changeType)
        {
            // changeType is ignored; every caller gets the same effect, restarting the status
            // icon's animation as feedback that a command went out.
            connectionStatusImage.IsAnimationPlaying = true;
        }



        /// <summary>
        /// This event states we want to switch between the horizontal and vertical grids at certain points.
        /// </summary>
        /// Returns nothing
        public async void SetGridViews()
        {
            // Only the landscape path waits; a rotation back to portrait during the one-second
            // delay can leave the graph shown, since the flag is not checked again after the
            // delay.
            if (DataStore.deviceIsCorrectlyRotated)
            {
                // initial delay
                await Task.Delay(1000);
                // The two grids are always set to opposite visibility, so exactly one of them
                // shows.
                verticalGridView.IsVisible = false;
                horizontalGridView.IsVisible = true;

            }
            else
            {
                verticalGridView.IsVisible = true;
                horizontalGridView.IsVisible = false;
            }
        }




        /// <summary>
        /// This event switches the rotate device gif animation depending on the screen rotation.
        /// </summary>
        /// <returns>Nothing</returns>
        public void adjustGifAnimation()
        {
            // The rotate-device GIF plays while the device is correctly rotated, that is, while
            // the portrait grid holding it is hidden, and stops in portrait.
            if (DataStore.deviceIsCorrectlyRotated)
            {
                rotateDeviceImage.IsAnimationPlaying = true;

            }
            else
            {
                rotateDeviceImage.IsAnimationPlaying = false;
            }

        }


        /// <summary>
        /// This event states to start graph initialisation for this current graph view.
        /// </summary>
        /// Returns nothing 
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event arguments.</param>
        async void initialiseGraph_Tapped(object sender, EventArgs e)
        {
            // Same command as the "Initialise" picker item, but sent at once, without going
            // through the picker.
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.InitialiseAdjustmentsTable);
            imageStateChanged(1);

        }

        /// <summary>
        /// This event handles the exit connection button thread.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event arguments.</param>
        async void ExitThread_Clicked(object sender, EventArgs e)
        {
            DataStore.ETHPManager.ExitConnectionThread();
        }

        /// <summary>
        /// This event requests a flash write when the connection status image is tapped.
        /// </summary>
        /// Returns nothing
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event arguments.</param>
        async void flashWrite_Tapped(object sender, EventArgs e)
        {
            // The title used here is the page's Title property, not the text of the title label.
            Analytics.TrackEvent("Flash write performed from: " + Title);

            connectionStatusImage.IsAnimationPlaying = true;

            // Any tap on the connection-status icon sends a flash-write request; no confirmation
            // is asked for.
            DataStore.ETHPManager.SendControlByteToControllerIO(ETHPCommunicationsManager.RequestFlashWrite);
            // The handler only returns after the half-second pause, which changes no visible
            // state.
            await Task.Delay(500);

        }


        /// <summary>
        /// This event shows the tune menu when clicked, the tune menu is a small part of the graph.
        /// </summary>
        /// Returns nothing
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event arguments.</param>
        async void tuneMenu_Tapped(object sender, EventArgs e)
        {
            // The view model's ShowGraphTuneOptions is toggled after a short delay; the column
            // width bound to GraphTuneOptionsSize is what shows or hides the tune panel.
            await Task.Delay(300);

            // toggle view/hide
            // Based from the last tap state
            viewModel.ShowGraphTuneOptions = !viewModel.ShowGraphTuneOptions;
        }
    }



}
