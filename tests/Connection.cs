using System;
using System.IO;
using System.Linq;
using System.Threading;
using Calleno.Remote;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calleno.Remote.Tests
{
    /// <summary>
    /// Opens a controller as a caller does: from the folder that holds CallenoRemoteServer.exe, asking
    /// until it answers (in server mode the first call fails while the server starts).
    /// </summary>
    static class Connection
    {
        public static CallenoRemoteCNC Open()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var cnc = new CallenoRemoteCNC("127.0.0.1");
            Assert.True(Until(() => cnc.isConnected()), "no connection");
            return cnc;
        }

        /// <summary>
        /// Asks for up to ten seconds; a throw counts as no.
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    if (condition())
                        return true;
                }
                catch { }
                Thread.Sleep(100);
            }
            return false;
        }

        public static int Servers()
        {
            return Directory.GetDirectories("/proc").Count(d => File.Exists(d + "/cmdline") && File.ReadAllText(d + "/cmdline").Contains("CallenoRemoteServer.exe"));
        }
    }

    public class ConnectionTests
    {
        [Fact]
        public void Connects_names_and_closes()
        {
            using (var cnc = Connection.Open())
            {
                Assert.Equal("127.0.0.1", cnc.Host);
                Assert.Equal(32, cnc.SeriesNo.Length);
                Assert.Contains("Stand-in", cnc.MainBoardPlatformName);
                cnc.Close();
            }
        }

        [Fact]
        public void Close_stops_the_server_it_started()
        {
            int before = Connection.Servers();
            var cnc = Connection.Open();
            cnc.Close();
            Assert.True(Connection.Until(() => Connection.Servers() == before));
        }
    }
}
