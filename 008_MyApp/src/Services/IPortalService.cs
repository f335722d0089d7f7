using MyApp.Models;

namespace MyApp.Services
{
    public interface IPortalService
    {
        /// <summary>
        /// Looks up a device by serial numbers and hardware type.
        /// </summary>
        PortalDevice GetPortalDetails(string serialNo, string boardSerialNo, int hardwareTypeID);
        /// <summary>
        /// Returns the portal's response for classifying a device.
        /// </summary>
        ResponseDTO ClassifyDevice(int deviceID, string useDeviceSerialNumber, string softwareDetails);
    }
}
