// Stands in for the web stats server's host: runs the server on the port and firmware folder of the command line.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        WebStatsServer server = new WebStatsServer();
        server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080, args.Length > 1 ? args[1] : "firmware");
        Console.WriteLine("Web stats server on http://127.0.0.1:" + server.Port + "/ until stopped.");
        Thread.Sleep(Timeout.Infinite);
    }
}
