/*
 * Shows the matrix expander only while a matrix menu item is visible, and routes the hardware back
 * button through PerformExit(false), reporting any exception to App Center.
 */
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Forms;

namespace MyApp.Views
{
    public partial class MainPage : ContentPage
    {
        public void SetupMatrixUI()
        {
            if (timingMatrixMenuItem.IsVisible ||
                fuelMatrixMenuItem.IsVisible ||
                camIntakeMatrixMenuItem.IsVisible ||
                camExhaustMatrixMenuItem.IsVisible)
            {
                matrixExpander.IsVisible = true;
            }
            else
            {
                matrixExpander.IsVisible = false;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                PerformExit(false);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Returning true marks the press as handled, so Xamarin.Forms skips its default back
            // navigation, even when PerformExit throws.
            return true;
        }
    }
}
