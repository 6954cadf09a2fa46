using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    [Collection("Engine")]
    public class CatDebuggerTests : IDisposable
    {
        private readonly CoreDataRoot root = new CoreDataRoot();
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public CatDebuggerTests()
        {
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            CatDebugger.useLog = true;
            root.Dispose();
        }

        private string[] Lines()
        {
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The quality config logs a level it does not know through CatDebugger: the error reaches
        // the engine's log once the error switch (the key the debug panel sets) is on, and useLog
        // silences it again.
        [Fact]
        public void AGameErrorIsWrittenWhileTheErrorSwitchIsOn()
        {
            CQuality config = ScriptableObject.CreateInstance<CQuality>();

            Assert.Null(config.GetQualityData("Ultra"));
            Assert.Empty(Lines());

            LocalSave.SetBool("Render_Error", true);
            config.GetQualityData("Ultra");
            CatDebugger.useLog = false;
            config.GetQualityData("Ultra");

            Assert.Equal(new[] { "Error: 没有这个质量等级:Ultra" }, Lines());
        }

        // Each level has its own switch; arguments format the message, and text without arguments
        // is written as it is, braces and all.
        [Fact]
        public void LevelsHaveTheirOwnSwitchesAndArgumentsFormat()
        {
            LocalSave.SetBool("Render_Debug", true);
            CatDebugger.Log("file {0} failed, size {1}", "a.txt", 3);
            CatDebugger.LogWarning("not shown");
            CatDebugger.Log("{ kept as is }");

            Assert.Equal(new[] { "file a.txt failed, size 3", "{ kept as is }" }, Lines());
        }
    }
}
