/*
 * Holds the state and callbacks that GeneralPage's other parts share, and starts its build. The
 * constructor stores the flash, three-byte write, exit and offline-mode callbacks and queues
 * buildPage on the main thread. While the page is visible, a "ReloadPage" message resets
 * loadCompleted and both picker lists, then queues another build. OnDisappearing removes that
 * subscription again.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using MyApp.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    // GeneralPage's constructor and state, which its four files use and none declares.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralPage : ContentPage
    {
        bool loadCompleted;
        bool handleSelection = true;
        bool blockChanging;
        readonly Action FlashWriteCallback;
        readonly Action<byte, byte, byte> ThreePartWriteCallback;
        readonly Action ExitCallback;
        readonly Action OfflineModeCallback;
        /// <summary>
        /// These lists are replaced with new instances on reload rather than cleared, so a control
        /// still bound to an old list keeps that old instance.
        /// </summary>
        List<PickerControlItem> tmpGPOutputTypesList = new List<PickerControlItem>();
        List<PickerControlItem> tmpOutputSettingTypesList = new List<PickerControlItem>();

        public GeneralPage(Action flashWriteCallback, Action<byte, byte, byte> threePartWriteCallback, BaseViewModel vm, Action exitCallback, Action offlineModeCallback)
        {
            try
            {
                InitializeComponent();
                FlashWriteCallback = flashWriteCallback;
                ThreePartWriteCallback = threePartWriteCallback;
                ExitCallback = exitCallback;
                OfflineModeCallback = offlineModeCallback;
                BindingContext = vm;
                // Queued so the build runs on the main thread after the constructor returns.
                Device.BeginInvokeOnMainThread(() => buildPage());
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Subscribe<object, object>(this, "ReloadPage", (sender, args) =>
            {
                // buildPage appends to both lists, so a rebuild starts from empty ones.
                loadCompleted = false;
                tmpGPOutputTypesList = new List<PickerControlItem>();
                tmpOutputSettingTypesList = new List<PickerControlItem>();
                Device.BeginInvokeOnMainThread(() => buildPage());
            });
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<object, object>(this, "ReloadPage");
        }
    }
}
