namespace MyApp.Models
{
    /// <summary>
    /// One general-purpose output: its type and its raw low and high switching limits.
    /// </summary>
    public class GPOutput
    {
        public short TypeID { get; set; }
        public int LowLimit { get; set; }
        public int HighLimit { get; set; }
        public int PinIndex { get; set; }
    }
}
