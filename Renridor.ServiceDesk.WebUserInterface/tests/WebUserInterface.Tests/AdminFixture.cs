/*
 * Base class for API tests that need a fresh help desk with its administrator logged in. Once per
 * fixture it signs up a desk under a shadow made unique by the clock, then logs in. The shared
 * cookie container keeps that session for every later Api and File call. Database opens a
 * connection to the desk's own PostgreSQL database.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Npgsql;
using NUnit.Framework;

namespace WebUserInterface.Tests
{
    /// <summary>
    /// A new help desk whose administrator (user 2) is logged in.
    /// </summary>
    public abstract class AdminFixture
    {
        protected string _shadow;
        protected readonly CookieContainer _cookies = new CookieContainer();

        [OneTimeSetUp]
        public void SignUpAndLogIn()
        {
            // Appending the UTC tick count gives a new shadow, and so a new desk, on each run.
            _shadow = "ad" + DateTime.UtcNow.Ticks;
            Assert.AreEqual(HttpStatusCode.Created, Raw("POST", "api/instance", new { HelpDeskName = _shadow, FullName = "Owner", Email = _shadow + "@example.org" }));
            // The login is sent under the new desk's shadow, and its session cookie lands in
            // _cookies for every later request.
            Assert.AreEqual(HttpStatusCode.Created, Raw("POST", _shadow + "/api/login", new { Username = "admin", Password = "password" }));
        }

        protected JObject Api(string method, string path, object body = null, HttpStatusCode expected = HttpStatusCode.OK)
        {
            JObject json;
            HttpStatusCode status = WebApplication.Send(method, _shadow + "/api/" + path, body, _cookies, out json);
            // The failure message carries the method, the path and the returned JSON, so an
            // unexpected status shows the server's answer.
            Assert.AreEqual(expected, status, method + " " + path + ": " + json);
            return json;
        }

        private HttpStatusCode Raw(string method, string path, object body)
        {
            JObject json;
            return WebApplication.Send(method, path, body, _cookies, out json);
        }

        /// <summary>
        /// Sends a request under the help desk's api (or to an absolute URL), with an uploaded file
        /// when data is given, and gives the status and the bytes of the answer.
        /// </summary>
        protected HttpStatusCode File(string method, string path, string fileName, byte[] data, out byte[] answer)
        {
            var request = (HttpWebRequest)WebRequest.Create(path.StartsWith("http") ? path : WebApplication.Url + _shadow + "/api/" + path);
            request.Method = method;
            request.CookieContainer = _cookies;
            if (data != null)
            {
                string boundary = "b" + Guid.NewGuid().ToString("N");
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(head, 0, head.Length);
                    stream.Write(data, 0, data.Length);
                    stream.Write(tail, 0, tail.Length);
                }
            }
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (var memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                answer = memory.ToArray();
                return response.StatusCode;
            }
        }

        protected NpgsqlConnection Database()
        {
            // The connection opens the database named by the shadow in lower case, on the port in
            // PGPORT, or 5433 when that is unset. The caller owns the open connection and must
            // dispose of it.
            var connection = new NpgsqlConnection("Host=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("PGPORT") ?? "5433") + ";Username=postgres;Database=" + _shadow.ToLower());
            connection.Open();
            return connection;
        }
    }
}
