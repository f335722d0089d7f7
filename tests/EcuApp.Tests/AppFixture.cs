using System;
using System.IO;
using Xunit;

namespace EcuApp.Tests
{
    /// <summary>
    /// Runs the ECU app as AndroidHost does, against an in-process unit and portal, each test with a
    /// fresh unit. Credits are loaded only by a test's own call.
    /// </summary>
    public class AppSession : IDisposable
    {
        public EcuUnit.Unit Unit { get; } = new EcuUnit.Unit();
        public Portal.PortalServer Portal { get; }
        public AndroidHost.Screen Screen { get; }
        public string Folder { get; } = Directory.CreateTempSubdirectory("ecuapp").FullName;

        public AppSession(byte credits, string bonded = null)
        {
            Unit.LoadCredits(credits);
            Unit.Start(0);
            Portal = new Portal.PortalServer(Folder);
            Portal.Start(0);
            Environment.SetEnvironmentVariable("BLUETOOTH_BONDED", bonded ?? "ECU Unit=127.0.0.1:" + Unit.Port);
            Environment.SetEnvironmentVariable("PORTAL_URL", Portal.BaseUrl);
            Environment.SetEnvironmentVariable("ANDROID_DOWNLOADS", Path.Combine(Folder, "Downloads"));
            Environment.SetEnvironmentVariable("APP_PROPERTIES_FILE", Path.Combine(Folder, "app.properties.json"));
            Screen = AndroidHost.Screen.Launch(typeof(MyApp.Droid.MainActivity).Assembly, TextWriter.Null);
        }

        public string Run(params string[] commands)
        {
            string output = "";
            foreach (string command in commands)
                output += Screen.Run(command);
            return output;
        }

        /// <summary>Runs "wait 0.5" until the screen shows the text or the seconds run out; returns all it printed.</summary>
        public string WaitFor(string text, int seconds = 15)
        {
            string output = "";
            for (int i = 0; i < seconds * 2 && !output.Contains(text); i++)
                output += Screen.Run("wait 0.5");
            return output;
        }

        /// <summary>Connects to the unit from ConnectPage and waits for MainPage.</summary>
        public string Connect()
        {
            string output = Run("pick bluetoothDevicesPicker 0", "tap connectButton");
            return output.Contains("== MyApp.Views.MainPage") ? output : output + WaitFor("== MyApp.Views.MainPage");
        }

        /// <summary>Leaves the app's pages as a user would, so MainPage's poll thread ends before the next session.</summary>
        public void Dispose()
        {
            Screen.Run("answer Exit");
            for (int i = 0; i < 6 && !Screen.Run("show").Contains("== MyApp.Views.ConnectPage"); i++)
                if (Screen.Run("back").Contains("Exit anyway?"))
                    Screen.Run("answer Exit");
            Unit.Stop();
            Portal.Stop();
        }
    }

    [CollectionDefinition("app", DisableParallelization = true)]
    public class AppCollection { }
}
