// Stands in for the C3 radio device: a console program that answers the C3 program on one end of a
// pseudo-terminal pair made by socat, and from its console sends task reports and goes silent.
using System;
using System.Threading;

namespace C3Device;

public static class Program
{
    public static int Main(string[] args)
    {
        string port = "/tmp/c3dev";
        var radio = new C3Radio();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--password" && i + 1 < args.Length) radio.Password = args[++i];
            else if (args[i] == "--terr" && i + 1 < args.Length) radio.Fixed[59] = byte.Parse(args[++i]);
            else if (!args[i].StartsWith("--")) port = args[i];
        }
        try
        {
            radio.Start(port);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"cannot open {port}: {ex.Message}");
            return 1;
        }
        Console.WriteLine($"C3 device on {port}. Commands: show | report <task serial> <status 1-4> | silent | talk | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            switch (w[0])
            {
                case "show":
                    Console.Write(radio.Describe());
                    break;
                case "report" when w.Length == 3 && uint.TryParse(w[1], out var serial) && byte.TryParse(w[2], out var status):
                    radio.SendReport(serial, status);
                    break;
                case "silent":
                    radio.Silent = true;
                    Console.WriteLine("silent: no answers until 'talk'");
                    break;
                case "talk":
                    radio.Silent = false;
                    Console.WriteLine("answering again");
                    break;
                case "quit":
                    radio.Dispose();
                    return 0;
                default:
                    Console.WriteLine("show | report <task serial> <status 1-4> | silent | talk | quit");
                    break;
            }
        }
        // Without a console (started in the background) it answers until it is stopped.
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
