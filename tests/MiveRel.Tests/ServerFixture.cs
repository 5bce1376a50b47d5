using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.Server;

namespace MiveRel.Tests
{
    /// <summary>
    /// The server stand-in started in-process on a free loopback port with a fresh copy of its seed
    /// data (stubs/Server/data.json), and GlobalParameter.HOST pointed at it. Make one per test (in
    /// the test class's constructor, disposed with the test), or share it as an IClassFixture and
    /// call UseHost() in the constructor.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string Password = "123456";
        public const string DeviceId = "DEV-TEST-001";

        public ServerFixture()
        {
            Server = ServerApp.Start();
            UseHost();
        }

        public ServerApp Server { get; }

        /// <summary>
        /// What the server holds: read it to check what a call stored.
        /// </summary>
        public Store Data => Server.Store;

        /// <summary>
        /// The value given to GlobalParameter.HOST, e.g. "http://127.0.0.1:40123/".
        /// </summary>
        public string Host => Server.BaseAddress + "/";

        public void UseHost()
        {
            GlobalParameter.HOST = Host;
        }

        /// <summary>
        /// Signs in through the client, as LoginViewModel does, and keeps the user in
        /// CenterController.UserLogin. Seed users: admin (every right), phat01 (a delivery man, few
        /// rights), ketoan (the COD accountant), all at BC001; hn01 at BC101; ttkt at the hub TTKT01.
        /// </summary>
        public async Task<LoginDataContract> LoginAsync(string user = "admin", string postOfficeId = "BC001", string password = Password)
        {
            var response = await new CenterController().LoginAsync(new LoginModel { Username = user, Password = password, PostOfficeID = postOfficeId, IMEI = DeviceId });
            CenterController.UserLogin = response.Data ?? throw new InvalidOperationException(response.Message);
            return response.Data;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
