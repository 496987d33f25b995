using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObtaRex.Tests
{
    /// <summary>
    /// A test that opens a database. System.Data.SQLite ships its native engine for Windows x86/x64
    /// and Linux x64 only, so on Linux on any other processor such a test is skipped.
    /// </summary>
    public sealed class DatabaseFactAttribute : FactAttribute
    {
        public DatabaseFactAttribute()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) && RuntimeInformation.ProcessArchitecture != Architecture.X64)
                Skip = "System.Data.SQLite has no native engine for Linux on " + RuntimeInformation.ProcessArchitecture;
        }
    }
}
