/*
 * Holds compile-time string constants for the resource base name and the assembly's name, product
 * and description text.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

internal class AssemblyRef
{
    public const string BaseResourceName = "Infragistics.XamarinForms.Controls.strings";

    internal const string AssemblyName = "Infragistics.XF.Platform.DataVisualization";
    internal const string AssemblyProduct = "Infragistics Ultimate";
    internal const string AssemblyDescriptionBase = "DataVisualization Renderer for Android";
}
