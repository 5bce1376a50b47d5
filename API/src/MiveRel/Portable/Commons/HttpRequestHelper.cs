using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MiveRel.Portable.Commons
{
    /// <summary>
    /// Sends one request to the server and reads its reply, the DataResponse envelope, as it is.
    /// It never throws: a failed connection or an unreadable reply comes back with IsError set and
    /// a message that can be shown.
    /// </summary>
    public class HttpRequestHelper<T>
    {
        private static readonly HttpClient _client = new HttpClient();

        public async Task<DataResponse<T>> GetDataTranferAsync(string url)
        {
            return await SendAsync(() => _client.GetAsync(url)).ConfigureAwait(false);
        }

        /// <summary>
        /// Blocking form, called from the UI thread: the request runs on the thread pool so it
        /// never waits on the caller's context.
        /// </summary>
        public DataResponse<T> GetDataTranfer(string url)
        {
            return Task.Run(() => GetDataTranferAsync(url)).GetAwaiter().GetResult();
        }

        public async Task<DataResponse<T>> PostDataTranferAsync(string json, string url)
        {
            return await SendAsync(() => _client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"))).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the bytes as the single file of a multipart form, named "file" with the given
        /// extension; the server answers with the stored file's name.
        /// </summary>
        public async Task<DataResponse<T>> UploadFileAsync(byte[] data, string url, string ext)
        {
            var file = new ByteArrayContent(data);
            file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            var content = new MultipartFormDataContent();
            content.Add(file, "file", "upload." + ext);
            return await SendAsync(() => _client.PostAsync(url, content)).ConfigureAwait(false);
        }

        private static async Task<DataResponse<T>> SendAsync(Func<Task<HttpResponseMessage>> send)
        {
            string body;
            try
            {
                using (var response = await send().ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                return Failure(GlobalParameter.CONNECT_FAILURE_ERROR_STRING);
            }

            try
            {
                return JsonConvert.DeserializeObject<DataResponse<T>>(body) ?? Failure(GlobalParameter.CAN_NOT_PARSE_DATA_ERROR_STRING);
            }
            catch (JsonException)
            {
                return Failure(GlobalParameter.CAN_NOT_PARSE_DATA_ERROR_STRING);
            }
        }

        private static DataResponse<T> Failure(string message)
        {
            return new DataResponse<T> { IsError = true, Message = message };
        }
    }
}
