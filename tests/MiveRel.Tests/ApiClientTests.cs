/*
 * Tests the app's REST client by pointing the process-wide HOST at a loopback HttpListener. The
 * listener records the method, path, content type and body of each request and answers with the
 * status and body the test sets. Each test sets a reply, calls one CenterController method, then
 * checks the recorded request. It also checks how the client turned a normal reply, an error
 * status, a refused connection or unreadable text into its IsError/Message/Data envelope.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using API.Models;
using MiveRel.Portable.Commons;
using Newtonsoft.Json;
using Xunit;

// GlobalParameter.HOST is one static value for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiveRel.Tests
{
    /// <summary>
    /// The REST client (CenterController and HttpRequestHelper) against a loopback listener that
    /// records each request and answers with the reply the test sets.
    /// </summary>
    public class ApiClientTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own listener on its
        /// own port.
        /// </summary>
        private readonly LoopbackServer _server = new LoopbackServer();
        private readonly CenterController _controller = new CenterController();

        public ApiClientTests()
        {
            // HOST is static, so this must run after the listener exists. A test that points HOST
            // elsewhere only affects itself, because the next test's constructor sets it again.
            GlobalParameter.HOST = _server.Host;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task LoadEmployee_GetsTheOfficeStaffFromItsUrl()
        {
            _server.Reply = "{\"IsError\":false,\"Message\":\"\",\"Data\":[{\"EmployeeID\":\"NV01\",\"EmployeeName\":\"Nguyễn Văn An\"}]}";

            var result = await _controller.LoadEmployeeAsync("BC01");

            Assert.Equal("GET /api/common/GetEmployeeCBX?postofficeid=BC01", _server.LastRequest);
            Assert.False(result.IsError);
            Assert.Equal("Nguyễn Văn An", Assert.Single(result.Data).EmployeeName);
        }

        [Fact]
        public async Task Login_PostsTheModelAsJson_AndReadsTheUserBack()
        {
            var login = new LoginModel { Username = "an", Password = "123", IMEI = "dev1" };
            _server.Reply = "{\"IsError\":false,\"Message\":\"Thành công\",\"Data\":{\"UserId\":\"U1\",\"CURRENT_POST_OFFICE_ID\":\"BC01\",\"UserRightList\":[{\"FunctionKey\":\"DASH\"}]}}";

            var result = await _controller.LoginAsync(login);

            Assert.Equal("POST /api/systems/loginmobile", _server.LastRequest);
            Assert.StartsWith("application/json", _server.LastContentType);
            // The body is compared as a whole string with the Json.NET serialization of the same
            // model, so property names and order must match exactly.
            Assert.Equal(JsonConvert.SerializeObject(login), _server.LastBody);
            Assert.Equal("Thành công", result.Message);
            Assert.Equal("BC01", result.Data.CURRENT_POST_OFFICE_ID);
            // Data is cast to UserModel to reach UserRightList.
            Assert.Equal("DASH", Assert.Single(((UserModel)result.Data).UserRightList).FunctionKey);
        }

        [Fact]
        public async Task ChangePass_ServerError_IsReadAsItsEnvelope_AndPasswordsGoInTheBody()
        {
            // A 400 status that still carries a JSON envelope: the client is expected to read that
            // envelope rather than report a connection failure.
            _server.Status = 400;
            _server.Reply = "{\"IsError\":true,\"Message\":\"Mật khẩu cũ không đúng\",\"ErrorCode\":\"WRONG_PASS\"}";

            // The passwords contain '&', a space and '#', which would need escaping in a query or
            // form. The expected body shows they travel as plain JSON strings.
            var result = await _controller.ChangePassAsync("a&b", "c d#", "c d#");

            Assert.Equal("POST /api/AD/UserChangePass", _server.LastRequest);
            Assert.Equal("{\"oldpass\":\"a&b\",\"newpass\":\"c d#\",\"newpassconfirm\":\"c d#\"}", _server.LastBody);
            Assert.True(result.IsError);
            Assert.Equal("Mật khẩu cũ không đúng", result.Message);
            Assert.Equal("WRONG_PASS", result.ErrorCode);
            Assert.Null(result.Data);
        }

        [Fact]
        public async Task RefusedConnection_GivesTheConnectFailureMessage()
        {
            // FreePort hands back a port it has just released, so nothing listens there and the
            // connection is refused.
            GlobalParameter.HOST = $"http://127.0.0.1:{LoopbackServer.FreePort()}/";

            var result = await _controller.GetAllSendMailerPreviewAsync(DateTime.Today, DateTime.Today, null, null, 0, 20);

            Assert.True(result.IsError);
            Assert.Equal(GlobalParameter.CONNECT_FAILURE_ERROR_STRING, result.Message);
            Assert.Null(result.Data);
        }

        [Fact]
        public async Task UnreadableReply_GivesTheParseErrorMessage()
        {
            // Status stays 200, so only the parse step can fail.
            _server.Reply = "<html>Service Unavailable</html>";

            var result = await _controller.GetNewNotificationMenuCountAsync();

            Assert.True(result.IsError);
            Assert.Equal(GlobalParameter.CAN_NOT_PARSE_DATA_ERROR_STRING, result.Message);
        }

        [Fact]
        public async Task ImportFile_UploadsTheBytesAsAFile_AndReturnsTheStoredName()
        {
            _server.Reply = "{\"IsError\":false,\"Data\":\"uploads/import-1.xlsx\"}";

            var result = await _controller.PostImportFileAsync(Encoding.ASCII.GetBytes("PK-sheet-bytes"));

            Assert.Equal("POST /api/Mailer/UploadExcelForImport", _server.LastRequest);
            Assert.StartsWith("multipart/form-data", _server.LastContentType);
            // The part's file name is set by the client, not taken from the bytes.
            Assert.Contains("filename=upload.xlsx", _server.LastBody);
            Assert.Contains("PK-sheet-bytes", _server.LastBody);
            Assert.Equal("uploads/import-1.xlsx", result.Data);
        }

        [Fact]
        public void CheckDevice_CalledFromABusyUiThread_StillAnswers()
        {
            // CheckDeviceAsync returns the DataResponse itself rather than a Task, so the call
            // blocks the thread that makes it.
            _server.Reply = "{\"IsError\":false,\"Data\":true}";
            DataResponse<bool> result = null;
            var ui = new Thread(() =>
            {
                // Every continuation posted to this context is dropped. If the blocking call
                // resumed on the captured context, it would wait forever.
                SynchronizationContext.SetSynchronizationContext(new BusyUiContext());
                result = _controller.CheckDeviceAsync("dev1");
            }) { IsBackground = true };

            ui.Start();

            // The 30-second join turns such a hang into a failed assertion instead of a stuck test
            // run.
            Assert.True(ui.Join(TimeSpan.FromSeconds(30)), "the blocking call waited on the UI thread");
            Assert.Equal("GET /api/tracking/CheckDevice?deviceid=dev1", _server.LastRequest);
            Assert.True(result.Data);
        }

        /// <summary>
        /// A UI thread that is blocked: nothing posted back to it ever runs.
        /// </summary>
        private class BusyUiContext : SynchronizationContext
        {
            /// <summary>
            /// Discards the callback without running it, as a UI thread that never gets back to its
            /// queue would.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        /// <summary>
        /// Answers requests one at a time on a background loop. The Last* properties always hold
        /// the latest recorded request, and Status and Reply apply to every reply until changed.
        /// </summary>
        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public LoopbackServer()
            {
                Host = $"http://127.0.0.1:{FreePort()}/";
                _listener.Prefixes.Add(Host);
                _listener.Start();
                // Not awaited: the loop runs until Dispose closes the listener.
                Task.Run(ServeAsync);
            }

            public string Host { get; }
            public int Status { get; set; } = 200;
            public string Reply { get; set; } = "";
            public string LastRequest { get; private set; }
            public string LastContentType { get; private set; }
            public string LastBody { get; private set; }

            public static int FreePort()
            {
                // Port 0 lets the system choose an unused port; it is read back, then released for
                // the caller.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            private async Task ServeAsync()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Throws once Dispose has closed the listener, which ends the loop.
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // The notification polls of apps that earlier tests started in this process
                    // keep running on their timers; they are not this test's request.
                    if (!context.Request.RawUrl.StartsWith("/api/notification/GetNotiCount"))
                    {
                        // The request is recorded before the reply is written, so by the time the
                        // client's await returns, these properties already describe its request.
                        LastContentType = context.Request.ContentType;
                        using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        {
                            LastBody = await reader.ReadToEndAsync();
                        }
                        LastRequest = context.Request.HttpMethod + " " + context.Request.RawUrl;
                    }

                    var reply = Encoding.UTF8.GetBytes(Reply);
                    context.Response.StatusCode = Status;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    await context.Response.OutputStream.WriteAsync(reply);
                    // Closing the response ends it, so the client sees a complete reply.
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
