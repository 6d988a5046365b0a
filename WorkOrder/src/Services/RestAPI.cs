/*
 * Static helper that sends JSON, query-string and multipart requests to APIConstants.BaseURL and
 * turns every outcome into a RestResult. Each public method first records a cancellation source in
 * a shared static field. It then builds a fresh HttpClient with the bearer token, sends the
 * request and passes the response to HandleResponse. HandleResponse routes 2xx replies to OKResult
 * for JSON parsing and the rest to ErrorResult. Exceptions are caught and returned as failed
 * results rather than thrown, so callers inspect IsSuccess, StatusCode and Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using WorkOrder.Constants;
using WorkOrder.Helpers;

namespace WorkOrder.Services
{
    class RestAPI
    {
        /// <summary>
        /// The failure paths call Change(-1, -1) on it, which disables further callbacks when a
        /// timer is present.
        /// </summary>
        private static System.Threading.Timer timer;
        /// <summary>
        /// Static and shared by every call. Each public method replaces it on entry with the
        /// caller's source or a new one, so it holds the source of the latest request.
        /// </summary>
        private static System.Threading.CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Builds a new client per request, which the callers dispose through using blocks. The
        /// Authorization header is added only when AppSecurity.Token is non-empty, so calls without
        /// a token go out without it.
        /// </summary>
        private static HttpClient CreateHttpClient()
        {
            var httpClient = new HttpClient();
            // Responses over 25,600,000 bytes (about 24.4 MiB) make the read throw, which the
            // callers turn into a 500 result.
            httpClient.MaxResponseContentBufferSize = 25600000;
            // A request exceeding 60 seconds is cancelled with an exception, which the callers'
            // catch blocks also report as status 500.
            httpClient.Timeout = new System.TimeSpan(0, 0, 60);
            if (!string.IsNullOrEmpty(AppSecurity.Token))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AppSecurity.Token);
            }
            return httpClient;
        }

        /// <summary>
        /// Private so the class is used only through its static methods.
        /// </summary>
        private RestAPI()
        {

        }

        /// <summary>
        /// Success path for any 2xx reply. StatusCode is always 200 here, so a 201 or 204 reply
        /// also reports 200. If the JSON does not parse, StatusCode is still 200 and IsSuccess is
        /// true, but Data stays default and Message starts with "Parse Json Error: ".
        /// </summary>
        private static RestResult<T> OKResult<T>(string json)
        {
            try
            {
                T result = JsonConvert.DeserializeObject<T>(json);
                return new RestResult<T>
                {
                    Data = result,
                    StatusCode = 200,
                };
            }
            catch (Exception ex)
            {
                return new RestResult<T>
                {
                    Message = "Parse Json Error: " + ex.Message,
                    StatusCode = 200,
                };
            }
        }

        /// <summary>
        /// Failure result carrying the status code. For 403 the server's text is replaced by a
        /// fixed message. For any other code, Message is the response body or exception text as
        /// passed in; for example, 404 with body "Not found" gives Message "Not found" and
        /// StatusCode 404.
        /// </summary>
        private static RestResult<T> ErrorResult<T>(string message, int statusCode)
        {
            if (statusCode == 403)//forbidden
            {
                message = "Sorry, you are not authorized to perform this operation.";

                return new RestResult<T>
                {
                    Message = message,
                    StatusCode = statusCode,
                };
            }

            return new RestResult<T>
            {
                Message = message,
                StatusCode = statusCode,
            };
        }
        /// <summary>
        /// A null payload becomes an empty body rather than the JSON text "null". The null encoding
        /// lets StringContent use its default UTF-8, and the media type is always application/json.
        /// </summary>
        private static StringContent GetStringContent(object postData)
        {
            return new StringContent(postData == null ? string.Empty : JsonConvert.SerializeObject(postData), null, "application/json");

        }
        /// <summary>
        /// Reads the body as text in both branches, so error bodies reach the caller as Message.
        /// </summary>
        private static async Task<IRestResult<T>> HandleResponse<T>(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return OKResult<T>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                return ErrorResult<T>(await response.Content.ReadAsStringAsync(), (int)response.StatusCode);
            }
        }
        /// <summary>
        /// The parameter shares the field's name, hence the RestAPI prefix when storing and reading
        /// the shared source. postData may be omitted, which sends an empty JSON body.
        /// </summary>
        public static async Task<IRestResult<T>> PostAsync<T>(string url, object postData = null, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (cancellationTokenSource == null)
                RestAPI.cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                RestAPI.cancellationTokenSource = cancellationTokenSource;
            try
            {
                StringContent content = GetStringContent(postData);
                using (var httpClient = CreateHttpClient())
                {
                    // url is appended to APIConstants.BaseURL as is, with no separator added, so
                    // it must carry any slash the base lacks.
                    return await HandleResponse<T>(await httpClient.PostAsync(APIConstants.BaseURL + url, content, RestAPI.cancellationTokenSource.Token));
                }
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation, timeout or a network error, comes back as
                // status 500 with the exception's message.
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }

        }
        /// <summary>
        /// Appends parameters to the query string as key=value pairs joined by &amp;, inserting
        /// keys and values without escaping. For example, uri "orders" with start=0 and limit=10
        /// becomes "orders?start=0&amp;limit=10", and uri "orders?x=1" becomes
        /// "orders?x=1&amp;start=0&amp;limit=10". A null dictionary leaves uri unchanged, while an
        /// empty one leaves a trailing "?".
        /// </summary>
        public static async Task<IRestResult<T>> GetAsync<T>(string uri, Dictionary<string, string> parameters, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;
            try
            {
                if (parameters != null)
                {
                    string data = string.Join("&", parameters.Select(x => x.Key + "=" + x.Value));
                    uri = uri + (uri.IndexOf("?") == -1 ? "?" : "&") + data;
                }
                using (var httpClient = CreateHttpClient())
                {
                    return await HandleResponse<T>(await httpClient.GetAsync(APIConstants.BaseURL + uri, cancellationTokenSource.Token));
                }
            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException is reported with status 0, which is not a 2xx code, so
                // IsSuccess is false.
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>("Invalid Cast Exception", 0);
            }
            catch (Exception ex)
            {
                // Every other exception becomes status 500 with the exception's message, after the
                // shared source is replaced as above.
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }

        /// <summary>
        /// Same as GetAsync except that a parameter with a null or empty value is sent as a bare
        /// key: a="" and b="2" produce "?a&amp;b=2" instead of "?a=&amp;b=2".
        /// </summary>
        public static async Task<IRestResult<T>> GetWithNoDefaultValueAsync<T>(string uri, Dictionary<string, string> parameters, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;

            try
            {
                if (parameters != null)
                {
                    //Replace empty values with null to just send Key without '='
                    string data = string.Join("&", parameters.Select(x => (string.IsNullOrEmpty(x.Value)) ? x.Key : (x.Key + "=" + x.Value)));
                    uri = uri + (uri.IndexOf("?") == -1 ? "?" : "&") + data;
                }
                using (var httpClient = CreateHttpClient())
                {
                    return await HandleResponse<T>(await httpClient.GetAsync(APIConstants.BaseURL + uri, cancellationTokenSource.Token));
                }
            }
            catch (InvalidCastException ex)
            {
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>("Invalid Cast Exception", 0);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }

        /// <summary>
        /// Sends a GET whose JSON body holds parameters, using HttpRequestMessage and SendAsync
        /// because GetAsync takes no body; nothing is added to the query string. A malformed
        /// BaseURL plus uri makes the Uri constructor throw inside the try, which yields a 500
        /// result.
        /// </summary>
        public static async Task<IRestResult<T>> GetWithFormBody<T>(string uri, object parameters, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;

            try
            {
                HttpRequestMessage request = new HttpRequestMessage
                {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(APIConstants.BaseURL + uri),
                    Content =  GetStringContent(parameters)
                };

                using (var httpClient = CreateHttpClient())
                {
                    return await HandleResponse<T>(await httpClient.SendAsync(request, cancellationTokenSource.Token));
                }
            }
            catch (InvalidCastException ex)
            {
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>("Invalid Cast Exception", 0);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
                // just returning new source to avoid the task cancelled exception
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }

        /// <summary>
        /// Posts the bytes as one multipart part named "file" with file name "image.png", whatever
        /// the image format. Unlike the GET helpers, it has a single catch that returns 500 and
        /// leaves the shared cancellation source as set on entry.
        /// </summary>
        public static async Task<IRestResult<T>> UploadImageAsync<T>(string uri, byte[] image, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;
            try
            {
                using (var httpClient = CreateHttpClient())
                {
                    using (var content = new MultipartFormDataContent())
                    {
                        var imageContent = new ByteArrayContent(image);
                        imageContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                        content.Add(imageContent, "file", "image.png");
                        return await HandleResponse<T>(await httpClient.PostAsync(APIConstants.BaseURL + uri, content, cancellationTokenSource.Token));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }

        /// <summary>
        /// Same upload, with userId added first as a plain text part named "UserId" before the
        /// "file" part.
        /// </summary>
        public static async Task<IRestResult<T>> UploadProfileImageAsync<T>(string uri, string userId, byte[] image, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;
            try
            {
                using (var httpClient = CreateHttpClient())
                {
                    using (var content = new MultipartFormDataContent())
                    {
                        var imageUserId = new StringContent(userId);
                        content.Add(imageUserId, "UserId");
                        var imageContent = new ByteArrayContent(image);
                        imageContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                        content.Add(imageContent, "file", "image.png");
                        return await HandleResponse<T>(await httpClient.PostAsync(APIConstants.BaseURL + uri, content, cancellationTokenSource.Token));
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }

        /// <summary>
        /// Mirrors PostAsync with the PUT verb. putData is sent as JSON, or as an empty body when
        /// null, and any exception becomes a 500 result.
        /// </summary>
        public static async Task<IRestResult<T>> PutAsync<T>(string uri, object putData, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;

            try
            {
                var content = GetStringContent(putData);
                using (var httpClient = CreateHttpClient())
                {
                    return await HandleResponse<T>(await httpClient.PutAsync(APIConstants.BaseURL + uri, content, cancellationTokenSource.Token));
                }
            }
            catch (Exception ex)
            {
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }
        /// <summary>
        /// Sends a DELETE with no body. The response is handled like every other call, so a parsed
        /// JSON body appears in Data on 2xx.
        /// </summary>
        public static async Task<IRestResult<T>> DeleteAsync<T>(string uri, System.Threading.CancellationTokenSource cancellationToken = null)
        {
            if (cancellationToken == null)
                cancellationTokenSource = new System.Threading.CancellationTokenSource();
            else
                cancellationTokenSource = cancellationToken;

            try
            {
                using (var httpClient = CreateHttpClient())
                {
                    return await HandleResponse<T>(await httpClient.DeleteAsync(APIConstants.BaseURL + uri, cancellationTokenSource.Token));
                }
            }
            catch (Exception ex)
            {
                timer?.Change(-1, -1);
                return ErrorResult<T>(ex.Message, 500);
            }
        }
    }
}
