using System;
using System.Threading;
using Calleno.Remote;

// Example.exe <host>: connects, prints what the controller tells, and closes the connection.
// Run it from its output folder: the library starts CallenoRemoteServer.exe by its relative name.
class Program
{
    static int Main(string[] args)
    {
        using (var cnc = new CallenoRemoteCNC(args.Length > 0 ? args[0] : ""))
        {
            // In server mode the first call fails while the server starts, and isConnected can throw
            // until it listens: ask again for a while.
            bool connected = false;
            for (int i = 0; i < 50 && !connected; i++)
            {
                try { connected = cnc.isConnected(); } catch { }
                if (!connected) Thread.Sleep(200);
            }
            if (!connected)
            {
                Console.WriteLine("Could not connect to \"" + cnc.Host + "\"");
                return 1;
            }
            Console.WriteLine("SeriesNo: " + cnc.SeriesNo);

            short axes, maxAxes;
            string cncType, series, ncVer;
            string[] axisName;
            cnc.READ_information(out axes, out cncType, out maxAxes, out series, out ncVer, out axisName);
            Console.WriteLine("Information: {0} {1} {2}, {3} of {4} axes ({5})", cncType, series, ncVer, axes, maxAxes, string.Join(" ", axisName));

            string mainProg, curProg, mode, status, alarm, emg;
            int curSeq;
            cnc.READ_status(out mainProg, out curProg, out curSeq, out mode, out status, out alarm, out emg);
            Console.WriteLine("Status: main \"{0}\", current \"{1}\", N{2}, {3} {4} {5} {6}", mainProg, curProg, curSeq, mode, status, alarm, emg);

            string[] unit;
            short decPoint;
            float[] mach, abs, rel, dist;
            cnc.READ_position(out axisName, out decPoint, out unit, out mach, out abs, out rel, out dist);
            for (int i = 0; i < axisName.Length; i++)
                Console.WriteLine("{0}: machine {1} abs {2} rel {3} dist {4} {5}", axisName[i], mach[i].ToString("F" + decPoint), abs[i].ToString("F" + decPoint), rel[i].ToString("F" + decPoint), dist[i].ToString("F" + decPoint), unit[i]);
            cnc.Close();
        }
        return 0;
    }
}
