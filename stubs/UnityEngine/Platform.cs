// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest on HttpClient) and the Android bridge (AndroidJavaObject), for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    // Runs in the background on one shared HttpClient; isDone is also set after a failure.
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();
        readonly string method;
        readonly HttpContent content;
        volatile bool done;
        long received;
        long length;

        UnityWebRequest(string url, string method, HttpContent content)
        {
            this.url = url;
            this.method = method;
            this.content = content;
        }

        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone => done;

        // Bytes read over the content length (0 while unknown), 1 when done.
        public float downloadProgress => done ? 1f : Interlocked.Read(ref length) > 0 ? (float)Interlocked.Read(ref received) / Interlocked.Read(ref length) : 0f;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null);

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest(uri, "POST", new FormUrlEncodedContent(formFields));

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Each call starts another background run, whereas Unity throws
            // InvalidOperationException when a request is sent a second time.
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run()
        {
            try
            {
                using HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                Interlocked.Exchange(ref length, response.Content.Headers.ContentLength ?? 0);
                using Stream body = await response.Content.ReadAsStreamAsync();
                byte[] buffer = new byte[8192];
                int n;
                while ((n = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    downloadHandler.Append(buffer, n);
                    Interlocked.Add(ref received, n);
                }
            }
            catch (Exception)
            {
                downloadHandler.Clear();
            }
            done = true;
        }
    }

    public class DownloadHandler
    {
        readonly MemoryStream stream = new MemoryStream();

        public byte[] data
        {
            get
            {
                lock (stream)
                {
                    return stream.ToArray();
                }
            }
        }

        public string text => Encoding.UTF8.GetString(data);

        internal void Append(byte[] buffer, int count)
        {
            lock (stream)
            {
                stream.Write(buffer, 0, count);
            }
        }

        internal void Clear()
        {
            lock (stream)
            {
                stream.SetLength(0);
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
    }
}

namespace UnityEngine
{
    // A plain stand-in of the Android device: each call is printed as "[android] <class>.<method>(<args>)".
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print("new " + className, args);
        }

        internal AndroidJavaObject(string className, bool quiet)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => Print(className + "." + methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Print(className + "." + methodName, args);
            return Result<T>(className + "." + methodName + "()");
        }

        public void CallStatic(string methodName, params object[] args) => Print(className + "." + methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(className + "." + methodName, args);
            return Result<T>(className + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            Console.WriteLine("[android] " + className + "." + fieldName);
            return Result<T>(className + "." + fieldName);
        }

        // A returned Java object is a new stand-in named after the call; anything else is default.
        static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, true) : default(T);

        static void Print(string what, object[] args)
        {
            Console.WriteLine("[android] " + what + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
