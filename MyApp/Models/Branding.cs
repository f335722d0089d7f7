namespace MyApp.Models
{
    /// <summary>
    /// The brand the app is built for. The customer code must match the one in a unit's ID table
    /// before the app opens it.
    /// </summary>
    public class Branding
    {
        public Branding(int customerCode)
        {
            CustomerCode = customerCode;
        }

        public string TunerName { get; set; } = "ECU Tuner";
        public string LogoName { get; set; } = "logo.png";
        public bool AllowTermsAndConditions { get; set; } = true;
        public int CustomerCode { get; set; }
        public string EcuFileExtensions { get; set; } = ".ecu";
        public bool CreditLabelIsVisible { get; set; } = true;
    }
}
