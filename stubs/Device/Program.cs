// Stands in for the phone in the user's hand: starts the app and reads touch and sensor commands, one a line, from a
// command file or stdin, printing the screen after each.
using System;
using System.IO;
using System.Reflection;

namespace AndroidDevice
{
    static class Program
    {
        const string Usage = "usage: Device [--server URL] [--data DIR] [--app ASSEMBLY.dll] [--package DIR] [COMMAND-FILE]\n" +
            "commands: tap <id|text>, longpress <id|text>, enter <id|placeholder> <text>, pick <picker> <item>, back,\n" +
            "  answer <button>, menu, scan <text>, photo <file>, stroke <x1> <y1> <x2> <y2>, push <json|key=value ...>, open <url>, rotate, wait <seconds>,\n" +
            "  backdoor <method> [text], quit";

        static int Main(string[] args)
        {
            string server = null, data = null, appPath = null, package = null, file = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--server": server = value; i++; break;
                    case "--data": data = value; i++; break;
                    case "--app": appPath = value; i++; break;
                    case "--package": package = value; i++; break;
                    case "-h":
                    case "--help":
                        Console.WriteLine(Usage);
                        return 0;
                    default:
                        file = args[i];
                        break;
                }
            }
            if (file != null && !File.Exists(file))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var app = appPath == null ? null : Assembly.LoadFrom(Path.GetFullPath(appPath));
            if (app != null)
            {
                package ??= Path.GetDirectoryName(Path.GetFullPath(appPath));
            }
            DeviceSession started;
            try
            {
                started = DeviceSession.Start(server, data != null ? Path.GetFullPath(data) : null, app, package);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("! the app did not start: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
                return 1;
            }
            // Running out of commands ends the session here, while a real phone keeps the app
            // running after the user stops touching it.
            using (var session = started)
            {
                Console.WriteLine("device: app private folder " + session.DataDir);
                Console.Write(session.Screen());
                TextReader input = file != null ? new StreamReader(file) : Console.In;
                bool typing = file == null && !Console.IsInputRedirected;
                while (!session.Closed)
                {
                    if (typing)
                    {
                        Console.Write("> ");
                    }
                    string line = input.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    if (!typing)
                    {
                        Console.WriteLine("> " + line.Trim());
                    }
                    try
                    {
                        Console.Write(session.Run(line));
                    }
                    catch (DeviceCommandException e)
                    {
                        Console.WriteLine("! " + e.Message);
                    }
                    catch (Exception e)
                    {
                        // What the app does in answer to a touch runs in it; anything else that fails is the device's.
                        Console.WriteLine("! device error: " + e.GetBaseException().Message);
                    }
                }
            }
            return 0;
        }
    }
}
