/*
 * Writes text and byte data into the shared Downloads folder and requests the Bluetooth scan and
 * connect permissions, and is exposed to shared code through the Xamarin.Forms Dependency
 * attribute on AndroidExport. SaveTextFile and DownloadFileToDisk choose a route from
 * DeviceInfo.Version.Major: from 10 they insert a row into the MediaStore Downloads collection and
 * write through the URI it returns, and below 10 they write to a file path under external storage.
 * SaveFileToDisk always writes to that path. Every save method catches all exceptions and reports
 * failure as false or null. The permission request depends on MainActivity passing permission
 * results on to Xamarin.Essentials.
 */
using Android.App;
using Android.Content;
using Android.OS;
using MyApp.Droid;
using MyApp.Services;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(AndroidExport))]
namespace MyApp.Droid
{
    public class AndroidExport : ILocalFileProvider
    {
        /// <summary>
        /// The check uses the major part of DeviceInfo.Version. A device reporting 10.0 goes to the
        /// MediaStore writer, and one reporting 9.0 goes to the path writer. The result is whatever
        /// the chosen writer returns.
        /// </summary>
        public bool SaveTextFile(string contents, string filename)
        {
            Version version = DeviceInfo.Version;
            if (version.Major >= 10)
            { 
                return WriteAPI29AndAbove(contents, filename);
            }
            else
            {
                return WriteAPI28AndBelow(contents, filename);
            }
        }        

        /// <summary>
        /// Saves a downloaded document into Downloads. Returns the file's path, which callers hand
        /// to a viewer or to sharing, or null on any failure.
        /// </summary>
        public string SaveFileToDisk(Stream stream, string filename)
        {
            try
            {
                // This method creates the Downloads folder if it is missing. File.Create truncates
                // any existing file of the same name.
                var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
                Directory.CreateDirectory(path);
                var filePath = Path.Combine(path, filename);
                using (FileStream fileStream = System.IO.File.Create(filePath))
                {
                    // Copying starts at the stream's current position, so a stream that has
                    // already been read to its end produces an empty file.
                    stream.CopyTo(fileStream);
                }
                return filePath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Saves a downloaded document into Downloads as SaveTextFile does: MediaStore from release
        /// 10, a path below that. Any failure returns false.
        /// </summary>
        public bool DownloadFileToDisk(byte[] data, string filename)
        {
            try
            {
                if (DeviceInfo.Version.Major >= 10)
                {
                    ContentValues values = new ContentValues();
                    ContentResolver resolver = CrossCurrentActivity.Current.AppContext.ContentResolver;
                    values.Put(Android.Provider.MediaStore.MediaColumns.Title, filename);
                    values.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "application/octet-stream");
                    // _size is set to the byte array length, so the new row records the full size
                    // of the data written below.
                    values.Put("_size", data.Length);
                    values.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, filename);
                    // Insert creates the Downloads row. The bytes are then written through the URI
                    // it returns, and disposing the stream closes it.
                    var itemUri = resolver.Insert(Android.Provider.MediaStore.Downloads.ExternalContentUri, values);
                    using (System.IO.Stream stream = resolver.OpenOutputStream(itemUri))
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                else
                {
                    // WriteAllBytes replaces an existing file of that name. Unlike SaveFileToDisk,
                    // this branch does not create the Downloads folder first.
                    var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);
                    System.IO.File.WriteAllBytes(Path.Combine(path, filename), data);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The TargetApi annotation names API level 28 (P). The method makes no version check of
        /// its own, so it relies on SaveTextFile to call it only below major version 10.
        /// </summary>
        [Android.Annotation.TargetApi(Value = (int)BuildVersionCodes.P)]
        private bool WriteAPI28AndBelow(string contents, string filename)
        {
            try
            {                
                var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, Android.OS.Environment.DirectoryDownloads);

                var filePath = Path.Combine(path, filename);

                // delete the file if exists.
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    fileInfo.Delete();
                }

                // write the file
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    // A StreamWriter opened on a path writes UTF-8 without a byte order mark.
                    sw.Write(contents);
                    sw.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private bool WriteAPI29AndAbove(string contents, string filename)
        {
            try
            {
                // This is the string's character count, and it is what the _size column receives.
                int byteCount = contents.Length;
                ContentValues values = new ContentValues();
                ContentResolver resolver = CrossCurrentActivity.Current.AppContext.ContentResolver;
                values.Put(Android.Provider.MediaStore.MediaColumns.Title, filename);
                values.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "application/octet-stream");
                values.Put("_size", byteCount);
                values.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, filename);

                var collection = Android.Provider.MediaStore.Downloads.ExternalContentUri;
                // A new row is inserted on every call. No existing entry is looked up or deleted,
                // as the path writer does.
                var itemUri = resolver.Insert(collection, values);

                System.IO.Stream stream = resolver.OpenOutputStream(itemUri);
                // Disposing the StreamWriter also closes the content stream it wraps.
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(contents);
                    sw.Close();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prompts for the permissions that BLEPermission lists. The awaited status arrives once
        /// MainActivity.OnRequestPermissionsResult forwards the result to Xamarin.Essentials.
        /// </summary>
        public async Task<PermissionStatus> RequestBTPermissionStatus()
        {
            PermissionStatus permissionStatus = await Permissions.RequestAsync<BLEPermission>();
            return permissionStatus;
        }
    }

    public class BLEPermission : Xamarin.Essentials.Permissions.BasePlatformPermission
    {
        /// <summary>
        /// Both entries are flagged as runtime permissions, so they are requested from the user at
        /// run time rather than only declared in the manifest.
        /// </summary>
        public override (string androidPermission, bool isRuntime)[] RequiredPermissions
        {
            get
            {
                List<(string, bool)> permissions = new List<(string, bool)>();
                permissions.Add((Android.Manifest.Permission.BluetoothScan, true));
                permissions.Add((Android.Manifest.Permission.BluetoothConnect, true));

                return permissions.ToArray();
            }
        }
    }
}
