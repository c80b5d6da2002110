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

    public class AppFixture
    {
        public AppFixture()
        {
            string dir = Path.Combine(Path.GetTempPath(), "QuadSequencer.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        }
    }
}
