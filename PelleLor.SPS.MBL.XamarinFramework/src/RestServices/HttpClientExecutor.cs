/*
 * One executor owns one HttpClient whose Authorization and Accept headers are fixed by the
 * constructor and reused by each ExecuteRequest until Dispose. ExecuteRequest rewrites the URL
 * through ToApiUrl, sends the content and reads the reply body as text. It then fills an
 * HttpClientResponse, turning the body into T only on success.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.XamarinFramework.RestServices
{
    public class HttpClientResponse<T> : IHttpClientResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }
        public T Data { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Sends one request and returns its status, reply body and description; an error status, or
    /// a server that can't be reached, comes back as a response rather than an exception.
    /// </summary>
    public class HttpClientExecutor : IDisposable
    {
        private readonly HttpClient _client = new HttpClient();
        private readonly string _contentType;

        /// <summary>
        /// contentType serves both as the Accept header and as the media type given to serialized
        /// request bodies.
        /// </summary>
        public HttpClientExecutor(string accessToken = null, string contentType = "application/json", long? responseBufferSize = null)
        {
            _contentType = contentType;
            if (!string.IsNullOrEmpty(accessToken))
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));
            if (responseBufferSize.HasValue)
                _client.MaxResponseContentBufferSize = responseBufferSize.Value;
        }

        /// <summary>
        /// With the setting SPS_API_URL, the URL's scheme and host are replaced by it.
        /// </summary>
        public static string ToApiUrl(string url)
        {
            var api = Environment.GetEnvironmentVariable("SPS_API_URL");
            if (string.IsNullOrEmpty(api))
                return url;
            // url must be absolute or Uri throws; its path and query are kept, while its port and
            // fragment are dropped.
            var uri = new Uri(url);
            // Trimming the trailing slash keeps the path's leading slash from being doubled.
            return api.TrimEnd('/') + uri.PathAndQuery;
        }

        public async Task<IHttpClientResponse<T>> ExecuteRequest<T>(HttpMethods method, string requestUrl, object requestContent = null)
        {
            // The enum member's name is upper-cased, so Post becomes POST.
            var request = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), ToApiUrl(requestUrl));
            // HttpContent such as form or multipart content is sent as it is; any other object is
            // sent as JSON text.
            if (requestContent is HttpContent content)
                request.Content = content;
            else if (requestContent != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(requestContent), Encoding.UTF8, _contentType);

            try
            {
                using (var response = await _client.SendAsync(request))
                {
                    // Failed replies are read too, so Description carries the server's error text
                    // after the reason phrase.
                    var body = response.Content == null ? null : await response.Content.ReadAsStringAsync();
                    var result = new HttpClientResponse<T> { StatusCode = response.StatusCode, Description = $"{response.ReasonPhrase} {body}".Trim() };
                    if (response.IsSuccessStatusCode && !string.IsNullOrWhiteSpace(body))
                    {
                        // For a string T, a body that is not a quoted JSON string is returned raw;
                        // a quoted one is deserialized, so "abc" with its quotes becomes abc.
                        if (typeof(T) == typeof(string) && !body.TrimStart().StartsWith("\""))
                            result.Data = (T)(object)body;
                        else
                            result.Data = JsonConvert.DeserializeObject<T>(body);
                    }
                    return result;
                }
            }
            catch (HttpRequestException ex)
            {
                // Only HttpRequestException becomes a ServiceUnavailable response; a JSON parse
                // failure still propagates.
                return new HttpClientResponse<T> { StatusCode = HttpStatusCode.ServiceUnavailable, Description = ex.Message };
            }
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
