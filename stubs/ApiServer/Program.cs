// Stand-in for the VPN provider's server at AdmURL, which cannot be had: an HttpListener that
// answers sign-in, notices, services and version from data.json beside it.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ApiServer
{
    public static class Program
    {
        /// <summary>
        /// Usage: ApiServer.exe [prefix], e.g. http://127.0.0.1:5080/
        /// </summary>
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            Start(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            Console.WriteLine("Listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix, string dataFile)
        {
            var data = JObject.Parse(File.ReadAllText(dataFile));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    Handle(context, data);
                }
            });
            return listener;
        }

        private static void Handle(HttpListenerContext context, JObject data)
        {
            var request = context.Request;
            var query = request.QueryString;
            JToken body = null;
            int status = 200;
            try
            {
                switch (request.HttpMethod + " " + request.Url.AbsolutePath)
                {
                    case "POST /api/login":
                        var login = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
                        var account = FindAccount(data, (string)login["id"]);
                        status = account != null && (string)account["password"] == (string)login["password"] ? 200 : 401;
                        break;
                    case "GET /api/notices":
                        int page = int.Parse(query["page"]), size = int.Parse(query["size"]);
                        body = new JArray(data["notices"].OrderByDescending(n => (string)n["date"]).ThenByDescending(n => (int)n["no"])
                            .Skip((page - 1) * size).Take(size));
                        break;
                    case "GET /api/services":
                        body = FindAccount(data, query["userId"])?["services"] ?? new JArray();
                        break;
                    case "GET /api/version":
                        body = data["versions"][query["type"] ?? ""];
                        status = body == null ? 404 : 200;
                        break;
                    default:
                        status = 404;
                        break;
                }
            }
            catch (Exception)
            {
                status = 400;
                body = null;
            }

            var response = context.Response;
            response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.ContentType = "application/json; charset=utf-8";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        private static JToken FindAccount(JObject data, string id)
        {
            return data["accounts"].FirstOrDefault(a => (string)a["id"] == id);
        }
    }
}
