// Stands in for Android starting the app: loads MyApp.Droid, launches its MainLauncher activity, reads screen commands.
using System;
using System.Reflection;

namespace AndroidHost
{
    static class Program
    {
        static void Main()
        {
            Screen screen = Screen.Launch(Assembly.Load("MyApp.Droid"), Console.Out);
            string line;
            while (!screen.Quit && (line = Console.ReadLine()) != null)
                screen.Run(line);
            Environment.Exit(0);
        }
    }
}
