/*
 * Contract for looking up devices on a portal, classifying them and listing FTP directory entries.
 */
using MyApp.Models;
using System.Collections.Generic;

namespace MyApp.Services
{
    public interface IPortalService
    {
        PortalDevice GetPortalDetails(string serialNo, string boardSerialNo, int hardwareTypeID);
        ResponseDTO ClassifyDevice(int deviceID, string useDeviceSerialNumber, string softwareDetails);
        List<FTPData> ListDirectory(string dirURL, string rootURL);
        /// <summary>
        /// Takes the same directory and root URLs as ListDirectory, plus text to search by.
        /// </summary>
        List<FTPData> ListDirectorySearch(string dirURL, string rootURL, string searchText);
    }
}
