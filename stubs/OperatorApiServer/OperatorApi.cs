// Stand-in for the operator web API that FunctionApi calls (JSON POST /api/login, /api/licence,
// /api/settings). Sign-in is not rebuilt: a well-formed request gets a fresh token. The licence
// check always refuses with HTTP 412. Operator settings come from settings.json, whose profiles
// point at the BaseLinker stand-in given by --baselinker.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace OperatorApiServer
{
    public class OperatorApi
    {
        private HttpListener _listener;
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        public string BaseAddress { get; private set; }
        public string BaseLinkerUrl { get; private set; }

        public static void Main(string[] args)
        {
            var port = Array.IndexOf(args, "--port");
            var baseLinker = Array.IndexOf(args, "--baselinker");
            var api = new OperatorApi();
            api.Start(port >= 0 ? int.Parse(args[port + 1]) : 8082,
                baseLinker >= 0 ? args[baseLinker + 1] : "http://127.0.0.1:8081/connector.php");
            Console.WriteLine(api.BaseAddress);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port, string baseLinkerUrl)
        {
            BaseAddress = "http://127.0.0.1:" + port;
            BaseLinkerUrl = baseLinkerUrl;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop() => _listener?.Close();

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { return; }
                try
                {
                    string text;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
                    JObject request;
                    try { request = JObject.Parse(text); } catch { request = new JObject(); }
                    var body = Encoding.UTF8.GetBytes(Call(ctx.Request.Url.AbsolutePath, request, out var status).ToString());
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch { ctx.Response.StatusCode = 500; }
                ctx.Response.Close();
            }
        }

        private static JObject Message(string message) => new JObject { ["message"] = message };

        private static bool Filled(JObject request, string key) => !string.IsNullOrWhiteSpace((string)request[key]);

        private JObject Call(string path, JObject request, out int status)
        {
            status = 200;
            switch (path)
            {
                case "/api/login":
                    if (Filled(request, "code") || Filled(request, "email") && Filled(request, "password"))
                        return new JObject { ["token"] = Guid.NewGuid().ToString("N") };
                    status = 400;
                    return Message("Błędne dane logowania");
                case "/api/licence":
                    status = 412;
                    return Message("Brak ważnej licencji dla tego urządzenia");
                case "/api/settings":
                    if (!Filled(request, "token"))
                    {
                        status = 401;
                        return Message("Brak autoryzacji");
                    }
                    return JObject.Parse(File.ReadAllText(Path.Combine(Dir, "settings.json")).Replace("{baselinker}", BaseLinkerUrl));
                default:
                    status = 404;
                    return Message("Nie znaleziono");
            }
        }
    }
}
