/*
 * Reads the version stamped on a file, asks the software API for the package published for a
 * product and platform, and prints both versions and then either the download address or "up to
 * date". Exit code 2 means wrong arguments, 1 means any failure, and 0 means the check finished.
 */
using DaltaDor.Models;
using DaltaDor.Models.Enumerations;
using DaltaDor.SoftwareApi;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UpdateCheck
{
    /// <summary>
    /// Compares a file's version with the one the software API offers for a product and platform.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: UpdateCheck <product> <platform> <file>");
                return 2;
            }

            try
            {
                var installed = SamVer.FromFile(args[2]);
                if (SoftwareClient.ShowNonProductionWarning)
                {
                    Console.WriteLine("warning: SOFTWARE_API_URL points away from the production server");
                }

                // Case is ignored, so "linux" matches Linux; an unknown name throws and ends in
                // exit code 1.
                var platform = (PlatformType)Enum.Parse(typeof(PlatformType), args[1], true);
                using (var client = new SoftwareClient())
                {
                    var package = await client.ReadPackageInfosAsync(args[0], platform, CancellationToken.None);
                    var available = new SamVer(package.Version);
                    Console.WriteLine($"installed: {installed.ToString(true)}");
                    Console.WriteLine($"available: {available.ToString(true)}");
                    // Only a strictly newer version offers the download; an equal or older one
                    // counts as up to date, and that includes 1.9 against 1.9.0.0.
                    Console.WriteLine(available > installed ? $"update available: {package.DownloadUrl}" : "up to date");
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
