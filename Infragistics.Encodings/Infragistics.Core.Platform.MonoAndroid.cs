internal class AssemblyRef
{
    /** <summary>The name of the resource dictionary containing the strings for this assembly.</summary> */
    public const string BaseResourceName = "Infragistics.Core.Platform.strings";

    /// <summary>
    /// These constants are compile-time values that other code reads for assembly and product
    /// metadata, so changing one changes what the built assembly reports.
    /// </summary>
    internal const string AssemblyName = "Infragistics.Core.Platform";
    internal const string AssemblyProduct = "Infragistics Ultimate";
    internal const string AssemblyDescriptionBase = "Core Platform (Android) for Infragistics Ultimate";
    internal const string ProductTitleSuffix = " [Release]";
}
