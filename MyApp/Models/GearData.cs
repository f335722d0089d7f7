/*
 * Holds one set of integer settings plus a lockup flag as a plain mutable object with public
 * properties and no logic or validation, so each value is exactly what a caller last assigned. A
 * new instance reads zero for every int and false for LockupEnabled.
 */
namespace MyApp.Models
{
    public class GearData
    {

        /// <summary>
        /// The empty constructor sets nothing, so all properties keep their language defaults until
        /// assigned.
        /// </summary>
        public GearData()
        {

        }

        public int DLR { get; set; }
        public int DLT { get; set; }
        public int DMR { get; set; }
        public int DMT { get; set; }
        public int DHR { get; set; }
        public int DHT { get; set; }

        public int ULR { get; set; }
        public int ULT { get; set; }
        public int UMR { get; set; }
        public int UMT { get; set; }
        public int UHR { get; set; }
        public int UHT { get; set; }

        public bool LockupEnabled { get; set; }

        public int LL { get; set; }
        public int LHR { get; set; }
        public int LHT { get; set; }

        public int KickDownSpeed { get; set; }
        public int GearDownSpeed { get; set; }

        public int GearShiftTime { get; set; }

        /// <summary>
        /// Seven separate solenoid values indexed 1 to 7 rather than an array, so code must read
        /// and write each one by name.
        /// </summary>
        public int Solenoid1On { get; set; }
        public int Solenoid2On { get; set; }
        public int Solenoid3On { get; set; }
        public int Solenoid4On { get; set; }
        public int Solenoid5On { get; set; }
        public int Solenoid6On { get; set; }
        public int Solenoid7On { get; set; }

        public int DLMR { get; set; }
        public int DLMT { get; set; }
        public int DMHR { get; set; }
        public int DMHT { get; set; }

        public int ULMR { get; set; }
        public int ULMT { get; set; }
        public int UMHR { get; set; }
        public int UMHT { get; set; }

        /// <summary>
        /// Stored as given with no range check, so negative or over-100 values pass through
        /// unchanged.
        /// </summary>
        public int GearPressurePercentage { get; set; }

    }
}
