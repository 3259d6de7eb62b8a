// Stand-in for UnityWebRequest: real HTTP, handed on to System.Net.Http. Ping touches no
// network (it answers on the next frame), and WWW downloads the bytes but decodes no image.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] Data;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) => Data = data;
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task Task;
        public override bool isDone => Task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private Dictionary<string, string> _responseHeaders;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { Task = Send() };

        public Dictionary<string, string> GetResponseHeaders() => _responseHeaders;

        private async Task Send()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.Data != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.Data);
                    if (uploadHandler.contentType != null)
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                using var cancel = new System.Threading.CancellationTokenSource();
                if (timeout > 0)
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                using var response = await Client.SendAsync(request, cancel.Token).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                _responseHeaders = response.Headers.Concat(response.Content.Headers)
                    .ToDictionary(h => h.Key, h => string.Join(",", h.Value));
                if (downloadHandler != null)
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            }
            catch (Exception)
            {
                isNetworkError = true;
                responseCode = 0;
            }
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose also disposes the attached handlers by default.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>Touches no network: the answer comes on the next frame.</summary>
    public sealed class Ping
    {
        private readonly float _sentAt = Time.unscaledTime;

        public Ping(string address) { }
        public bool isDone => Time.unscaledTime > _sentAt;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly System.Threading.Tasks.Task<byte[]> _download;

        public WWW(string url) => _download = new System.Net.Http.HttpClient().GetByteArrayAsync(url);

        public override bool keepWaiting => !_download.IsCompleted;
        public byte[] bytes => _download.IsCompletedSuccessfully ? _download.Result : null;
        public Texture2D texture => bytes == null ? null : new Texture2D(2, 2);
        public void Dispose() { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _image = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Keeps the image file's bytes as they are (nothing is decoded).</summary>
        public bool LoadImage(byte[] data)
        {
            // Width and height stay as constructed, while Unity resizes the texture to the decoded
            // image.
            _image = data ?? new byte[0];
            return _image.Length > 0;
        }

        /// <summary>The bytes last loaded (empty for a blank texture).</summary>
        public byte[] EncodeToPNG() => _image;
    }
}
