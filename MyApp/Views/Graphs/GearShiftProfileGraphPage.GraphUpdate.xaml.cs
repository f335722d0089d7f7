/*
 * Handles a graph update request by queuing BindGraph onto the main thread without waiting for it
 * to finish.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs
{

    public partial class GearShiftProfileGraphPage : ContentPage
    {
        void OnGraphUpdateRequested(object sender, object args) => Device.BeginInvokeOnMainThread(() =>
        {
            BindGraph();
        });
    }
}
