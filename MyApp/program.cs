/*
 * Prints the given message after a fixed prefix and always returns the same number.
 */
using System;

namespace MyApp
{
    public class MyConsoleClass
    {
        public int PrintToConsole(string message)
        {
            // A null message concatenates as empty, so only the prefix prints.
            Console.WriteLine("C# .NET Core DLL ClassLibraryPrintToConsoleDotNetCore says: " + message);
            return 123;
        }
    }
}
