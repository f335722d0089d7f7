using MyApp.Helpers;
using System;

namespace MyApp.Models
{
    /// <summary>
    /// A write waiting in MainPage's queue until the poll thread sends it.
    /// </summary>
    public class DeviceCommand
    {
        public DeviceCommand(DeviceCommandType type, byte[] commandData)
        {
            Type = type;
            CommandData = commandData;
        }

        public DeviceCommandType Type { get; set; }
        public byte[] CommandData { get; set; }
        public DateTime AddedDate { get; set; } = DateTime.Now;
        public Guid Reference { get; set; } = Guid.NewGuid();
        public int Tries { get; set; }
    }
}
