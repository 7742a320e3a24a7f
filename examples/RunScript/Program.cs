// Runs a .bas file with a headless engine and prints what its events and Error report.
// Usage: RunScript.exe <file.bas>
using System;
using System.IO;
using FendaLin.Basic;

static class Program
{
    static int Main(string[] args)
    {
        // Exactly one argument is accepted; any other count prints usage and exits with code 2,
        // kept distinct from code 1, which means the script reported an Error.
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: RunScript <file.bas>");
            return 2;
        }
        // A relative argument is resolved against the current directory before being handed to the
        // engine.
        string file = Path.GetFullPath(args[0]);

        using (var basic = new BasicNoUIObj())
        {
            // Handlers are attached before Initialize and RunFile, so events raised during those
            // calls reach the console.
            basic.Begin += (s, e) => Console.WriteLine("Begin");
            basic.MacroBegin += (s, e) => Console.WriteLine("MacroBegin " + e.FileName);
            basic.DebugPrint += (s, e) => Console.WriteLine("DebugPrint " + e.Text);
            basic.MacroEnd += (s, e) => Console.WriteLine("MacroEnd " + e.FileName);
            basic.End += (s, e) => Console.WriteLine("End");
            basic.ErrorAlert += (s, e) => Console.WriteLine("ErrorAlert");

            basic.Initialize();
            basic.RunFile(file);

            Error error = basic.Error;
            if (error != null)
                Console.WriteLine("Error: " + error.Text + " (file " + error.File + ")");
            // Disconnect is called explicitly, and the using block then disposes the engine as
            // well.
            basic.Disconnect();
            return error == null ? 0 : 1;
        }
    }
}
