/*
 * Extracts UpdateFile.zip from the program's own directory over the existing files, then starts
 * PishroHesab.exe from that directory; nothing happens when the archive is absent.
 */
using Ionic.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
namespace Updater
{
    class Program
    {
        static void Main(string[] args)
        {
            //******************** Run When Actualize Has Completed ********************//
            string directory = AppDomain.CurrentDomain.BaseDirectory;
            var zipPath = Path.Combine(directory, "UpdateFile.zip");
            if (File.Exists(zipPath))
            {
                Console.WriteLine("Extract Files ...");
                Thread.Sleep(2000);

                if (File.Exists(zipPath))
                {
                    string baseFull = Path.GetFullPath(directory);
                    // The trailing separator stops a sibling folder from matching the prefix, e.g.
                    // base C:\App\ rejects C:\AppOld\x.dll.
                    if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        baseFull += Path.DirectorySeparatorChar;
                    using (ZipFile zip = ZipFile.Read(zipPath))
                        foreach (ZipEntry e in zip)
                        {
                            string target = Path.GetFullPath(Path.Combine(baseFull, e.FileName));
                            // Entries whose full path falls outside the base are skipped, e.g.
                            // ../x.dll resolves to the parent folder.
                            if (!target.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                                continue;
                            e.Extract(directory, ExtractExistingFileAction.OverwriteSilently);
                        }
                }
                // The program still starts if the archive vanished during the wait and nothing was
                // extracted.
                var exePath = Path.Combine(directory, "PishroHesab.exe");
                Process.Start(exePath);
            }
        }
    }
}
