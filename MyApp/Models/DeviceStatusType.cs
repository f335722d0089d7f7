/*
 * Two plain lookup records, each pairing a short ID with the description shown for it.
 */
namespace MyApp.Models
{
    public class DeviceStatusType
    {
        public short ID { get; set; }
        public string Description { get; set; }
    }

    public class DeviceType
    {
        public short ID { get; set; }
        public string Description { get; set; }
    }
}
