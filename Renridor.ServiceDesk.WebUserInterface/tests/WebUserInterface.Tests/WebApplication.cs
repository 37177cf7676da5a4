using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// The web application as README starts it (start.sh, which leaves running parts as they are),
    /// spoken to over HTTP on 127.0.0.1 with its JSON API.
    /// </summary>
    public static class WebApplication
    {
        private static string _url;

        public static string Url
        {
            get
            {
                if (_url == null)
                {
                    string script = Path.Combine(Checkout.Root, "start.sh");
                    var start = new ProcessStartInfo("bash", "\"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                    using (Process process = Process.Start(start))
                    {
                        string output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                            throw new InvalidOperationException("start.sh failed: " + output);
                        string[] lines = output.Trim().Split('\n');
                        _url = lines[lines.Length - 1].Trim();
                    }
                }
                return _url;
            }
        }

        /// <summary>
        /// Folder where the SMTP sink of start.sh keeps each mail.
        /// </summary>
        public static string MailFolder
        {
            get { return Environment.GetEnvironmentVariable("MAIL_DIR") ?? "/tmp/renridor-run/mail"; }
        }

        /// <summary>
        /// Sends a request to a path of the application (e.g. "desk/api/login") and gives the status
        /// and the JSON body. The cookies carry the login from one call to the next.
        /// </summary>
        public static HttpStatusCode Send(string method, string path, object body, CookieContainer cookies, out JObject json)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url + path);
            request.Method = method;
            request.CookieContainer = cookies;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(JObject.FromObject(body).ToString());
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }

            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }

            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string text = reader.ReadToEnd();
                json = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : null;
                return response.StatusCode;
            }
        }
    }

    internal static class Checkout
    {
        /// <summary>
        /// The checkout's root, found upwards from the test assembly.
        /// </summary>
        public static string Root
        {
            get
            {
                var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(folder.FullName, "start.sh")))
                    folder = folder.Parent;
                return folder.FullName;
            }
        }
    }
}
