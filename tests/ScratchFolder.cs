using System;
using System.IO;
using Xunit;

// The simulator's files and HexToBin's ..\..\..\..\ paths are relative to the current folder,
// which is one for the whole process: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    // Each test runs in a new scratch folder four levels below a root holding Upgrade_CSharp_DataFiles.
    public class ScratchFolder : IDisposable
    {
        private readonly string OldDirectory = Environment.CurrentDirectory;
        protected readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ScratchFolder()
        {
            string tWork = Path.Combine(Root, "a", "b", "c", "d");
            Directory.CreateDirectory(tWork);
            Directory.CreateDirectory(Path.Combine(Root, "Upgrade_CSharp_DataFiles"));
            Environment.CurrentDirectory = tWork;
        }

        // A file shipped beside the tests (the sample hex, the simulated device's database).
        protected static string Shipped(string tName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, tName);
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = OldDirectory;
            Directory.Delete(Root, true);
        }
    }
}
