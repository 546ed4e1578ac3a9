using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace DalleMex.Tests.Tools
{
    /// <summary>
    /// Runs the UnityPlayer as its own process, as one build of a preset, from Build/ in a fresh
    /// folder. The tools read their settings and write their results one folder above the data
    /// path, which is that fresh folder.
    /// </summary>
    internal static class ToolPlayer
    {
        public static string RepositoryRoot => FindRepositoryRoot();

        private static string FindRepositoryRoot([CallerFilePath] string sourceFile = "")
        {
            string dir = Path.GetDirectoryName(sourceFile);
            while (!File.Exists(Path.Combine(dir, "DalleMex.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        /// <summary>
        /// A fresh folder holding the inputs, with the player and its Resources (the preset
        /// written in) in Build/.
        /// </summary>
        public static string Prepare(string preset, IDictionary<string, string> inputFiles)
        {
            string folder = Directory.CreateTempSubdirectory("dallemex-tool").FullName;
            string build = Path.Combine(folder, "Build");
            Directory.CreateDirectory(build);
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
            {
                File.Copy(file, Path.Combine(build, Path.GetFileName(file)));
            }
            string resources = Path.Combine(RepositoryRoot, "001_DalleMex", "Resources");
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(build, "Resources", Path.GetRelativePath(resources, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(build, "Resources", "Configs", "Preset.txt"), preset);
            foreach (KeyValuePair<string, string> input in inputFiles)
            {
                File.WriteAllText(Path.Combine(folder, input.Key), input.Value);
            }
            return folder;
        }

        /// <summary>
        /// Runs the player prepared in that folder for at most that many frames; the arguments are
        /// files in the folder.
        /// </summary>
        public static (int ExitCode, string Output) Run(string folder, int frames, params string[] args)
        {
            string build = Path.Combine(folder, "Build");
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = build, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(build, "UnityPlayer.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(Path.Combine(folder, arg));
            }
            start.Environment["DALLEMEX_FRAMES"] = frames.ToString();
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + error.Result);
            }
        }
    }
}
