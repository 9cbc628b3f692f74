using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ATouchWindows.Tests
{
    /// <summary>
    /// The adapter stand-in (stubs/adapter.py) behind a pty linked as COM3 in a fresh folder, made
    /// the current directory as stubs/start does with its run folder.
    /// </summary>
    public class AdapterLine : IDisposable
    {
        public string folder = Path.Combine(Path.GetTempPath(), "atouch-" + Guid.NewGuid().ToString("N"));
        Process socat;

        public AdapterLine()
        {
            Directory.CreateDirectory(folder);
            string adapter = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adapter.py");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,link=COM3,raw,echo=0 EXEC:\"python3 " + adapter + " adapter.log\"") { WorkingDirectory = folder, UseShellExecute = false });
            while (!File.Exists(Path.Combine(folder, "COM3")))
            {
                Thread.Sleep(50);
            }
            Environment.CurrentDirectory = folder;
        }

        /// <summary>Empties the stand-in's log; it appends, so later lines start the file again.</summary>
        public void clear_log()
        {
            File.WriteAllText(Path.Combine(folder, "adapter.log"), "");
        }

        /// <summary>Waits up to five seconds for the stand-in to log a line that starts with start.</summary>
        public string wait_for(string start)
        {
            string path = Path.Combine(folder, "adapter.log");
            for (int i = 0; i < 100; i++)
            {
                foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                {
                    if (line.StartsWith(start))
                    {
                        return line;
                    }
                }
                Thread.Sleep(50);
            }
            return null;
        }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
        }
    }
}
