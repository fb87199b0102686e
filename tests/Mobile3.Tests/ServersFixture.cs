/*
 * Starts an Azurite blob emulator process and an in-process member server on loopback ports, and
 * gives their addresses to tests through properties and MOBILE3_* environment variables. The
 * constructor picks a free port and launches azurite-blob from the repository's stubs node_modules
 * with a temporary data folder. It waits until that port accepts connections, builds the blob
 * connection string, then calls Start. Start can be called again to replace the running server
 * with one reloaded from seed.json on the same API port, and it sets the environment variables
 * again each time. Dispose stops the server, kills the Azurite process tree and deletes the data
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Server;
using Xunit;

namespace Mobile3.Tests
{
    /// <summary>
    /// Azurite and the auth and member API stand-in on free ports of 127.0.0.1, with the MOBILE3_*
    /// settings pointing the app at them; shared by the tests of the "Servers" collection.
    /// </summary>
    public sealed class ServersFixture : IDisposable
    {
        readonly Process _azurite;
        /// <summary>
        /// A new GUID for each fixture gives every run its own blob data folder, which Dispose
        /// removes.
        /// </summary>
        readonly string _blobData = Path.Combine(Path.GetTempPath(), "mobile3-azurite-" + Guid.NewGuid().ToString("N"));
        WebApplication _server;

        public ServersFixture()
        {
            var stubs = Path.Combine(RepositoryRoot(), "stubs");
            var blobPort = FreePort();
            _azurite = Process.Start(new ProcessStartInfo(Path.Combine(stubs, "node_modules", ".bin", "azurite-blob"),
                $"--blobHost 127.0.0.1 --blobPort {blobPort} --location \"{_blobData}\" --silent --skipApiVersionCheck --loose")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Azurite needs time to bind its port, and a blob call made before that would be
            // refused.
            WaitForPort(blobPort);
            // Built from the port chosen above, then passed both to the member server and, through
            // Start, to the app.
            BlobConnection = $"DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:{blobPort}/devstoreaccount1;";
            Start();
        }

        public string BlobConnection { get; }
        /// <summary>
        /// As a field initializer this runs before the constructor body calls Start, and it never
        /// changes, so ApiUrl stays valid across restarts.
        /// </summary>
        readonly int _apiPort = FreePort();
        public string ApiUrl => $"http://127.0.0.1:{_apiPort}";

        /// <summary>A fresh server with the seed's state (what earlier tests added is gone).</summary>
        public void Start()
        {
            // The previous server is stopped first so the new one can bind the same _apiPort; on
            // the first call _server is null and nothing is stopped.
            _server?.StopAsync().Wait();
            _server = MemberServer.Create(_apiPort, Path.Combine(RepositoryRoot(), "stubs", "Server", "seed", "seed.json"), BlobConnection);
            _server.StartAsync().Wait();
            // These are set after the server has started. A test that overwrites one of them, as
            // the failed-upload test does, is undone by the next Start.
            Environment.SetEnvironmentVariable("MOBILE3_BLOB_CONNECTION", BlobConnection);
            Environment.SetEnvironmentVariable("MOBILE3_AUTH_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("MOBILE3_MEMBER_API_URL", ApiUrl);
            Environment.SetEnvironmentVariable("MOBILE3_MEMBER_URL", ApiUrl + "/member");
        }

        public void Dispose()
        {
            _server?.StopAsync().Wait();
            // Kill(true) ends the whole process tree, not only the launched process.
            if (!_azurite.HasExited) _azurite.Kill(true);
            if (Directory.Exists(_blobData)) Directory.Delete(_blobData, true);
        }

        public static string RepositoryRoot()
        {
            // Walks up from the test binaries until it finds a folder with Mobile3.sln; if none
            // exists, GetDirectoryName ends at null and Path.Combine throws.
            var folder = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "Mobile3.sln"))) folder = Path.GetDirectoryName(folder);
            return folder;
        }

        static int FreePort()
        {
            // Port 0 makes the OS pick a free loopback port, which is read back and released for
            // the caller to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void WaitForPort(int port)
        {
            // Up to 300 attempts with 100 ms sleeps, so about 30 seconds plus connection time
            // before the TimeoutException.
            for (var i = 0; i < 300; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("Azurite did not start on port " + port);
        }
    }

    /// <summary>
    /// xUnit creates one ServersFixture for every test class in the "Servers" collection and
    /// disposes it after they have all run.
    /// </summary>
    [CollectionDefinition("Servers")]
    public class ServersCollection : ICollectionFixture<ServersFixture>
    {
    }
}
