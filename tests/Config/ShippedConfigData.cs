/*
 * Tests read Root, DatabaseName and TextTable, and reading Root runs the Python build through a
 * static Lazy, so every instance shares one folder and only the first read starts the script. The
 * constructor forces that read, so a failed build throws when the fixture is created. Lazy caches
 * the exception, and later instances then rethrow it without running the script again. The folder
 * is deleted only at process exit, and Dispose deletes nothing.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Tests.Config
{
    // The shipped config data, built once per test run by the project's own script
    // (002_NetClient/data/build_config_data.py) into a fresh data folder. Once for the run, not per
    // class: the game's config manager is a singleton that keeps the database it opened first.
    public sealed class ShippedConfigData : IDisposable
    {
        public const string Region = "EN";

        private static readonly Lazy<string> s_Root = new Lazy<string>(Build);

        public string Root => s_Root.Value;

        public ShippedConfigData()
        {
            _ = Root;
        }

        private static string Build()
        {
            string repo = AppContext.BaseDirectory;
            // Walks up from the test binary's folder until Game.sln is found; at the filesystem
            // root GetDirectoryName returns null, which ends the search with the exception.
            while (!File.Exists(Path.Combine(repo, "Game.sln")))
            {
                repo = Path.GetDirectoryName(repo) ?? throw new InvalidOperationException("Game.sln not found above the tests");
            }
            string root = Path.Combine(Path.GetTempPath(), "config-data-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo start = new ProcessStartInfo("python3")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(repo, "002_NetClient", "data", "build_config_data.py"));
            start.ArgumentList.Add("--out");
            start.ArgumentList.Add(root);
            start.ArgumentList.Add("--region");
            start.ArgumentList.Add(Region);
            using Process process = Process.Start(start);
            // On failure, stdout and stderr are joined into the exception message.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("build_config_data.py failed: " + output);
            }
            // The data must outlive every fixture, so it is removed only when the process exits;
            // an IOException there is swallowed and the folder is left behind.
            AppDomain.CurrentDomain.ProcessExit += (_, _) =>
            {
                try { Directory.Delete(root, true); } catch (IOException) { }
            };
            return root;
        }

        /// <summary>
        /// With Region "EN" this gives CatConfigData_EN.unity3d.
        /// </summary>
        public string DatabaseName => "CatConfigData_" + Region + ".unity3d";

        /// <summary>
        /// For example, a name "X" reads Root/Resources/X.txt; a missing file throws the usual
        /// File.ReadAllText IO exception.
        /// </summary>
        public string TextTable(string name) => File.ReadAllText(Path.Combine(Root, "Resources", name + ".txt"));

        public void Dispose()
        {
        }
    }
}
