// Stand-in for UnityEngine.WWW and WWWForm: real HTTP with HttpClient; the answer is taken up by the player loop
// at the start of a later frame, so the loop never blocks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public void AddBinaryData(string name, byte[] data, string fileName = null, string mimeType = null) { files.Add((name, data, fileName ?? name, mimeType ?? "application/octet-stream")); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", files.Count > 0 ? "multipart/form-data; boundary=" + Boundary : "application/x-www-form-urlencoded" } }; } }
        const string Boundary = "----standinformboundary";
        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
                var ms = new System.IO.MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields) W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files)
                {
                    W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length); W("\r\n");
                }
                W("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int inFlight;
        /// <summary>Requests sent and not yet answered.</summary>
        public static int InFlight { get { return inFlight; } }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public float progress { get { return isDone ? 1 : 0; } }
        public float uploadProgress { get { return isDone ? 1 : 0; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AudioClip GetAudioClip(bool threeD = false) { return new AudioClip { name = url }; }
        public AssetBundle assetBundle { get { return new AssetBundle { name = url }; } }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = null;
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
            }
            Interlocked.Increment(ref inFlight);
            client.SendAsync(request).ContinueWith(t =>
            {
                string err = null; byte[] body = new byte[0]; var hs = new Dictionary<string, string>();
                try
                {
                    var resp = t.Result;
                    body = resp.Content.ReadAsByteArrayAsync().Result;
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    hs["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { err = (e.InnerException ?? e).Message; }
                PlayerLoop.Post(() => { bytes = body; responseHeaders = hs; error = err; isDone = true; });
                Interlocked.Decrement(ref inFlight);
            });
        }

        public void Dispose() { }
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
    }
}
