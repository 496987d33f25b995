/*
 * Runs the built Updater in a temporary copy of its output, with an UpdateFile.zip beside it. The
 * archive holds a top-level file, a file in a subfolder and an entry that climbs out with "..".
 * The first two must land inside the app folder and the third nowhere. A shell script under the
 * main program's name records that it was started. Setting its Unix file mode ties the test to a
 * Unix system.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

namespace ObtaRex.Tests
{
    public class UpdaterTests
    {
        // The updater's own build output: <root>/Updater/bin/<Configuration>/net10.0, found from
        // this assembly's <root>/tests/bin/<Configuration>/<framework>.
        private static string UpdaterOutput()
        {
            var testDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = testDir.Parent.Name;
            // For <root>/tests/bin/Release/net10.0, Parent.Name is Release, and four steps up is
            // <root>.
            var root = testDir.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(root, "Updater", "bin", configuration, "net10.0");
        }

        [Fact]
        public void Updater_ExtractsInsideItsFolderOnly_ThenStartsTheMainProgram()
        {
            // The app folder sits inside a temporary parent. An entry that escaped through ".."
            // would appear in that parent, which must hold only app.
            var parent = Directory.CreateTempSubdirectory("updater-test-").FullName;
            var appDir = Directory.CreateDirectory(Path.Combine(parent, "app")).FullName;
            try
            {
                foreach (var file in Directory.GetFiles(UpdaterOutput()))
                    File.Copy(file, Path.Combine(appDir, Path.GetFileName(file)));

                using (var zip = ZipFile.Open(Path.Combine(appDir, "UpdateFile.zip"), ZipArchiveMode.Create))
                {
                    foreach (var (name, text) in new[] { ("top.txt", "top"), ("sub/inner.txt", "inner"), ("../escaped.txt", "escaped") })
                        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                            writer.Write(text);
                }

                var mainProgram = Path.Combine(appDir, "PishroHesab.exe");
                File.WriteAllText(mainProgram, "#!/bin/sh\necho started > \"$(dirname \"$0\")/started.txt\"\n");
                File.SetUnixFileMode(mainProgram, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

                // DOTNET_HOST_PATH names the dotnet host when the tests run under the SDK;
                // otherwise dotnet is looked up on the PATH.
                var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "Updater.dll")
                {
                    WorkingDirectory = appDir,
                    RedirectStandardOutput = true
                };
                using (var updater = Process.Start(start))
                {
                    // Standard output is read to its end before waiting, so a full pipe cannot
                    // stall the updater.
                    updater.StandardOutput.ReadToEnd();
                    Assert.True(updater.WaitForExit(60000));
                    Assert.Equal(0, updater.ExitCode);
                }

                Assert.Equal("top", File.ReadAllText(Path.Combine(appDir, "top.txt")));
                Assert.Equal("inner", File.ReadAllText(Path.Combine(appDir, "sub", "inner.txt")));
                Assert.False(File.Exists(Path.Combine(parent, "escaped.txt")));
                Assert.Single(Directory.GetFileSystemEntries(parent));

                var mark = Path.Combine(appDir, "started.txt");
                // The main program may start after the updater exits, so the test polls up to 100
                // times at 100 ms each, ten seconds in all.
                for (int i = 0; i < 100 && !File.Exists(mark); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(mark), "the main program was not started");
            }
            finally
            {
                Directory.Delete(parent, true);
            }
        }
    }
}
