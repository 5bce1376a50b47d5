// Stands in for the company's REST server (GlobalParameter.HOST), which can't be had here.
// Run it with: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// and point GlobalParameter.HOST at http://127.0.0.1:5080/ (the client appends "api/...").
namespace MiveRel.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServerApp.Build(args, Store.Load(), quiet: false).Run();
        }
    }

    /// <summary>
    /// The server started in-process, as tests do: a fresh copy of the seed data, listening on the
    /// given address (port 0 takes a free one), its real address in BaseAddress.
    /// </summary>
    public sealed class ServerApp : IDisposable
    {
        private ServerApp(WebApplication app, Store store)
        {
            App = app;
            Store = store;
            App.Start();
            BaseAddress = App.Urls.First().TrimEnd('/');
        }

        public WebApplication App { get; }

        public Store Store { get; }

        /// <summary>
        /// For example http://127.0.0.1:40123 (no trailing slash).
        /// </summary>
        public string BaseAddress { get; }

        public static ServerApp Start(string url = "http://127.0.0.1:0")
        {
            var store = Store.Load();
            return new ServerApp(Build(new[] { "--urls", url }, store, quiet: true), store);
        }

        public static WebApplication Build(string[] args, Store store, bool quiet)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (quiet)
            {
                builder.Logging.ClearProviders();
            }
            var app = builder.Build();
            Routes.Map(app, store);
            return app;
        }

        public void Dispose()
        {
            App.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)App).Dispose();
        }
    }
}
