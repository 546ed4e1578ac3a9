using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace DalleMex.Tests
{
    /// <summary>
    /// Runs the UnityPlayer as its own process, as one build of a preset: a copy of the player with
    /// the game's Resources beside it and Configs/Preset.txt naming the preset.
    /// </summary>
    public static class Player
    {
        public static string RepositoryRoot => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", ".."));

        private static string ThisFile([CallerFilePath] string path = "") => path;

        public static (int ExitCode, string Output) Run(string preset, int frames, params string[] args)
        {
            string dir = Directory.CreateTempSubdirectory("dallemex-player").FullName;
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            string resources = Path.Combine(RepositoryRoot, "001_DalleMex", "Resources");
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, "Resources", Path.GetRelativePath(resources, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            File.WriteAllText(Path.Combine(dir, "Resources", "Configs", "Preset.txt"), preset);

            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(dir, "UnityPlayer.dll"));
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
