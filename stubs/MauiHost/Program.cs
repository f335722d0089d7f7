// Stands in for the device starting the measurement-sheet app: the MAUI platform (Platform.cs) and its screen on stdin/stdout.
using System;

var screen = new MauiHost.Screen();
Console.Write(screen.Start());
string line;
while (!screen.Ended && (line = Console.ReadLine()) != null)
    Console.Write(screen.Do(line));
