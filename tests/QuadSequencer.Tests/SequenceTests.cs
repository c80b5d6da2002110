/*
 * Checks how a QHVS program is walked and checked: Restart, then NextStep until it returns null,
 * gives each step with its index, taking the repeat jumps named by RepeatTargetName and counted by
 * RepeatCount. ProgramRunTime, ProgramValid with each step's Errors, and a save and load through
 * ProgramEditor carrying Sim430 hardware settings are tested as well.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class SequenceTests
    {
        static QHVS.ProgramStep Step(string name, double duration, string target = null, int count = 0)
        {
            return new QHVS.ProgramStep { Name = name, Duration = duration, RepeatTargetName = target, RepeatCount = count };
        }

        /// <summary>
        /// Lists each step run as its name followed by the index NextStep gave, such as "B1".
        /// </summary>
        static List<string> RunOrder(QHVS q)
        {
            var order = new List<string>();
            q.Restart();
            QHVS.ProgramStep step;
            while ((step = q.NextStep(out int n)) != null)
                order.Add(step.Name + n);
            return order;
        }

        [Fact]
        public void InnerJumpRepeatsOnEveryPassOfTheOuterOne()
        {
            var q = new QHVS();
            q.Program.AddRange(new[] { Step("A", 1), Step("B", 1), Step("C", 1, "B", 1), Step("D", 1, "A", 1), Step("E", 1) });

            // C jumps back to B once and D back to A once; on D's second pass the inner jump to B
            // is taken again: A0 B1 C2 B1 C2 D3, then A0 B1 C2 B1 C2 D3, then E4.
            Assert.Equal(new[] { "A0", "B1", "C2", "B1", "C2", "D3", "A0", "B1", "C2", "B1", "C2", "D3", "E4" }, RunOrder(q));
            // Past the end NextStep still returns null.
            Assert.Null(q.NextStep(out _));
        }

        [Fact]
        public void RunTimeCountsRepeatsAndLeavesARunInPlace()
        {
            var q = new QHVS();
            q.Program.AddRange(new[] { Step("A", 1.5), Step("B", 0.5, "A", 2), Step("C", 3) });
            q.Restart();
            q.NextStep(out _);
            q.NextStep(out _);

            // A and B run three times, once plus two repeats: (1.5 + 0.5) × 3 = 6, plus 3 for C,
            // gives 9.
            Assert.Equal(9.0, q.ProgramRunTime());
            // ProgramRunTime must not disturb a run begun with two NextStep calls: B's countdown
            // stays 2 and the next step is still A at index 0.
            Assert.Equal(2, q.Program[1].RepeatCountdown);
            Assert.Same(q.Program[0], q.NextStep(out int n));
            Assert.Equal(0, n);
        }

        [Fact]
        public void CheckFindsEachFault()
        {
            var q = new QHVS();
            q.Program.AddRange(new[] { Step("A", 0.05), Step("A", 1), Step("B", 1, "C", 1), Step("C", 1, "A", 0), Step("", 1), Step("", 1) });

            Assert.False(q.ProgramValid());
            var errors = q.Program.Select(s => string.Join(",", s.Errors.Select(e => e.ErrorColumn))).ToArray();
            // One fault per step: 0.05 is too short a duration, "A" a repeated name, C a target
            // after its own step, and 0 a count with a target; the two empty names are not
            // faulted.
            Assert.Equal(new[] { "Duration", "Name", "Target", "Count", "", "" }, errors);

            q.Program[0].Duration = 0.1;
            q.Program[1].Name = "A2";
            q.Program[2].RepeatTargetName = "B";
            q.Program[3].RepeatCount = 1;
            // 0.1 is accepted, and a step may name itself as its target.
            Assert.True(q.ProgramValid());
        }

        [Fact]
        public void SavedSequenceOpensAgainWithItsHardwareSettings()
        {
            string file = Path.GetTempFileName();
            using (var parent = new Form())
            {
                parent.Show();
                var q = new QHVS();
                q.Program.Add(Step("Ramp", 1.5));
                q.Program.Add(Step("Hold", 2, "Ramp", 3));
                q.Program[0].WaitForTrigger = true;
                q.Program[0].State.Output[0] = QHVS.Mode.ApplyV;
                q.Program[0].State.Voltage[0] = -1200;
                q.Program[0].State.Output[3] = QHVS.Mode.MeasureV;
                q.Program[1].State.Output[1] = QHVS.Mode.Ground;
                q.Program[1].State.Digital[2] = QHVS.IO.LowClosed;

                var saver = new ProgramEditor();
                var device = new Sim430(parent);
                device.HWSettings.DigitalTTL = true;
                device.HWSettings.CurrentRangeIndex[2] = 2;
                saver.SetDevice(device);
                saver.NewData(q);
                saver.SaveTo(file);

                var opener = new ProgramEditor();
                var device2 = new Sim430(parent);
                opener.SetDevice(device2);
                // Loading also sets device2's hardware settings from the file.
                opener.LoadFrom(file, true);

                Assert.Equal(file, opener.CurrentFilename);
                Assert.True(device2.HWSettings.DigitalTTL);
                Assert.Equal(new[] { 0, 0, 2, 0 }, device2.HWSettings.CurrentRangeIndex);
                Assert.Equal(2, opener.Data.Program.Count);
                for (int i = 0; i < 2; i++)
                {
                    QHVS.ProgramStep a = q.Program[i], b = opener.Data.Program[i];
                    // A null target and an empty one are taken as the same.
                    Assert.Equal(new object[] { a.Name, a.Duration, a.WaitForTrigger, a.RepeatTargetName ?? "", a.RepeatCount },
                        new object[] { b.Name, b.Duration, b.WaitForTrigger, b.RepeatTargetName ?? "", b.RepeatCount });
                    Assert.True(a.State.SameAs(b.State));
                }
            }
            File.Delete(file);
        }
    }
}
