/*
 * A local HTTP server shared by every test in this namespace. As a SetUpFixture, its Start runs
 * once before those tests and Stop once after them. Tests put responses into the static Files map,
 * keyed by absolute path. A background thread answers each request: POST bodies are echoed, GETs
 * return the mapped bytes, and unknown paths get a 404 with an empty body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NUnit.Framework;

namespace UpdateApp.Tests
{
    /// <summary>
    /// 测试用的本机HTTP服务器：GET按路径返回Files中的内容，POST原样返回提交的数据
    /// </summary>
    [SetUpFixture]
    public class TestServer
    {
        public static Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public static string Url = "";//服务器地址
        public static string NothingListening = "";//没有服务监听的地址
        private static HttpListener Listener;

        [SetUp]
        public void Start()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            // A second free port that nothing binds, so requests to it fail to connect.
            NothingListening = "http://127.0.0.1:" + FreePort() + "/";
            Listener = new HttpListener();
            Listener.Prefixes.Add(Url);
            Listener.Start();
            // A background thread does not keep the test process alive after Stop.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        [TearDown]
        public void Stop()
        {
            Listener.Close();
        }

        private static void Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = Listener.GetContext();
                }
                catch
                {
                    // GetContext throws once Stop closes the listener, and this ends the loop.
                    return;
                }
                byte[] body;
                if (context.Request.HttpMethod == "POST")
                {
                    MemoryStream data = new MemoryStream();
                    context.Request.InputStream.CopyTo(data);
                    body = data.ToArray();
                }
                else if (!Files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                {
                    context.Response.StatusCode = 404;
                    body = new byte[0];
                }
                // The length is set before writing, so the response is sent with a fixed length.
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// 取一个本机空闲端口
        /// </summary>
        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port. The listener is stopped right away,
            // leaving the port free for the caller.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// 新建一个临时目录
        /// </summary>
        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each folder name is unique.
            string folder = Path.Combine(Path.GetTempPath(), "UpdateApp.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
