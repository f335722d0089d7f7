/*
 * Contract for platform-side file saving from text, streams or byte arrays, plus an async
 * permission check returning a PermissionStatus.
 */
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MyApp.Services
{
    public interface ILocalFileProvider
    {
        bool SaveTextFile(string contents, string filename);
        Task<PermissionStatus> RequestBTPermissionStatus();
        string SaveFileToDisk(Stream stream, string filename);
        bool DownloadFileToDisk(byte[] data, string filename);
    }
}
