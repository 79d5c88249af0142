/*
 * Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestTexture, the download
 * handlers) and the stand-in web. This machine has no internet: while the setting STANDIN_WEB
 * names a folder, every request reads the file at that folder plus the address's path, whatever
 * its host (a bare host reads index.html), and a missing file is the error "404 Not Found".
 * While it is unset, requests go out over HTTP to their own host.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class StandInWeb
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal static Task<byte[]> Fetch(string url)
        {
            string root = Environment.GetEnvironmentVariable("STANDIN_WEB");
            if (string.IsNullOrEmpty(root))
                return Task.Run(() => http.GetByteArrayAsync(url));
            string path = Uri.UnescapeDataString(new Uri(url).AbsolutePath).TrimStart('/');
            string file = Path.Combine(root, path.Length == 0 ? "index.html" : path);
            return File.Exists(file) ? Task.FromResult(File.ReadAllBytes(file)) : Task.FromException<byte[]>(new IOException("404 Not Found"));
        }
    }

    public class DownloadHandler
    {
        internal virtual void Receive(byte[] data) { }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] data) { texture = new Texture2D(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }
        public override bool isDone { get { return request.Finished(); } }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        Task<byte[]> fetch;
        bool finished;

        internal UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandler()); }

        public DownloadHandler downloadHandler { get; }

        /// <summary>Null on success, else what went wrong.</summary>
        public string error { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            fetch = StandInWeb.Fetch(url);
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>The frame waits for the answer: a request is done in the frame after it is sent.</summary>
        internal bool Finished()
        {
            if (finished) return true;
            finished = true;
            try { downloadHandler.Receive(fetch.GetAwaiter().GetResult()); }
            catch (Exception e) { error = e.Message; }
            Console.WriteLine("web: " + url + " -> " + (error ?? "ok"));
            return true;
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, new DownloadHandlerTexture()); }
    }
}
