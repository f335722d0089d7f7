/*
 * Handles events for the gear-shift profile graph page. The picker handler shows or hides the tune
 * up and down buttons depending on the chosen tune point. The offline-mode and exit handlers call
 * delegates held by the page, and any exception they throw is sent to App Center through
 * Crashes.TrackError.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using MyApp.Models;
using Microsoft.AppCenter.Crashes;

namespace MyApp.Views.Graphs
{
    public partial class GearShiftProfileGraphPage : ContentPage
    {
        /// <summary>
        /// The choice depends on the selected item's text. With no selection, SelectedItem is null,
        /// ToString throws, and the empty catch leaves the buttons as they were.
        /// </summary>
        private void tunePointPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var temp = tunePointPicker.SelectedItem.ToString();

                switch (temp)
                {
                    // Only the exact text "Lockup - Low" hides both buttons, and every other item
                    // shows them. Renaming that picker entry therefore changes this behaviour.
                    case "Lockup - Low":
                        {
                            tuneUpButton.IsVisible = false;
                            tuneDownButton.IsVisible = false;
                            break;
                        }
                    default:
                        {
                            tuneUpButton.IsVisible = true;
                            tuneDownButton.IsVisible = true;
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        private void OfflineMode_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If no delegate is assigned, Invoke throws NullReferenceException, which is
                // reported here rather than crashing the page.
                OfflineModeCallback.Invoke();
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
                // Works like the offline handler: an unassigned ExitCallback or an exception
                // inside it is reported, not rethrown.
                this.ExitCallback.Invoke();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }
    }
}
