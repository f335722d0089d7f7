using System;

namespace MyApp.Models
{
    /// <summary>
    /// One logged real-time frame (15 bytes) and the time it arrived.
    /// </summary>
    public class DataLogEntry
    {
        public DataLogEntry(byte[] data)
        {
            Data = data;
        }

        public DateTime Time { get; set; } = DateTime.Now;
        public byte[] Data { get; set; }
    }
}
