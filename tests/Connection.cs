using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
            return ServerIds().Length;
        }

        public static int[] ServerIds()
        {
            return Directory.GetDirectories("/proc").Where(d => File.Exists(d + "/cmdline") && File.ReadAllText(d + "/cmdline").Contains("CallenoRemoteServer.exe")).Select(d => int.Parse(Path.GetFileName(d))).ToArray();
        }
    }

    public class ConnectionTests
    {
        [Fact]
        public void Connects_names_and_closes()
        {
            string seriesNo;
            using (var cnc = Connection.Open())
            {
                Assert.Equal("127.0.0.1", cnc.Host);
                seriesNo = cnc.SeriesNo;
                Assert.Equal(32, seriesNo.Length);
                Assert.Contains("Stand-in", cnc.MainBoardPlatformName);
                cnc.Close();
            }
            // In server mode the first call comes before the server listens; a later one still
            // reaches a controller initialised for this host.
            using (var cnc = new CallenoRemoteCNC("127.0.0.1"))
            {
                Assert.True(Connection.Until(() => cnc.SeriesNo != ""));
                Assert.Equal(seriesNo, cnc.SeriesNo);
                cnc.Close();
            }
        }

        [Fact]
        public void Reconnects_after_its_server_exits()
        {
            using (var cnc = Connection.Open())
            {
                int[] ids = Connection.ServerIds();
                foreach (int id in ids)
                    Process.GetProcessById(id).Kill();
                Assert.True(Connection.Until(() => !Connection.ServerIds().Intersect(ids).Any()));
                Assert.True(Connection.Until(() => cnc.isConnected()));
                Assert.Equal(ids.Length, Connection.Servers());
                cnc.Close();
            }
        }

        [Fact]
        public void Skips_ports_that_other_programs_listen_on()
        {
            // Listeners that take each connection and close it, on the first ports of the range.
            var listeners = new System.Collections.Generic.List<TcpListener>();
            for (int port = 10000; port < 10010; port++)
            {
                var listener = new TcpListener(IPAddress.Any, port);
                try { listener.Start(); } catch (SocketException) { continue; }
                listeners.Add(listener);
                new Thread(() => { try { while (true) listener.AcceptTcpClient().Close(); } catch { } }) { IsBackground = true }.Start();
            }
            try
            {
                using (var cnc = Connection.Open())
                    cnc.Close();
            }
            finally
            {
                listeners.ForEach(l => l.Stop());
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
