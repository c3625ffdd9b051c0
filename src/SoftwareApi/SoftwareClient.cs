/*
 * Wraps an HttpClient for JSON calls to the software settings API, building each request URL from
 * a base address that the SOFTWARE_API_URL environment variable can replace. GET requests merge
 * caller query parameters into the URL, and POST requests send the serialized object as a UTF-8
 * JSON body. Both throw on a non-success status before deserializing the reply with one shared
 * JavaScriptSerializer. ReadPackageInfosAsync is the typed call built on the GET path, and
 * disposing the client disposes its HttpClient.
 */
using DaltaDor.Models;
using DaltaDor.Models.Enumerations;
using DaltaDor.Models.Responses;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;

namespace DaltaDor.SoftwareApi
{
    public class SoftwareClient : IDisposable
    {
        #region Fields

        private const string prodUrl = "https://settings.vendor.example";
        /// <summary>
        /// Read once when the type is initialized, so changing the environment variable later has
        /// no effect; the trailing slash lets resources be appended as plain names, so "package"
        /// becomes the base plus "api/software/package".
        /// </summary>
        private static readonly string apiBaseUrl = (Environment.GetEnvironmentVariable("SOFTWARE_API_URL") ?? prodUrl) + "/api/software/";
        private readonly JavaScriptSerializer serializer;
        private bool disposed;

        #endregion Fields

        #region Properties

        protected HttpClient HttpClient { get; }

        /// <summary>
        /// Evaluated once from apiBaseUrl. It is true when the SOFTWARE_API_URL setting points
        /// outside prodUrl.
        /// </summary>
        public static bool ShowNonProductionWarning { get; } = !apiBaseUrl.StartsWith(prodUrl, StringComparison.InvariantCultureIgnoreCase);

        #endregion Properties

        #region Constructors

        /// <summary>
        /// ServicePointManager.SecurityProtocol is process-wide, so creating a client changes the
        /// TLS setting for every connection managed by ServicePointManager in the process.
        /// </summary>
        public SoftwareClient()
        {
            // Decide which protocol to use:
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // HttpClient cancels requests that take longer than 30 seconds.
            HttpClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };
            serializer = new JavaScriptSerializer();
        }

        #endregion Constructors

        #region SDK-Api

        public async Task<T> GetJsonAsync<T>(string resource, IDictionary<string, string> queryParams, CancellationToken cancellationToken)
        {
            UriBuilder uri = new UriBuilder(apiBaseUrl + resource);
            // Starts from any query already present in resource; a key given in queryParams
            // overwrites a same-named key, and a null queryParams leaves the query as it was.
            var query = HttpUtility.ParseQueryString(uri.Query);
            if (queryParams != null)
            {
                foreach (var param in queryParams)
                {
                    query[param.Key] = param.Value;
                }
            }

            // The collection's ToString re-encodes the parameters as key=value pairs joined by &.
            uri.Query = query.ToString();
            var response = await HttpClient.GetAsync(uri.ToString(), cancellationToken);
            // Throws HttpRequestException for a non-2xx status, so a failed call never reaches
            // deserialization.
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync();

            return serializer.Deserialize<T>(json);
        }

        public async Task<T> PostJsonAsync<T>(object objectToSerialize, string resource, CancellationToken cancellationToken)
        {
            var stringContent = new StringContent(serializer.Serialize(objectToSerialize), Encoding.UTF8, "application/json");
            // Unlike GetJsonAsync, this adds no query string and appends resource to the base as
            // is.
            var response = await HttpClient.PostAsync(apiBaseUrl + resource, stringContent, cancellationToken);
            response.EnsureSuccessStatusCode();
            var json = await response.Content.ReadAsStringAsync();

            return serializer.Deserialize<T>(json);
        }

        public async Task<PackageInfos> ReadPackageInfosAsync(string productCode, PlatformType platform, CancellationToken cancellationToken)
        {
            var q = new Dictionary<string, string>();
            q.Add("product", productCode);
            q.Add("platform", platform.ToString());
            // Sends product and platform, the latter as the enum's name, as query parameters; a
            // reply that deserializes to null, such as a JSON null body, becomes an
            // InvalidOperationException naming the product.
            return await GetJsonAsync<PackageInfos>("package", q, cancellationToken) ?? throw new InvalidOperationException($"Product {productCode} not found");
        }

        #endregion SDK-Api

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag turns every Dispose call after the first into a no-op, and with disposing
            // false nothing is released.
            if (!this.disposed && disposing)
            {
                HttpClient?.Dispose();
                disposed = true;
            }
        }
    }
}
