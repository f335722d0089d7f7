/*
 * Declares enums for device command kinds and real-time error severities.
 */
using Newtonsoft.Json;

namespace MyApp.Helpers
{
    public enum DeviceCommandType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no command type.
        /// </summary>
        ThreePart = 1, 
        GraphWrite = 2
    }

    public enum RealTimeErrorType
    {
        Error,
        Warning,
        Information
    }
}
