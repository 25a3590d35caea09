// Stand-in for the BaseLinker connector API (connector.php form POST: token, method, parameters)
// and its product image hosting, kept in memory from data.json.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BaseLinkerServer
{
    public class BaseLinkerApi
    {
        private HttpListener _listener;
        private static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        public JObject Data { get; private set; }
        public string BaseAddress { get; private set; }
        public string ConnectorUrl => BaseAddress + "/connector.php";

        public static void Main(string[] args)
        {
            var i = Array.IndexOf(args, "--port");
            var api = new BaseLinkerApi();
            api.Start(i >= 0 ? int.Parse(args[i + 1]) : 8081);
            Console.WriteLine(api.ConnectorUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            BaseAddress = "http://127.0.0.1:" + port;
            Data = JObject.Parse(File.ReadAllText(Path.Combine(Dir, "data.json")).Replace("{base}", BaseAddress));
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
                try { Handle(ctx); } catch { ctx.Response.StatusCode = 500; }
                ctx.Response.Close();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var path = ctx.Request.Url.AbsolutePath;
            byte[] body;
            if (ctx.Request.HttpMethod == "GET" && path.StartsWith("/images/"))
            {
                var file = Path.Combine(Dir, "images", Path.GetFileName(path));
                if (!File.Exists(file)) { ctx.Response.StatusCode = 404; return; }
                body = File.ReadAllBytes(file);
                ctx.Response.ContentType = "image/png";
            }
            else
            {
                string text;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = r.ReadToEnd();
                lock (Data) body = Encoding.UTF8.GetBytes(Call(ParseForm(text)).ToString());
                ctx.Response.ContentType = "application/json";
            }
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        // An url-encoded form: key=value pairs joined with '&'.
        private static JObject ParseForm(string text)
        {
            var form = new JObject();
            foreach (var piece in text.Split('&'))
            {
                var eq = piece.IndexOf('=');
                if (eq > 0) form[WebUtility.UrlDecode(piece.Substring(0, eq))] = WebUtility.UrlDecode(piece.Substring(eq + 1));
            }
            return form;
        }

        private static JObject Error(string code, string message) =>
            new JObject { ["status"] = "ERROR", ["error_code"] = code, ["error_message"] = message };

        /// <summary>
        /// Every call is answered at once with no per-minute request limit, whereas the real
        /// connector refuses calls past its rate limit.
        /// </summary>
        private JObject Call(JObject form)
        {
            if ((string)form["token"] != (string)Data["token"]) return Error("ERROR_BAD_TOKEN", "Invalid user token");
            var p = string.IsNullOrWhiteSpace((string)form["parameters"]) ? new JObject() : JObject.Parse((string)form["parameters"]);
            var orders = ((JArray)Data["orders"]).Cast<JObject>();
            var ok = new JObject { ["status"] = "SUCCESS" };
            switch ((string)form["method"])
            {
                case "getOrders":
                    var found = orders
                        .Where(o => p["status_id"] == null || (string)o["order_status_id"] == (string)p["status_id"])
                        .Where(o => p["date_from"] == null || (long)o["date_add"] >= (long)p["date_from"])
                        .Where(o => (bool?)p["get_unconfirmed_orders"] == true || (bool)o["confirmed"])
                        .OrderBy(o => (long)o["date_add"]).Take(100);
                    ok["orders"] = new JArray(found.Select(o => o.DeepClone()));
                    return ok;
                case "getOrderStatusList":
                    ok["statuses"] = Data["statuses"].DeepClone();
                    return ok;
                case "getInventoryProductsData":
                    if (!(Data["inventories"][(string)p["inventory_id"] ?? ""] is JObject inventory))
                        return Error("ERROR_INVENTORY_NOT_FOUND", "Inventory not found");
                    var ids = (p["products"] ?? new JArray()).Select(id => (string)id).ToList();
                    ok["products"] = new JObject(inventory.Properties().Where(pr => ids.Contains(pr.Name)).Select(pr => pr.DeepClone()));
                    return ok;
                case "setOrderStatus":
                    var order = orders.FirstOrDefault(o => (string)o["order_id"] == (string)p["order_id"]);
                    if (order == null) return Error("ERROR_ORDER_NOT_FOUND", "Order not found");
                    if (Data["statuses"].All(s => (string)s["id"] != (string)p["status_id"]))
                        return Error("ERROR_STATUS_NOT_FOUND", "Status not found");
                    order["order_status_id"] = p["status_id"];
                    return ok;
                case "setOrderProductFields":
                    var product = orders.Where(o => (string)o["order_id"] == (string)p["order_id"])
                        .SelectMany(o => o["products"]).Cast<JObject>()
                        .FirstOrDefault(pr => (string)pr["order_product_id"] == (string)p["order_product_id"]);
                    if (product == null) return Error("ERROR_ORDER_PRODUCT_NOT_FOUND", "Order product not found");
                    foreach (var field in p.Properties().Where(f => f.Name != "order_id" && f.Name != "order_product_id"))
                        product[field.Name] = field.Value;
                    return ok;
                default:
                    return Error("ERROR_UNKNOWN_METHOD", "Unknown method");
            }
        }
    }
}
