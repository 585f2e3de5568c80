/*
 * Runs the built program as separate processes and judges it by what it prints, its exit code and
 * the files it writes. Each test copies the build into its own fresh temporary folder, so the Logs
 * folder and lock file of one run never mix with another's. The helpers start processes in that
 * folder with redirected input and output, and poll log files that may still be growing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Sollenix.Commons.Utils;
using Xunit;

namespace JalroNor.Tests
{
    /// <summary>
    /// Runs the built program under mono, as a user starts it, from a copy in a temporary folder.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void ConsoleModeRunsUntilExactlyCloseAndLogsTheStart()
        {
            string folder = CopyBuild();
            Process process = Start(folder, "mono", "JalroNor.exe -console");
            // Reading both lines first makes sure the program has started before any command is
            // written.
            Assert.Equal("Starting service in console mode ...", process.StandardOutput.ReadLine());
            Assert.Equal("Running...", process.StandardOutput.ReadLine());

            // Capitalised Close must not end the program; only the exact word close does, so the
            // process must still be alive after half a second.
            process.StandardInput.WriteLine("Close");
            Assert.False(process.WaitForExit(500));
            process.StandardInput.WriteLine("close");

            // ReadToEnd returns only once the program closes its output, so this also waits for
            // both stop messages, which end in \n.
            Assert.Equal("Stopping service...\nService has been stopped.\n", process.StandardOutput.ReadToEnd());
            Assert.True(process.WaitForExit(10000));
            Assert.Equal(0, process.ExitCode);
            // Each phase timing and the engine's start and stop must appear in some file under
            // Logs in the copied folder.
            foreach (string entry in new[] { "BaseInit took", "Server engine started", "Server engine stopped", "SelectWorkingType took" })
            {
                Assert.True(LogContains(folder, entry), entry);
            }
        }

        [Fact]
        public void ServiceModeStartsUnderMonoServiceAndStopsOnTerm()
        {
            string folder = CopyBuild();
            string lockFile = Path.Combine(folder, "lock");
            // mono-service itself must return within ten seconds while the service keeps running;
            // -l names the file that receives the process id and -d makes the copy its working
            // folder.
            Assert.True(Process.Start("mono-service", "-l:" + lockFile + " -d:" + folder + " JalroNor.exe").WaitForExit(10000));
            Assert.True(SpinWait.SpinUntil(() => LogContains(folder, "Sollenix Service is started"), 5000));

            // mono-service catches TERM only after OnStart has returned; a TERM sent before then
            // kills the process outright. SIGTERM is bit 0x4000 of the caught signals in /proc.
            string pid = File.ReadAllText(lockFile).Trim();
            // Substring(7) strips the seven characters of SigCgt: and the rest is read as a
            // hexadecimal mask.
            Assert.True(SpinWait.SpinUntil(() => (Convert.ToUInt64(File.ReadLines("/proc/" + pid + "/status")
                .First(line => line.StartsWith("SigCgt:")).Substring(7).Trim(), 16) & 0x4000) != 0, 5000));
            Process.Start("kill", "-TERM " + pid).WaitForExit();

            // First the exit entry must be logged, then the process entry in /proc must vanish,
            // each within five seconds.
            Assert.True(SpinWait.SpinUntil(() => LogContains(folder, "Exiting Sollenix Windows service"), 5000));
            Assert.True(SpinWait.SpinUntil(() => !Directory.Exists("/proc/" + pid), 5000));
        }

        [Fact]
        public void InstallutilFindsAndRunsTheProjectInstaller()
        {
            string folder = CopyBuild();
            // Installing must reach the committed step and uninstalling the after-uninstall step,
            // as seen in installutil's output; RunToEnd also requires exit code zero.
            Assert.Contains("OnCommitted", RunToEnd(folder, "/usr/lib/mono/4.5/installutil.exe JalroNor.exe"));
            Assert.Contains("OnAfterUninstall", RunToEnd(folder, "/usr/lib/mono/4.5/installutil.exe /u JalroNor.exe"));
        }

        /// <summary>
        /// The build folder is the one holding Logger's assembly; the pattern copies the executable
        /// and every file whose name starts with it.
        /// </summary>
        private static string CopyBuild()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string build = Path.GetDirectoryName(typeof(Logger).Assembly.Location);
            foreach (string file in Directory.GetFiles(build, "JalroNor.exe*"))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            }
            return folder;
        }

        private static Process Start(string folder, string fileName, string arguments)
        {
            // Shell execution is off because redirected streams are only allowed without it.
            var info = new ProcessStartInfo(fileName, arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            return Process.Start(info);
        }

        private static string RunToEnd(string folder, string arguments)
        {
            Process process = Start(folder, "mono", arguments);
            // Output is read to its end before waiting, so a full output pipe cannot block the
            // child while the test waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        private static bool LogContains(string folder, string text)
        {
            try
            {
                return Directory.GetFiles(Path.Combine(folder, "Logs")).Any(file =>
                {
                    // FileShare.ReadWrite lets the file be read while the program may still have
                    // it open for writing.
                    using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        return reader.ReadToEnd().Contains(text);
                    }
                });
            }
            catch (IOException)
            {
                // A missing Logs folder throws DirectoryNotFoundException, which is an
                // IOException, so the check answers false and SpinUntil callers simply poll again.
                return false;
            }
        }
    }
}
