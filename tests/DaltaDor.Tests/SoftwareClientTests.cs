/*
 * Exercises SoftwareClient against the stub server. It covers reading a package by product and
 * platform, overriding query parameters, posting a package and reading it back, the errors for
 * unknown products and paths, and the flag for a non-production address. Each test opens and
 * disposes its own client.
 */
using DaltaDor.Models.Enumerations;
using DaltaDor.Models.Responses;
using DaltaDor.SoftwareApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DaltaDor.Tests
{
    /// <summary>
    /// Runs against stubs/software_api.py, which ./test.sh starts and points SOFTWARE_API_URL at.
    /// </summary>
    public class SoftwareClientTests
    {
        [Fact]
        public async Task ReadsPackageInfos()
        {
            using (var client = new SoftwareClient())
            {
                var windows = await client.ReadPackageInfosAsync("PixelPad", PlatformType.Windows, CancellationToken.None);
                Assert.Equal("PixelPad", windows.Product);
                Assert.Equal(PlatformType.Windows, windows.Platform);
                Assert.Equal("2.1.0", windows.Version);
                Assert.Equal("https://downloads.vendor.example/pixelpad/2.1.0/win", windows.DownloadUrl);
                var ledger = await client.ReadPackageInfosAsync("LedgerLite", PlatformType.Windows, CancellationToken.None);
                // Version text comes back as given, so a two-part "1.0" is not padded.
                Assert.Equal("1.0", ledger.Version);

                // An unknown product surfaces as InvalidOperationException naming the product, not
                // as an HTTP error.
                var error = await Assert.ThrowsAsync<InvalidOperationException>(() => client.ReadPackageInfosAsync("Missing", PlatformType.Linux, CancellationToken.None));
                Assert.Contains("Missing", error.Message);
            }
        }

        [Fact]
        public async Task GetJsonReplacesQueryParameters()
        {
            using (var client = new SoftwareClient())
            {
                var queryParams = new Dictionary<string, string> { { "platform", "Windows" } };
                // The dictionary value wins over the same key already in the path: platform=Linux
                // is replaced, so the Windows package comes back.
                var package = await client.GetJsonAsync<PackageInfos>("package?product=PixelPad&platform=Linux", queryParams, CancellationToken.None);
                Assert.Equal(PlatformType.Windows, package.Platform);
                Assert.Equal("2.1.0", package.Version);
            }
        }

        [Fact]
        public async Task PostsPackage()
        {
            using (var client = new SoftwareClient())
            {
                var package = new PackageInfos { Product = "Posted", Platform = PlatformType.MacOS, Version = "3.2", DownloadUrl = "https://downloads.vendor.example/posted" };
                var answer = await client.PostJsonAsync<PackageInfos>(package, "package", CancellationToken.None);
                Assert.Equal(PlatformType.MacOS, answer.Platform);
                Assert.Equal("3.2", answer.Version);

                // Reading back by product and platform returns the posted address, so the stub
                // keeps what is posted.
                var read = await client.ReadPackageInfosAsync("Posted", PlatformType.MacOS, CancellationToken.None);
                Assert.Equal("https://downloads.vendor.example/posted", read.DownloadUrl);
            }
        }

        [Fact]
        public async Task MissingResourceThrows()
        {
            using (var client = new SoftwareClient())
            {
                // An unknown path fails at the HTTP layer with HttpRequestException, and null
                // query parameters do not stop the request from being made.
                await Assert.ThrowsAsync<HttpRequestException>(() => client.GetJsonAsync<PackageInfos>("missing", null!, CancellationToken.None));
            }
        }

        [Fact]
        public void WarnsOutsideProduction()
        {
            // True under test because SOFTWARE_API_URL points at the local stub rather than the
            // production server.
            Assert.True(SoftwareClient.ShowNonProductionWarning);
        }
    }
}
