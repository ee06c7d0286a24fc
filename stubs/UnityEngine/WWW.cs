// Stand-in for Unity's legacy WWW and WWWForm: real HTTP through one shared HttpClient (a POST of
// the form's url-encoded UTF-8 fields for a WWWForm, GET otherwise), and file: / jar:file:<path>!/<entry>
// URLs read from disk (a zip entry for jar:). The game's server name server.game.example is mapped
// to the host in the environment variable GAME_SERVER_HOST when it is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IYieldWait
    {
        const string GameServerName = "server.game.example";
        const string FormContentType = "application/x-www-form-urlencoded";

        // Unity's WWW has no timeout; neither has this one.
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        byte[] resultBytes = new byte[0];
        string resultError;
        string charset;
        volatile bool done;

        // GET.
        public WWW(string url) : this(url, null, null)
        {
        }

        // POST of the form's fields.
        public WWW(string url, WWWForm form) : this(url, form.data, null)
        {
        }

        // POST of postData with these headers (a form's Content-Type unless they name one); GET when
        // postData is null, as in Unity.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            string lower = (url ?? "").ToLowerInvariant();
            bool jar = lower.StartsWith("jar:");
            if (jar || lower.StartsWith("file:"))
                ReadLocal(jar);
            else
                Task.Run(() => SendAsync(postData, headers));
        }

        public bool isDone
        {
            get { return done; }
        }

        bool IYieldWait.IsDone
        {
            get { return done; }
        }

        // null on success; set for a transport failure, a missing file or an HTTP status >= 400.
        public string error
        {
            get { return done ? resultError : null; }
        }

        // The body (also of an error reply); empty, never null, until done or when nothing came.
        public byte[] bytes
        {
            get { return done ? resultBytes : new byte[0]; }
        }

        // The body as text, in the reply's charset (UTF-8 when none is given).
        public string text
        {
            get
            {
                if (!done)
                    return "";
                Encoding encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(charset))
                {
                    try { encoding = Encoding.GetEncoding(charset.Trim('"')); }
                    catch (ArgumentException) { }
                }
                return encoding.GetString(resultBytes);
            }
        }

        async Task SendAsync(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue(FormContentType);
                }
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (request.Content != null && string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                        else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    resultBytes = await response.Content.ReadAsByteArrayAsync();
                    charset = response.Content.Headers.ContentType != null ? response.Content.Headers.ContentType.CharSet : null;
                    int status = (int)response.StatusCode;
                    if (status >= 400)
                        resultError = status + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                resultError = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
            }
            done = true;
        }

        // server.game.example -> GAME_SERVER_HOST (when set); any other URL stays as it is.
        static string MapHost(string url)
        {
            string host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");
            Uri uri = new Uri(url);
            if (string.IsNullOrEmpty(host) || !string.Equals(uri.Host, GameServerName, StringComparison.OrdinalIgnoreCase))
                return url;
            UriBuilder builder = new UriBuilder(uri);
            builder.Host = host;
            return builder.Uri.AbsoluteUri;
        }

        // file:///path, or jar:file:///path/to/archive!/entry/in/it when jar.
        void ReadLocal(bool jar)
        {
            try
            {
                resultBytes = jar ? ReadJar(url) : File.ReadAllBytes(LocalPath(url));
            }
            catch (Exception e)
            {
                resultError = "Couldn't open file " + url + ": " + e.Message;
            }
            done = true;
        }

        static byte[] ReadJar(string jarUrl)
        {
            string rest = jarUrl.Substring(4);
            int sep = rest.IndexOf("!/", StringComparison.Ordinal);
            if (sep < 0)
                throw new FileNotFoundException("no !/ entry in the URL");
            string entryName = rest.Substring(sep + 2);
            using (ZipArchive zip = ZipFile.OpenRead(LocalPath(rest.Substring(0, sep))))
            {
                ZipArchiveEntry entry = zip.GetEntry(entryName);
                if (entry == null)
                    throw new FileNotFoundException("no entry " + entryName);
                using (Stream s = entry.Open())
                using (var m = new MemoryStream())
                {
                    s.CopyTo(m);
                    return m.ToArray();
                }
            }
        }

        static string LocalPath(string fileUrl)
        {
            return new Uri(fileUrl).LocalPath;
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // The fields as application/x-www-form-urlencoded UTF-8 ("a=1&b=x+y"), in the order added.
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (sb.Length > 0)
                        sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
