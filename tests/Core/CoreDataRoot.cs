using System;
using System.IO;

namespace Tests.Core
{
    // Points the engine's data folder (persistent data, PlayerPrefs) at a fresh temp folder for one
    // test class and puts the old one back afterwards.
    public sealed class CoreDataRoot : IDisposable
    {
        private readonly string previous;
        public readonly string Folder;

        public CoreDataRoot()
        {
            previous = UnityEngine.Engine.DataRoot;
            Folder = Path.Combine(Path.GetTempPath(), "CoreTests_" + Guid.NewGuid().ToString("N"));
            UnityEngine.Engine.DataRoot = Folder;
        }

        public void Dispose()
        {
            UnityEngine.Engine.DataRoot = previous;
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
