using System;
using System.IO;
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

        // Each level writes only while its switch (the keys the debug panel sets) is on, and
        // useLog silences all of them; arguments format the message.
        [Fact]
        public void EachLevelWritesOnlyWhileItsSwitchIsOn()
        {
            CatDebugger.LogError("file {0} failed", "a.txt");
            Assert.Equal(string.Empty, output.ToString());

            LocalSave.SetBool("Render_Error", true);
            CatDebugger.LogError("file {0} failed", "a.txt");
            CatDebugger.LogWarning("not shown");
            CatDebugger.LogError("{ kept as is }");
            CatDebugger.useLog = false;
            CatDebugger.LogError("silenced");
            CatDebugger.LogException(new InvalidOperationException("silenced too"));

            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "Error: file a.txt failed", "Error: { kept as is }" }, lines);
        }
    }
}
