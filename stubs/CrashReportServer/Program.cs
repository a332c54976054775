// Stands in for the crash-report server at http://crashreports.example/API/error.php, which cannot
// be had: MainViewModel.OnWpfUnhandledException posts the form fields token, version and exception
// there with WebClient.UploadValues and opens the Crash window once the post succeeds.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CrashReportServer
{
    /// <summary>
    /// Listens on the given prefix (by default http://+:80/API/, any host name on port 80), appends
    /// each posted form to the given file (by default crashreports.txt) and answers 200.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://+:80/API/";
            string file = args.Length > 1 ? args[1] : "crashreports.txt";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Listening on " + prefix + ", recording to " + Path.GetFullPath(file));
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var report = new StringBuilder();
                report.AppendLine("--- " + DateTime.Now.ToString("s") + " " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                foreach (string pair in body.Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    if (equals > 0)
                    {
                        report.AppendLine(WebUtility.UrlDecode(pair.Substring(0, equals)) + ": " + WebUtility.UrlDecode(pair.Substring(equals + 1)));
                    }
                }
                File.AppendAllText(file, report.ToString());
                Console.Write(report);

                byte[] answer = Encoding.ASCII.GetBytes("OK");
                context.Response.StatusCode = 200;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
