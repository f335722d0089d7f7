// Stands in for Microsoft.AppCenter (AppCenter, Analytics, Crashes): each call writes one line to stderr.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Console.Error.WriteLine($"AppCenter.Start {appSecret} [{string.Join(", ", services.Select(s => s.Name))}]");

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0 ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"Analytics.TrackEvent {name}{AppCenter.Format(properties)}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
    }

    /// <summary>
    /// Writes the type, message, first stack frame and properties to stderr and ignores
    /// attachments, where App Center's Crashes sends an error report.
    /// </summary>
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            StackFrame frame = new StackTrace(exception, true).GetFrame(0);
            string at = frame?.GetMethod() == null ? "" : $" at {frame.GetMethod().DeclaringType?.FullName}.{frame.GetMethod().Name}"
                + (frame.GetFileLineNumber() > 0 ? $":{frame.GetFileLineNumber()}" : "");
            Console.Error.WriteLine($"Crashes.TrackError {exception.GetType().FullName}: {exception.Message.Replace('\n', ' ')}{at}{AppCenter.Format(properties)}");
        }
    }
}
