/*
 * Checks that settings saved from Program.Settings come back through Settings.Load, that a new
 * HardwareSettings takes its values from Program.Settings, and how RecentFiles orders and limits
 * its list.
 */
using System.Drawing;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        [Fact]
        public void SavedPlaceAndHardwareComeBackAtTheNextStart()
        {
            var s = Program.Settings;
            var before = new QHVS.HardwareSettings();
            try
            {
                s.WindowLocation = new Point(40, 50);
                s.WindowSize = new Size(700, 500);
                s.WindowState = FormWindowState.Maximized;
                s.LocationAndSizeValid = true;
                var hws = new QHVS.HardwareSettings { LinearPlate = true, DisarmAtEnd = true, CurrentRangeIndex = new[] { 1, 0, 2, 1 } };
                s.UpdateFrom(hws);
                s.Save();

                var loaded = Settings.Load();
                Assert.Equal(new Rectangle(40, 50, 700, 500), new Rectangle(loaded.WindowLocation, loaded.WindowSize));
                Assert.Equal(FormWindowState.Maximized, loaded.WindowState);
                Assert.True(loaded.LocationAndSizeValid);

                // A new HardwareSettings reads its values from Program.Settings, so swapping in
                // the loaded copy shows the hardware values were saved.
                Program.Settings = loaded;
                var next = new QHVS.HardwareSettings();
                Assert.True(next.LinearPlate && next.DisarmAtEnd && !next.DigitalTTL);
                Assert.Equal(new[] { 1, 0, 2, 1 }, next.CurrentRangeIndex);
            }
            finally
            {
                // Puts back the first settings object and the hardware values it gave at the
                // start, so later tests begin as before.
                Program.Settings = s;
                s.UpdateFrom(before);
            }
        }

        [Fact]
        public void RecentFilesKeepsNewestFirstWithoutRepeatsUpToEight()
        {
            var recent = new RecentFiles();
            recent.List.Clear();
            for (int i = 0; i < 10; i++)
                recent.Add("/tmp/f" + i + ".qseq");
            recent.Add("/tmp/f5.qseq");

            // f5 moves to the front instead of being listed twice, and only eight are kept, so f0
            // and f1 drop off; f[6] is the digit after "/tmp/f".
            Assert.Equal(new[] { 5, 9, 8, 7, 6, 4, 3, 2 }, recent.List.ConvertAll(f => f[6] - '0'));
            recent.List.Clear();
        }
    }
}
