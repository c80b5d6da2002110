/*
 * Windows Forms tests for the Chart window and the HardwareSetup dialog. The charts are fed by a
 * device stub whose members do nothing, so the only data that reaches a chart is the Readings a
 * test sets. The log test hands the log's file mode, header flag and run number from one chart to
 * the next. The dialog test opens the dialog again for each round on the same HardwareSettings, so
 * each round sees what the round before it wrote back.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class ChartAndDialogTests
    {
        /// <summary>
        /// Every override is empty and Open reports success, so NewStatus only sees the Readings
        /// the test sets.
        /// </summary>
        class TestDevice : I430
        {
            public override bool Open() { return true; }
            public override void Prepare(QHVS.State state) { }
            public override void Do() { }
            public override void Apply(QHVS.HardwareSettings hws) { }
            public override void Disarm() { }
            public override void Disconnect() { }
            public override void TimerTick() { }
        }

        [Fact]
        public void LogContinuesAcrossChartsAsForm1ChainsThem()
        {
            string file = Path.GetTempFileName();
            var device = new TestDevice();
            device.Readings[0].Voltage = 1500;
            device.Readings[3].Current = 0.25;
            // Starting values for a new log: create the file, write a header, begin at run 1.
            FileMode mode = FileMode.Create;
            bool header = true;
            int runN = 1;
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, a culture-dependent 0.25 would come out as "0,25" and add a field; the
            // asserts below expect 10 fields and "0.25".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                for (int chartN = 1; chartN <= 2; chartN++)
                {
                    var chart = new Chart();
                    // The tests expect false when the file can be opened; the third test expects
                    // true for a path that cannot be opened.
                    Assert.False(chart.SetOpenLog(file, mode, header, runN));
                    chart.Show();
                    // The first chart takes two statuses and the second takes one, so there are
                    // three data rows in all.
                    chart.NewStatus(device);
                    if (chartN == 1)
                        chart.NewStatus(device);
                    // The log state is read back after use and handed to the next chart.
                    runN = chart.GetLogRunN();
                    mode = chart.GetLogFileMode();
                    header = chart.GetLogHeader();
                    chart.Close();
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            string[] lines = File.ReadAllLines(file);
            // One header and three rows: the second chart is handed header false and so does not
            // write a second header.
            Assert.Equal(4, lines.Length);
            Assert.Equal("Run,Time,V1,V2,V3,V4,I1,I2,I3,I4", lines[0]);
            // The first column is the run number: 1 for both rows of the first chart and 2 for the
            // row of the second.
            Assert.StartsWith("1,", lines[1]);
            Assert.StartsWith("1,", lines[2]);
            Assert.StartsWith("2,", lines[3]);
            string[] row = lines[3].Split(',');
            Assert.Equal(10, row.Length);
            // row[2] is V1 (Readings[0]) and row[9] is I4 (Readings[3]).
            Assert.Equal("1500", row[2]);
            Assert.Equal("0.25", row[9]);
            // After two charts the run number has reached 3.
            Assert.Equal(3, runN);
            File.Delete(file);
        }

        [Fact]
        public void ChartPlotsTheReadings()
        {
            var device = new TestDevice();
            device.Readings[0].Voltage = 1500;
            using (var chart = new Chart())
            using (var bitmap = new Bitmap(chart.Width, chart.Height))
            {
                chart.Show();
                chart.NewStatus(device);
                // The pause makes the second status come later in time than the first.
                Thread.Sleep(20);
                chart.NewStatus(device);
                chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                int count = 0;
                // Counts LightBlue pixels in the upper half of the chart, below the top 20 rows;
                // one is enough to show that readings were drawn there.
                for (int y = 20; y < chart.ClientSize.Height / 2; y++)
                    for (int x = 0; x < chart.ClientSize.Width; x++)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.LightBlue.ToArgb())
                            count++;
                Assert.True(count > 0);
            }
        }

        [Fact]
        public void SetOpenLogFailsOnlyOnAPathThatCanNotBeOpened()
        {
            // A random folder name under temp that does not exist, so the file cannot be created.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "log.csv");
            using (var chart = new Chart())
                Assert.True(chart.SetOpenLog(file, FileMode.Create, true, 1));
            using (var chart = new Chart())
            {
                // A null path returns false, and a later status leaves the run number at 1.
                Assert.False(chart.SetOpenLog(null, FileMode.Create, true, 1));
                chart.NewStatus(new TestDevice());
                Assert.Equal(1, chart.GetLogRunN());
            }
        }

        [Fact]
        public void HardwareSetupOkWritesBackAndCancelDoesNot()
        {
            // One check box on per round shows that each one reads and writes its own setting;
            // the last round sets them all off and cancels.
            string[] names = { "cbDigitalTTL", "cbFrontPanelLights", "cbLinearPlate", "cbFloatAndOpenAtEnd", "cbDisarmAtEnd" };
            // Round 0 expects every box to be off, which holds while the settings are still at
            // their defaults.
            var hws = new QHVS.HardwareSettings();
            for (int round = 0; round <= names.Length; round++)
            {
                // Rounds 0 to 4 turn on box n = round and press OK; round 5 turns every box off
                // and presses Cancel.
                bool ok = round < names.Length;
                using (var form = new HardwareSetup(hws))
                {
                    form.Show();
                    for (int n = 0; n < names.Length; n++)
                    {
                        var cb = (CheckBox)form.Controls.Find(names[n], true)[0];
                        // Only the box turned on in the round before is checked, which shows that
                        // OK wrote it into hws and the new dialog read it back.
                        Assert.Equal(n == round - 1, cb.Checked);
                        cb.Checked = n == round;
                    }
                    ((ComboBox)form.Controls.Find("cbRange3", true)[0]).SelectedIndex = ok ? 2 : 0;
                    ((Button)form.Controls.Find(ok ? "bnOK" : "bnCancel", true)[0]).PerformClick();
                }
            }
            // After Cancel, hws still holds round 4's result: DisarmAtEnd on and output 3 at range
            // index 2.
            Assert.True(hws.DisarmAtEnd);
            Assert.Equal(new[] { 0, 0, 2, 0 }, hws.CurrentRangeIndex);
        }
    }
}
