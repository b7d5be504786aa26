// Stand-in for the product's update server, which is not part of this repository: the tray's update
// check (TaskbarViewModel.CheckUpdate) asks it whether a newer build of its package exists. It
// listens on http://localhost:PORT/ and answers {"code":1} when the build number asked about is
// lower than the latest one given on its command line, else {"code":0}.
using System;
using System.Net;
using System.Text;

namespace UpdateServer
{
    public static class Program
    {
        // UpdateServer LATEST_BUILD PORT
        public static void Main(string[] args)
        {
            int latest = int.Parse(args[0]);
            int port = int.Parse(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            Console.WriteLine($"Update server on http://localhost:{port}/, latest build {latest}");
            while (true)
            {
                var context = listener.GetContext();
                string packageName = context.Request.QueryString["packageName"];
                int.TryParse(context.Request.QueryString["version"], out int version);
                int code = version < latest ? 1 : 0;
                Console.WriteLine($"{packageName} build {version}: code {code}");
                byte[] body = Encoding.UTF8.GetBytes($"{{\"code\":{code}}}");
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
