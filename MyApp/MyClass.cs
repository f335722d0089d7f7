/*
 * Offers a console print method and a method that, one second later on a new thread, takes the
 * Python GIL and invokes a caller-supplied delegate with an integer and a string.
 */
using System;
using System.Threading;
using Python.Runtime;

namespace MyApp
{
    public class MyClass
    {
        public MyClass() { }

        public int PrintToConsole(string message)
        {
            Console.WriteLine(".NET: Got message: " + message);
            return 0;
        }

        public void AskForCallback(Delegate callback)
        {
            Console.WriteLine(".NET: AskForCallback");

            // The thread starts and this method returns at once, so the callback runs after the
            // "finished" line.
            new Thread(delegate ()
            {
                Thread.Sleep(1000);
                Console.WriteLine(".NET: Calling callback");

                // Py.GIL() waits for the Python lock and releases it when the using block ends.
                using (Py.GIL())
                {
                    Console.WriteLine(".NET: Aquired Py.GIL");
                    var args = new object[2];
                    args[0] = 12345;
                    args[1] = "This is a callback!";

                    Console.WriteLine(".NET: Calling Python");
                    // The delegate must accept an int and a string in that order.
                    callback.DynamicInvoke(args);
                    Console.WriteLine(".NET: Called Python");
                }
            }).Start();

            Console.WriteLine(".NET: AskForCallback finished");
        }
    }
}
