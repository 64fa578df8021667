using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

// The tests drive windows on one X display: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThinkBoard.Tests
{
    /// <summary>
    /// A program a test started, with its stdout and stderr collected; ended when the test ends.
    /// </summary>
    sealed class Running : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public Running(string file, string arguments, IDictionary<string, string> environment)
        {
            var info = new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            foreach (var pair in environment)
            {
                info.EnvironmentVariables[pair.Key] = pair.Value;
            }
            process = new Process { StartInfo = info };
            DataReceivedEventHandler collect = (sender, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
            process.OutputDataReceived += collect;
            process.ErrorDataReceived += collect;
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output { get { lock (output) return output.ToString(); } }

        public int ExitCode => process.ExitCode;

        /// <summary>The rest of the first output line that starts with the prefix, or null when none comes.</summary>
        public string WaitLine(string prefix)
        {
            string found = null;
            Until(() => (found = Output.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(prefix))) != null);
            return found?.Substring(prefix.Length).Trim();
        }

        /// <summary>A line on stdin; the stand-in app, which shares TBExec's stdin, ends on it.</summary>
        public void SendLine()
        {
            process.StandardInput.WriteLine();
            process.StandardInput.Flush();
        }

        public bool WaitExit()
        {
            if (!process.WaitForExit(30000))
            {
                return false;
            }
            process.WaitForExit();
            return true;
        }

        public void Dispose()
        {
            try { process.StandardInput.Close(); } catch (Exception) { }
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (Exception) when (process.HasExited)
            {
                // It ended on its own between the check and the kill (the stand-in app ends when its stdin closes).
            }
            process.WaitForExit(5000);
        }

        public static bool Until(Func<bool> condition)
        {
            for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 30000; Thread.Sleep(100))
            {
                if (condition())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// The X display of DISPLAY, seen and typed on through xdotool.
    /// </summary>
    static class Screen
    {
        public static bool Shown(string namePattern) => Xdotool($"search --onlyvisible --name '{namePattern}'") == 0;

        /// <summary>Waits until a window whose name matches is shown, and lets it take the focus.</summary>
        /// <remarks>
        /// One xdotool waits on one connection (--sync) instead of one xdotool per poll: Xvfb may drop a client
        /// that connects just as another disconnects, and the program waited for is connecting meanwhile.
        /// </remarks>
        public static void WaitWindow(string namePattern)
        {
            Assert.True(Xdotool($"search --sync --onlyvisible --name '{namePattern}'") == 0, "no window " + namePattern);
            Thread.Sleep(500);
        }

        public static void Key(string keys) => Xdotool("key " + keys);

        public static void Type(string text) => Xdotool($"type '{text}'");

        /// <summary>Runs xdotool; again when Xvfb dropped its connection, as it may when another client has just disconnected.</summary>
        static int Xdotool(string arguments)
        {
            for (int attempt = 1; ; attempt++)
            {
                using (var xdotool = new Running("xdotool", arguments, new Dictionary<string, string>()))
                {
                    if (!xdotool.WaitExit())
                    {
                        return -1;
                    }
                    if (xdotool.ExitCode != 0 && xdotool.Output.Contains("Can't open display") && attempt < 5)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    return xdotool.ExitCode;
                }
            }
        }
    }

    /// <summary>
    /// A test's own HOME, registry folder and install folder with the stand-ins of stubs/ (setup.sh).
    /// </summary>
    sealed class Sandbox : IDisposable
    {
        public static readonly string Root = FindRoot();
        // tests/ThinkBoard.Tests/bin/<Configuration>/net48/
        static readonly string configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "tb-test-" + Guid.NewGuid().ToString("N"));
        public string Home => Path.Combine(Dir, "home");
        public string Install => Path.Combine(Dir, "install");
        public string Ini => Path.Combine(Install, "sData", "OCS.ini");
        /// <summary>Registry folder TBExec runs with; setup.sh writes the install entry into Dir/registry.</summary>
        public string Registry;
        readonly List<Running> started = new List<Running>();

        public Sandbox()
        {
            Registry = Path.Combine(Dir, "registry");
            Directory.CreateDirectory(Home);
            var setup = Start(Path.Combine(Root, "stubs", "setup.sh"), "");
            Assert.True(setup.WaitExit() && setup.ExitCode == 0, setup.Output);
        }

        public static string Built(string part, string exe) => Path.Combine(Root, part, "src", "bin", configuration, "net48", exe);

        public Running Start(string file, string arguments)
        {
            var running = new Running(file, arguments, new Dictionary<string, string>
            {
                { "HOME", Home },
                { "MONO_IOMAP", "all" },
                { "TB_INSTALL", Install },
                { "TB_REGISTRY", Registry },
                { "TBEXEC", Built("001_TBExec", "TBExec.exe") },
            });
            started.Add(running);
            return running;
        }

        public Running TBExec(string arguments) => Start(Path.Combine(Root, "stubs", "tbexec"), arguments);

        public Running Mono(string exe) => Start("mono", "'" + exe + "'");

        public void Dispose()
        {
            started.ForEach(running => running.Dispose());
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "ThinkBoard.sln")))
            {
                dir = dir.Parent;
            }
            return dir.FullName;
        }
    }
}
