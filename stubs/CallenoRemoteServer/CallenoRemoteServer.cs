// Stand-in for the controller's server program CallenoRemoteServer.exe, which can't be had here.
// CallenoRemoteServer.exe <port> publishes CallenoRemoteObj over .NET Remoting as the well-known
// singleton CallenoRemoteObj on that TCP port, and runs until it is killed.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

namespace CallenoRemote
{
    public static class CallenoRemoteServer
    {
        public static void Main(string[] args)
        {
            ChannelServices.RegisterChannel(new TcpChannel(int.Parse(args[0])), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(CallenoRemoteObj), "CallenoRemoteObj", WellKnownObjectMode.Singleton);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
