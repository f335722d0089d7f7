// Temporary: the shared device until App.cs comes into the build with [start].
namespace MyApp
{
    public partial class App : Xamarin.Forms.Application
    {
        public static MyApp.Models.ConnectedDevice SharedConnectedDevice { get; set; }
    }
}
