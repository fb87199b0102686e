// Stand-in for the auth API and the member API that the app's ApiService calls (the real servers can't
// be had): a minimal API on 127.0.0.1, its state in memory, seeded from the JSON file named on its
// command line. At its start it creates the two blob containers in the storage that
// MOBILE3_BLOB_CONNECTION names.
//   dotnet run --project stubs/Server -- --port 5080 --seed stubs/Server/seed/seed.json
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Server
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            string Arg(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var app = MemberServer.Create(int.Parse(Arg("--port") ?? "5080"), Arg("--seed"), Environment.GetEnvironmentVariable("MOBILE3_BLOB_CONNECTION"));
            await app.RunAsync();
        }
    }
}
