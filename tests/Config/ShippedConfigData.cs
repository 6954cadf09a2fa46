using System;
using System.Diagnostics;
using System.IO;

namespace Tests.Config
{
    // The shipped config data, built once per test class by the project's own script
    // (002_NetClient/data/build_config_data.py) into a fresh data folder.
    public sealed class ShippedConfigData : IDisposable
    {
        public const string Region = "EN";

        public string Root { get; }

        public ShippedConfigData()
        {
            string repo = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "Game.sln")))
            {
                repo = Path.GetDirectoryName(repo) ?? throw new InvalidOperationException("Game.sln not found above the tests");
            }
            Root = Path.Combine(Path.GetTempPath(), "config-data-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo start = new ProcessStartInfo("python3")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(repo, "002_NetClient", "data", "build_config_data.py"));
            start.ArgumentList.Add("--out");
            start.ArgumentList.Add(Root);
            start.ArgumentList.Add("--region");
            start.ArgumentList.Add(Region);
            using Process process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException("build_config_data.py failed: " + output);
            }
        }

        public string DatabaseName => "CatConfigData_" + Region + ".unity3d";

        public string TextTable(string name) => File.ReadAllText(Path.Combine(Root, "Resources", name + ".txt"));

        public void Dispose()
        {
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
