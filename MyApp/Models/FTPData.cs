namespace MyApp.Models
{
    /// <summary>
    /// One entry of a portal document folder: a file or a sub-folder.
    /// </summary>
    public class FTPData
    {
        public string Description { get; set; }
        public string Path { get; set; }
        public bool IsFile { get; set; }
        public bool ForceDownload { get; set; }
        public bool AllowOpen { get; set; }
        public bool AllowShare { get; set; }
        public bool AllowDownload { get; set; }
        public string Icon { get; set; }
    }
}
