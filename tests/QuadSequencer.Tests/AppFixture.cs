using System;
using System.IO;
using Xunit;

namespace QuadSequencer.Tests
{
    /// <summary>
    /// Every test class joins this collection: its tests run one at a time, and the program's
    /// settings file goes to a folder of the run's own instead of the user's.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    public class AppFixture : IDisposable
    {
        readonly string Dir = Path.Combine(Path.GetTempPath(), "QuadSequencer.Tests." + Guid.NewGuid().ToString("N"));

        public AppFixture()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Dir);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
