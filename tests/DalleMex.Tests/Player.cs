using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace DalleMex.Tests
{
    /// <summary>
    /// The player as one build of a preset: a fresh folder holding the inputs, with a copy of the
    /// player and the game's Resources (the preset written in) in Build/. The tools read their
    /// settings and write their results one folder above the player's, in that fresh folder.
    /// </summary>
    public static class Player
    {
        public static string RepositoryRoot => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));

        private static string ThisFile([CallerFilePath] string path = "") => path;

        /// <summary>The game's Resources copied to that folder, with Configs/Preset.txt naming the preset.</summary>
        public static void CopyResources(string target, string preset)
        {
            string resources = Path.Combine(RepositoryRoot, "Resources");
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, Path.GetRelativePath(resources, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(target, "Configs", "Preset.txt"), preset);
        }

        public static string Prepare(string preset, IDictionary<string, string> inputFiles = null)
        {
            string folder = Directory.CreateTempSubdirectory("dallemex-player").FullName;
            string build = Path.Combine(folder, "Build");
            Directory.CreateDirectory(build);
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
            {
                File.Copy(file, Path.Combine(build, Path.GetFileName(file)));
            }
            CopyResources(Path.Combine(build, "Resources"), preset);
            foreach (KeyValuePair<string, string> input in inputFiles ?? new Dictionary<string, string>())
            {
                File.WriteAllText(Path.Combine(folder, input.Key), input.Value);
            }
            return folder;
        }

        /// <summary>
        /// Runs the prepared player for at most that many frames; a relative path among the
        /// arguments is a file of the folder.
        /// </summary>
        public static (int ExitCode, string Output) Run(string folder, int frames, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(folder, "Build", "UnityPlayer.dll"));
            foreach (string arg in args)
            {
                start.ArgumentList.Add(arg);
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
