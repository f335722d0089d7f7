/*
 * Shows the shared view model's error list through the binding context and offers one flash-write
 * action, which is handed back to the caller's callback.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    /// <summary>
    /// The status codes MainPage.addErrorCode collects in vm.RealtimeErrorList, newest first.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorsPage : ContentPage
    {
        Action FlashWriteCallback;

        public ErrorsPage(Action flashWriteCallback, BaseViewModel vm)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                BindingContext = vm;
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }

        private void flashWrite_Tapped(object sender, EventArgs e)
        {
            try
            {
                // An exception thrown by the callback is reported to crash tracking and goes no
                // further than this handler.
                FlashWriteCallback();
            }
            catch (Exception exc)
            {
                Crashes.TrackError(exc);
            }
        }
    }
}
