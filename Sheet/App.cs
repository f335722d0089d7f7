/*
 * Sets up the .NET MAUI app: CreateMauiApp builds a host that runs App, and App opens a single
 * window showing MainPage.
 */
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;

namespace MyApp;

public class App : Application
{
    protected override Window CreateWindow(IActivationState activationState) => new Window(new MainPage());
}

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        return builder.Build();
    }
}
