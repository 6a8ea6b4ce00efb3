// Stands in for Unity's WWW: "file://" URLs are read from disk at once; other URLs are real HTTP requests
// (HttpClient) that run in the background, GET, or POST when there is a body, with the given headers. isDone is
// polled; text, bytes, error and texture (a Texture2D sized from the PNG header) as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient s_http = new HttpClient();

        readonly Task<(byte[] bytes, string error)> m_request;
        byte[] m_bytes;
        string m_error;
        bool m_done;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (File.Exists(path))
                    m_bytes = File.ReadAllBytes(path);
                else
                    m_error = "Couldn't open file " + path;
                m_done = true;
            }
            else
                m_request = Send(url, postData, headers);
        }

        static async Task<(byte[] bytes, string error)> Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> header in headers)
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        {
                            // a content header (Content-Type...)
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                using HttpResponseMessage response = await s_http.SendAsync(request).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                return (null, e.Message);
            }
        }

        public bool isDone
        {
            get
            {
                if (!m_done && m_request.IsCompleted)
                {
                    (m_bytes, m_error) = m_request.Result;
                    m_done = true;
                }
                return m_done;
            }
        }

        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone ? m_bytes : null; } }

        // UTF-8 without its byte order mark.
        public string text
        {
            get
            {
                byte[] data = bytes;
                if (data == null)
                    return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        // A new texture at each call, as in Unity.
        public Texture2D texture
        {
            get
            {
                if (!isDone)
                    return null;
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(m_bytes);
                return texture;
            }
        }
    }
}
