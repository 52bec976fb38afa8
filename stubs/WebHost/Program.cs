// Stand-in for XSP4, the web server of Mono (Debian's xsp4 does not start on its Mono 6.8): an HttpListener
// on 127.0.0.1 that hands each request to an ASP.NET application hosted with System.Web.Hosting.ApplicationHost.
// Usage: mono WebHost.exe <port> <site folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    /// <summary>
    /// Requests are served one at a time on this thread, so a slow page holds up every later
    /// request. XSP4 serves requests concurrently.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string site = Path.GetFullPath(args[1]);
            File.Copy(Assembly.GetExecutingAssembly().Location, Path.Combine(site, "bin", "WebHost.exe"), true);
            var bridge = (Bridge)ApplicationHost.CreateApplicationHost(typeof(Bridge), "/", site);
            var listener = new HttpListener();
            string prefix = string.Format("http://127.0.0.1:{0}/", args[0]);
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Serving {0} at {1}", site, prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    var headers = new List<string>();
                    foreach (string name in context.Request.Headers) headers.Add(name + ": " + context.Request.Headers[name]);
                    Reply reply = bridge.Process(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Url.Query.TrimStart('?'),
                                                 context.Request.RemoteEndPoint.Address.ToString(), headers.ToArray());
                    context.Response.StatusCode = reply.Status;
                    foreach (string header in reply.Headers)
                    {
                        int colon = header.IndexOf(':');
                        string name = header.Substring(0, colon), value = header.Substring(colon + 1).Trim();
                        if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                        if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) context.Response.ContentType = value;
                        else context.Response.Headers.Add(name, value);
                    }
                    context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }
    }

    [Serializable]
    public class Reply
    {
        public int Status;
        public List<string> Headers = new List<string>();
        public byte[] Body;
    }

    /// <summary>Lives in the application's domain and runs one request there.</summary>
    public class Bridge : MarshalByRefObject
    {
        public Reply Process(string method, string path, string query, string remote, string[] headers)
        {
            // Worker hands ASP.NET no request body, so posted form fields and uploads arrive empty
            // in this stub. XSP4 passes the body on.
            var worker = new Worker(method, path, query, remote, headers);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne();
            worker.Reply.Body = worker.Body.ToArray();
            return worker.Reply;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    internal class Worker : SimpleWorkerRequest
    {
        private readonly string _method, _path, _remote;
        private readonly string[] _headers;
        public readonly Reply Reply = new Reply { Status = 200 };
        public readonly MemoryStream Body = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        public Worker(string method, string path, string query, string remote, string[] headers)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            _method = method;
            _path = path;
            _remote = remote;
            _headers = headers;
        }

        public override string GetHttpVerbName() { return _method; }
        public override string GetUriPath() { return _path; }
        public override string GetFilePath() { return _path; }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetRemoteAddress() { return _remote; }

        public override string GetKnownRequestHeader(int index)
        {
            return GetUnknownRequestHeader(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            foreach (string header in _headers)
            {
                if (header.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase)) return header.Substring(name.Length + 1).Trim();
            }
            return null;
        }

        public override void SendStatus(int statusCode, string statusDescription) { Reply.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { Reply.Headers.Add(GetKnownResponseHeaderName(index) + ": " + value); }
        public override void SendUnknownResponseHeader(string name, string value) { Reply.Headers.Add(name + ": " + value); }
        public override void SendResponseFromMemory(byte[] data, int length) { Body.Write(data, 0, length); }
        public override void EndOfRequest() { Done.Set(); }
    }
}
