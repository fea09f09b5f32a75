using System;
using System.IO;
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
        public static CallenoRemoteCNC Open(string host = "127.0.0.1")
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            var cnc = new CallenoRemoteCNC(host);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    if (cnc.isConnected())
                        return cnc;
                }
                catch { }
                Thread.Sleep(100);
            }
            cnc.Close();
            throw new Exception("no connection to " + host);
        }
    }

    public class ConnectionTests
    {
        [Fact]
        public void Connects_and_names_the_controller()
        {
            using (var cnc = Connection.Open())
            {
                Assert.Equal("127.0.0.1", cnc.Host);
                Assert.Equal(32, cnc.SeriesNo.Length);
                cnc.Close();
            }
        }
    }
}
