// Stand-in for the vendor's Torravio API service, which is outside and not here. It answers, on this machine, the
// calls the touch terminal makes to the address in TORRAVIO_API_URL / TORRAVIO_INSTALL_URL:
//   POST api/CheckVersion/LastVersion   the newest release folder under --releases, else 404 (nothing published)
//   POST api/Installer/ResolveStartup   the SQL connection for the database asked for (--sql-server/-user/-password)
//   GET  install/<component>/<version>/<file>   a file of the release folder (the installer and its .sha256)
// Usage: mono TorravioApi.exe [--port 5080] [--sql-server localhost] [--sql-user sa] [--sql-password heslo] [--releases dir]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace TorravioApi
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var options = new Dictionary<string, string> { ["port"] = "5080", ["sql-server"] = "localhost", ["sql-user"] = "sa", ["sql-password"] = "heslo" };
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i].TrimStart('-')] = args[i + 1];
            options.TryGetValue("releases", out string releases);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{options["port"]}/");
            listener.Start();
            Console.WriteLine($"Torravio API stand-in on http://127.0.0.1:{options["port"]}/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, options, releases);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    Write(context.Response, 500, ex.Message);
                }
            }
        }

        private static void Answer(HttpListenerContext context, Dictionary<string, string> options, string releases)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            Console.WriteLine($"{context.Request.HttpMethod} /{path} {body}");

            if (path.Equals("api/CheckVersion/LastVersion", StringComparison.OrdinalIgnoreCase))
            {
                // The terminal's releases lie in <releases>/DotykovyTerminal/<version>/; none means nothing is published.
                string folder = releases == null ? null : Path.Combine(releases, "DotykovyTerminal");
                var newest = folder != null && Directory.Exists(folder)
                    ? Directory.GetDirectories(folder).Select(Path.GetFileName).Where(v => Version.TryParse(v, out _)).OrderByDescending(Version.Parse).FirstOrDefault()
                    : null;
                if (newest == null)
                    Write(context.Response, 404, "");
                else
                    Write(context.Response, 200, JsonSerializer.Serialize(new { version = newest }));
            }
            else if (path.Equals("api/Installer/ResolveStartup", StringComparison.OrdinalIgnoreCase))
            {
                using JsonDocument request = JsonDocument.Parse(body);
                string database = request.RootElement.TryGetProperty("database", out JsonElement d) ? d.GetString() : null;
                if (string.IsNullOrWhiteSpace(database))
                {
                    Write(context.Response, 400, JsonSerializer.Serialize(new { detail = "Chybí název databáze." }));
                    return;
                }
                Write(context.Response, 200, JsonSerializer.Serialize(new
                {
                    sqlServer = options["sql-server"],
                    sqlDatabaze = database,
                    sqlUser = options["sql-user"],
                    sqlPassword = options["sql-password"],
                }));
            }
            else if (path.StartsWith("install/", StringComparison.OrdinalIgnoreCase) && releases != null)
            {
                string file = Path.GetFullPath(Path.Combine(releases, path.Substring("install/".Length)));
                if (!file.StartsWith(Path.GetFullPath(releases), StringComparison.Ordinal) || !File.Exists(file))
                {
                    Write(context.Response, 404, "");
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                context.Response.StatusCode = 200;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            else
            {
                Write(context.Response, 404, "");
            }
        }

        private static void Write(HttpListenerResponse response, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
