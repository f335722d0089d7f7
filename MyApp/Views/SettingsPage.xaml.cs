/*
 * Shows the stored MaxPollErrorCount in a stepper and saves each change back to
 * Application.Properties, where MainPage's constructor reads it into PollCounter.
 */
using Microsoft.AppCenter.Crashes;
using MyApp.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views
{
    /// <summary>
    /// Connection settings: how many failed real-time reads in a row MainPage's poll thread
    /// tolerates before it reconnects (Application.Properties["MaxPollErrorCount"]).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        bool loadCompleted;

        public SettingsPage(BaseViewModel vm)
        {
            InitializeComponent();
            BindingContext = vm;
            // If setting Value here raises ValueChanged, loadCompleted is still false at that
            // point, so the handler writes nothing back.
            maxPollErrorCountNumericUpDown.Value = Convert.ToInt32(Application.Current.Properties["MaxPollErrorCount"]);
            loadCompleted = true;
        }

        void maxPollErrorCountNumericUpDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (loadCompleted)
                {
                    Application.Current.Properties["MaxPollErrorCount"] = Convert.ToInt32(e.NewValue);
                    Application.Current.SavePropertiesAsync();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
