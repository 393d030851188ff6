/*
 * Checks the launcher from outside. Each program of the build runs under mono, with
 * MONO_REGISTRY_PATH pointing at a new temporary folder, so Mono's file-based registry starts
 * empty for every test. Windows are found and driven with xdotool, and standard output is gathered
 * while the process runs so that WaitFor can poll it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using NUnit.Framework;

namespace PocketShield.Tests
{
    // Each start runs build/PocketShield.exe as a process, with a registry of its own.
    [TestFixture]
    public class LauncherTests
    {
        static readonly string Build = Path.GetDirectoryName(typeof(LauncherTests).Assembly.Location);
        string registry;

        [SetUp]
        public void FreshRegistry()
        {
            // A new GUID for each test keeps runs apart, and TearDown deletes the whole folder
            // with all its keys.
            registry = Path.Combine(Path.GetTempPath(), "pocketshield-" + Guid.NewGuid());
            Directory.CreateDirectory(registry);
        }

        [TearDown]
        public void RemoveRegistry()
        {
            Directory.Delete(registry, true);
        }

        Process Start(string program, StringBuilder output)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(Build, program));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = output != null;
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            Process process = Process.Start(info);
            if (output != null)
            {
                // The handler runs on a reader thread, hence the lock that Says also takes; when
                // output is null nothing is redirected.
                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
            }
            return process;
        }

        static string Xdotool(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process xdotool = Process.Start(info);
            // xdotool search prints one window id per line, so an empty answer means no window
            // matched.
            string answer = xdotool.StandardOutput.ReadToEnd().Trim();
            xdotool.WaitForExit();
            return answer;
        }

        static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 tries 200 ms apart, about 20 seconds; the check after the loop decides the
            // result.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(200);
            return condition();
        }

        static Func<bool> Says(StringBuilder output, string line)
        {
            return delegate { lock (output) return output.ToString().Contains(line); };
        }

        string Settings()
        {
            // Mono keeps each key's values in a values.xml inside that key's folder; until the key
            // is written the file is absent and this gives an empty string.
            string values = Path.Combine(registry, "LocalMachine/software/pocketshield/values.xml");
            return File.Exists(values) ? File.ReadAllText(values) : "";
        }

        [Test]
        public void FirstStartWelcomesAndStartsTheSettings()
        {
            Process launcher = Start("PocketShield.exe", null);
            string box = null;
            // With no settings stored, the launcher shows a box titled exactly PocketShield, and
            // Return answers it through the first id found.
            Assert.IsTrue(WaitFor(delegate { return (box = Xdotool("search --name ^PocketShield$")) != ""; }), "no welcome box");
            Xdotool("key --window " + box.Split('\n')[0] + " Return");
            Assert.IsTrue(launcher.WaitForExit(20000));
            Assert.IsTrue(WaitFor(delegate { return Settings().Contains("name=\"FirstTime\"\ntype=\"int\">0<"); }), Settings());
        }

        [Test]
        public void LaterStartLocks()
        {
            Start("pckshdControler.exe", null).WaitForExit();
            StringBuilder output = new StringBuilder();
            Start("PocketShield.exe", output);
            try
            {
                Assert.IsTrue(WaitFor(Says(output, "pckshd started: lock")), output.ToString());
            }
            finally
            {
                WaitFor(delegate { return Xdotool("search --name ^PShield$ windowkill") != ""; });
            }
        }

        [Test]
        public void StartWhileLockedTapsTheLockWindow()
        {
            StringBuilder output = new StringBuilder();
            Process locker = Start("pckshd.exe", output);
            try
            {
                Assert.IsTrue(WaitFor(delegate { return Xdotool("search --name ^PShield$") != ""; }), "no PShield window");
                Assert.IsTrue(Start("PocketShield.exe", null).WaitForExit(20000));
                Assert.IsTrue(WaitFor(Says(output, "tap at 1,0")), output.ToString());
                // No LocalMachine folder means the launcher wrote no key at all.
                Assert.IsFalse(Directory.Exists(Path.Combine(registry, "LocalMachine")), "the launcher went on past the lock window");
            }
            finally
            {
                locker.Kill();
            }
        }
    }
}
