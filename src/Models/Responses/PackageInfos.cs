/*
 * Package record the software API returns and accepts; its strings start empty rather than null.
 */
using DaltaDor.Models.Enumerations;

namespace DaltaDor.Models.Responses
{
    public class PackageInfos
    {
        public string Product { get; set; } = "";
        public PlatformType Platform { get; set; }
        public string Version { get; set; } = "";
        public string DownloadUrl { get; set; } = "";
    }
}
