// Stands in for Android.Content.ContentResolver/ContentValues, Android.Net.Uri, Android.Provider.MediaStore,
// Android.OS.Environment and Java.IO.File (Mono.Android): Downloads is the folder given by the setting ANDROID_DOWNLOADS.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) { return new Uri(baseUri.text.TrimEnd('/') + "/" + pathSegment); }
        public override string ToString() { return text; }
    }
}

namespace Android.OS
{
    public static class Environment
    {
        internal static string Downloads => System.IO.Path.GetFullPath(System.Environment.GetEnvironmentVariable("ANDROID_DOWNLOADS") ?? "Downloads");
        /// <summary>
        /// Gives the last name of the ANDROID_DOWNLOADS folder, "Downloads" by default, where
        /// Android's constant is "Download".
        /// </summary>
        public static string DirectoryDownloads => System.IO.Path.GetFileName(Downloads);
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(System.IO.Path.GetDirectoryName(Downloads));
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public interface IMediaColumns
        {
            const string MimeType = MediaColumns.MimeType;
            const string DisplayName = MediaColumns.DisplayName;
        }

        public static class MediaColumns
        {
            public const string Title = "title";
            public const string MimeType = "mime_type";
            public const string DisplayName = "_display_name";
            public const string Size = "_size";
        }

        public static class Downloads
        {
            public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/downloads");
        }
    }
}

namespace Android.Content
{
    public class ContentValues
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Put(string key, string value) { Values[key] = value; }
        public void Put(string key, int value) { Values[key] = value; }
        public string GetAsString(string key) { return Values.TryGetValue(key, out object v) ? v?.ToString() : null; }
    }

    public class ContentResolver
    {
        /// <summary>
        /// Items are kept per resolver, so a URI from Insert opens only on the same instance,
        /// unlike Android's shared media store.
        /// </summary>
        readonly Dictionary<string, string> files = new Dictionary<string, string>();

        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            // Only the Downloads collection is known here; any other URL throws.
            if (url.ToString() != Android.Provider.MediaStore.Downloads.ExternalContentUri.ToString())
                throw new ArgumentException("Unknown URL " + url);
            string dir = Android.OS.Environment.Downloads;
            Directory.CreateDirectory(dir);
            string name = Path.GetFileName(values.GetAsString(Android.Provider.MediaStore.MediaColumns.DisplayName) ?? "download");
            string path = Path.Combine(dir, name);
            for (int i = 1; System.IO.File.Exists(path); i++)
                path = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + Path.GetExtension(name));
            System.IO.File.WriteAllBytes(path, new byte[0]);
            lock (files)
            {
                Android.Net.Uri item = Android.Net.Uri.WithAppendedPath(url, (files.Count + 1).ToString());
                files[item.ToString()] = path;
                return item;
            }
        }

        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            string path;
            lock (files)
                if (uri == null || !files.TryGetValue(uri.ToString(), out path))
                    throw new Java.IO.FileNotFoundException("No item at " + uri);
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }
    }
}

namespace Java.IO
{
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
