/*
 * Carries one device record as plain properties: numeric IDs for its status, type, dealer and
 * members, flags, credits and firmware locks, plus DeviceStatusType and DeviceType objects. Each
 * ID and its matching object are set separately, so nothing here keeps DeviceStatusTypeID equal to
 * the ID inside DeviceStatusType.
 */
namespace MyApp.Models
{
    public class PortalDevice
    {
        public int DeviceID { get; set; }
        public string SerialNo { get; set; }
        public string BoardSerialNo { get; set; }
        public short DeviceStatusTypeID { get; set; }
        public short DeviceTypeID { get; set; }
        public int DealerCompanyID { get; set; }
        public bool TalvaTraTestCompleted { get; set; }
        public bool DealerTestCompleted { get; set; }
        public bool Classified { get; set; }
        public short FirmwareNumberLocked { get; set; }
        public short FirmwareTypeLocked { get; set; }
        public int ActivatedMemberID { get; set; }
        /// <summary>
        /// Nullable, so null means no guarantee date; InsertionDateTime below can't be null and
        /// starts at DateTime.MinValue until assigned.
        /// </summary>
        public System.DateTime? GuaranteeDate { get; set; }
        public bool ForceCustomerCodeZero { get; set; }
        public bool ForceAllowClassification { get; set; }
        public System.DateTime InsertionDateTime { get; set; }
        public bool Deleted { get; set; }
        /// <summary>
        /// An int here but a short in Product, so moving a count above 32767 into Product needs a
        /// cast that wraps.
        /// </summary>
        public int Credits { get; set; }
        public int LockedMemberID { get; set; }
        public string BatchNo { get; set; }
        public int CustomerMemberID { get; set; }
        public bool Migratable { get; set; }
        public bool AllowMigration { get; set; }
        public int BoardDate { get; set; }
        public bool TempMobileUnblocked { get; set; }
        public bool MustHaveInternet { get; set; }

        public DeviceStatusType DeviceStatusType { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
