using MyApp.Models;
using MyApp.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace MyApp.Droid
{
    /// <summary>
    /// Calls the vendor portal at the setting PORTAL_URL. A unit the portal does not know, and a
    /// portal that cannot be reached, both give null.
    /// </summary>
    public class PortalService : IPortalService
    {
        static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        static string PortalURL
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("PORTAL_URL") ?? "http://127.0.0.1:35080/";
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        public PortalDevice GetPortalDetails(string serialNo, string boardSerialNo, int hardwareTypeID)
        {
            string body = Get("api/device?serial=" + Uri.EscapeDataString(serialNo ?? "") + "&board=" + Uri.EscapeDataString(boardSerialNo ?? "") + "&hardwareType=" + hardwareTypeID);
            return string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<PortalDevice>(body);
        }

        public ResponseDTO ClassifyDevice(int deviceID, string useDeviceSerialNumber, string softwareDetails)
        {
            try
            {
                string json = JsonConvert.SerializeObject(new { deviceID, serial = useDeviceSerialNumber, softwareDetails });
                HttpResponseMessage response = httpClient.PostAsync(PortalURL + "api/classify", new StringContent(json, Encoding.UTF8, "application/json")).Result;
                return JsonConvert.DeserializeObject<ResponseDTO>(response.Content.ReadAsStringAsync().Result);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// dirURL is a folder's URL under rootURL (as the listing gives it) or a path relative to it.
        /// </summary>
        public List<FTPData> ListDirectory(string dirURL, string rootURL)
        {
            return Entries(Get("api/list?dir=" + Uri.EscapeDataString(RelativeDir(dirURL, rootURL))));
        }

        public List<FTPData> ListDirectorySearch(string dirURL, string rootURL, string searchText)
        {
            return Entries(Get("api/search?dir=" + Uri.EscapeDataString(RelativeDir(dirURL, rootURL)) + "&text=" + Uri.EscapeDataString(searchText ?? "")));
        }

        static string RelativeDir(string dirURL, string rootURL)
        {
            string root = string.IsNullOrEmpty(rootURL) ? PortalURL + "files/" : rootURL;
            string dir = dirURL ?? "";
            if (dir.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                dir = dir.Substring(root.Length);
            return Uri.UnescapeDataString(dir).Trim('/');
        }

        static List<FTPData> Entries(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return null;
            List<FTPData> entries = JsonConvert.DeserializeObject<List<FTPData>>(body);
            foreach (FTPData entry in entries)
            {
                // Files download and share; PDFs open in the app's viewer, other files are offered
                // for download or opening. Folders open as a new list.
                entry.AllowDownload = entry.IsFile;
                entry.AllowShare = entry.IsFile;
                entry.AllowOpen = entry.IsFile;
                entry.ForceDownload = entry.IsFile && !entry.Path.ToLower().EndsWith(".pdf");
                entry.Icon = entry.IsFile ? "icon_file.png" : "icon_folder.png";
            }
            return entries;
        }

        /// <summary>
        /// The body of a successful GET, or null when the portal answers otherwise or cannot be reached.
        /// </summary>
        static string Get(string relativeURL)
        {
            try
            {
                HttpResponseMessage response = httpClient.GetAsync(PortalURL + relativeURL).Result;
                return response.StatusCode == HttpStatusCode.OK ? response.Content.ReadAsStringAsync().Result : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
