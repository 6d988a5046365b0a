/*
 * Tests the managers' HTTP calls against a local HttpListener whose address is published through
 * WORKORDER_BASE_URL when the assembly loads. Each test installs its own Handler, which sees the
 * request and its full body and returns a status and body. The tests then check what the manager
 * sent and how it reports success, error statuses and unparseable bodies.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using WorkOrder.Helpers;
using WorkOrder.Managers;
using Xunit;

namespace WorkOrder.Core.Tests
{
    /// <summary>
    /// A small HTTP listener on 127.0.0.1. WORKORDER_BASE_URL points the core at it; it is set
    /// when this assembly loads, before the core reads it.
    /// </summary>
    static class LocalServer
    {
        /// <summary>
        /// The static Handler is shared by all requests; each test replaces it before calling a
        /// manager.
        /// </summary>
        public static HttpListener Listener;
        public static Func<HttpListenerRequest, string, (int status, string body)> Handler;

        /// <summary>
        /// A module initializer runs when this assembly loads, so the variable is set before any
        /// test code reaches the core.
        /// </summary>
        [ModuleInitializer]
        internal static void Start()
        {
            // Binding port 0 lets the OS pick a free port, which is read and released for the
            // listener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = $"http://127.0.0.1:{port}/";
            Environment.SetEnvironmentVariable("WORKORDER_BASE_URL", url);
            Listener = new HttpListener();
            Listener.Prefixes.Add(url);
            Listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await Listener.GetContextAsync();
                    // The body is read in full before the handler runs, so handlers can compare it
                    // as text.
                    string requestBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var (status, body) = Handler(context.Request, requestBody);
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }
    }

    public class RestApiTests
    {
        [Fact]
        public async Task Login_posts_credentials_and_the_returned_token_carries_the_claims()
        {
            var token = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[]
            {
                new Claim("company_id", "3"), new Claim("given_name", "Ann"), new Claim("nameid", "u1"), new Claim("role", "Admin")
            }));
            // Only a POST to the token path with this exact JSON body gets the token, as a quoted
            // JSON string; anything else gets 400.
            LocalServer.Handler = (req, body) =>
                req.HttpMethod == "POST" && req.Url.AbsolutePath == "/api/Account/token" && body == "{\"Username\":\"ann@mail.com\",\"Password\":\"secret12\"}"
                    ? (200, "\"" + token + "\"") : (400, "Invalid email address or password.");

            var result = await new LoginManager().CreateLogin("ann@mail.com", "secret12");

            Assert.True(result.IsSuccess);
            Assert.Equal("3", JwtCracker.DecodeJwt(result.Data).Single(c => c.Type == "company_id").Value);
            var bad = await new LoginManager().CreateLogin("ann@mail.com", "wrong");
            Assert.False(bad.IsSuccess);
            // The 400 status and the server's text are passed through on failure.
            Assert.Equal(400, bad.StatusCode);
            Assert.Equal("Invalid email address or password.", bad.Message);
        }

        [Fact]
        public async Task A_2xx_body_is_parsed_and_the_token_and_query_are_sent()
        {
            string seen = null;
            LocalServer.Handler = (req, body) =>
            {
                seen = req.HttpMethod + " " + req.RawUrl + " " + req.Headers["Authorization"];
                return (201, "[{\"Id\":5,\"Content\":\"Hi\",\"IsRead\":true}]");
            };
            AppSecurity.Token = "tok";
            try
            {
                var result = await new NotificationManager().GetActiveNotificationList(10, 20);
                // The two arguments become Limit and Offset in the query, and the token is sent as
                // a Bearer header.
                Assert.Equal("GET /api/Notification/get-for-mobile?Limit=10&Offset=20 Bearer tok", seen);
                Assert.True(result.IsSuccess);
                // The server answered 201, yet success is reported with StatusCode 200.
                Assert.Equal(200, result.StatusCode);
                Assert.Equal("Hi", result.Data.Single().Content);
            }
            finally
            {
                // Cleared so the token does not leak into later tests.
                AppSecurity.Token = null;
            }
        }

        [Fact]
        public async Task A_post_without_body_reaches_the_path_of_the_call()
        {
            string seen = null;
            LocalServer.Handler = (req, body) => { seen = req.HttpMethod + " " + req.RawUrl + " [" + body + "]"; return (200, "\"ok\""); };

            var result = await new NotificationManager().MarkNotificationAsReaded("42");

            // The id goes into the path, and the POST carries an empty body.
            Assert.Equal("POST /api/Notification/mark-as-read/42 []", seen);
            Assert.Equal("ok", result.Data);
        }

        [Fact]
        public async Task An_error_status_keeps_its_code_and_body_but_403_gets_a_fixed_text()
        {
            LocalServer.Handler = (req, body) => (404, "no such vendor");
            var result = await new DirectoryManager().GetDirectoryDetail(9);
            Assert.False(result.IsSuccess);
            Assert.Equal(404, result.StatusCode);
            Assert.Equal("no such vendor", result.Message);
            // Data stays null on an error status.
            Assert.Null(result.Data);

            LocalServer.Handler = (req, body) => (403, "denied");
            var forbidden = await new NotificationManager().MarkAllNotificationsAsReaded();
            Assert.Equal(403, forbidden.StatusCode);
            // For 403 the server's body is replaced by a fixed message.
            Assert.Equal("Sorry, you are not authorized to perform this operation.", forbidden.Message);
        }

        [Fact]
        public async Task An_unreadable_body_leaves_data_empty_with_a_parse_message()
        {
            LocalServer.Handler = (req, body) => (200, "<html>oops</html>");
            var result = await new ActivityLogManager().GetTotalActivityLogCount();
            Assert.Equal(200, result.StatusCode);
            // Data keeps its default 0, and the message starts with the parse-error prefix while
            // the status stays 200.
            Assert.Equal(0, result.Data);
            Assert.StartsWith("Parse Json Error: ", result.Message);
        }
    }
}
