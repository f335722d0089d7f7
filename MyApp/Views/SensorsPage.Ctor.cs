/*
 * Stores the callbacks MainPage passes in and sets the shared vm as the binding context, then
 * queues buildPage on the main thread instead of calling it inside the constructor. The page also
 * subscribes to "ReloadPage", which MainPage's ReloadDevice sends after rereading the tables; each
 * message clears loadCompleted and queues buildPage again.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    // SensorsPage's constructor and state, which its other files use and none declares.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SensorsPage : ContentPage
    {
        private bool loadCompleted;
        private bool handleSelection = true;
        private bool calibrationStarted;
        private bool updateMinValue;
        private DateTime calibrationStartTime;
        private Action FlashWriteCallback;
        private Action<byte, byte, byte> ThreePartWriteCallback;
        private Action ExitCallback;
        private Action OfflineModeCallback;

        public SensorsPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                BindingContext = vm;
                // Because the call is queued, buildPage runs after the constructor has returned;
                // each reload message queues the same call again.
                Device.BeginInvokeOnMainThread(() => buildPage());
                MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
                {
                    loadCompleted = false;
                    Device.BeginInvokeOnMainThread(() => buildPage());
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
