/*
 * Tests the Sim430 device simulator, whose window becomes Parent's first owned form once opened.
 * Its controls are found by name and set as a user would, and TimerTick is called to advance it,
 * so readings, arming and the trigger are checked after ticks. Prepare takes a state and Do
 * applies it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class SimulatorTests : IDisposable
    {
        readonly Form Parent = new Form();
        /// <summary>
        /// Collects each value passed to OnArmedChanged, in order.
        /// </summary>
        readonly List<bool> ArmedChanges = new List<bool>();

        /// <summary>
        /// Joined as Form1 joins it: the parent shown first, the handlers assigned, then Open.
        /// </summary>
        Sim430 Start()
        {
            Parent.Show();
            var sim = new Sim430(Parent) { OnUpdatedEvent = (s, st, r) => { }, OnArmedChanged = ArmedChanges.Add };
            sim.Open();
            return sim;
        }

        T Find<T>(string name) where T : Control
        {
            return (T)Parent.OwnedForms[0].Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            // Mono does not close or dispose owned forms with their owner.
            foreach (var f in Parent.OwnedForms)
                f.Dispose();
            Parent.Dispose();
        }

        [Fact]
        public void DeviceSelectOffersThePortsAndTheSimulator()
        {
            using (var ds = new DeviceSelect())
            {
                var cb = (ComboBox)ds.Controls.Find("cbDevice", true)[0];
                // The list holds one entry per serial port plus the simulator last; choosing the
                // simulator gives no port, and the dialog is needed only when a port exists.
                Assert.Equal(SerialPort.GetPortNames().Length > 0, ds.NeedToShowDialog);
                Assert.Equal(SerialPort.GetPortNames().Length + 1, cb.Items.Count);
                cb.SelectedIndex = cb.Items.Count - 1;
                Assert.Null(ds.SelectedPort);
            }
        }

        [Fact]
        public void DoChangesStateAndReadings()
        {
            var sim = Start();
            var state = new QHVS.State();
            state.Output[1] = QHVS.Mode.ApplyV;
            state.Voltage[1] = 1500;
            state.Digital[1] = QHVS.IO.LowClosed;
            state.Voltage[2] = 900;

            sim.Prepare(state);
            sim.TimerTick();
            // Prepare alone changes nothing that is read.
            Assert.Equal(0, sim.Readings[1].Voltage);

            sim.Do();
            state.Voltage[1] = 2000;
            Find<NumericUpDown>("nudLoad2").Value = 300;
            sim.TimerTick();
            Assert.Equal(QHVS.IO.LowClosed, sim.State.Digital[1]);
            Assert.Equal(1500, sim.Readings[1].Voltage);
            // 1500 V over the 300 load set for index 1 gives 5.0; the later change to 2000 is not
            // taken, as Do came before it.
            Assert.Equal(5.0, sim.Readings[1].Current, 6);
            // Index 2 was given 900 but its output mode left at the default, so it reads nothing.
            Assert.Equal(0, sim.Readings[2].Voltage);
            Assert.Equal(0.0, sim.Readings[2].Current);
        }

        [Fact]
        public void ArmingNeedsTheInterlockAndDisarmIsReported()
        {
            var sim = Start();
            var interlock = Find<CheckBox>("cbInterlock");
            var armed = Find<CheckBox>("cbArmed");
            // Arming stays disabled until the interlock is checked.
            Assert.False(armed.Enabled);

            interlock.Checked = true;
            Assert.True(armed.Enabled);
            armed.Checked = true;
            sim.TimerTick();
            sim.Disarm();
            sim.TimerTick();
            armed.Checked = true;
            sim.TimerTick();
            interlock.Checked = false;
            sim.TimerTick();

            // Arm, Disarm, arm again, then interlock opened: each change is reported once, and
            // losing the interlock disarms.
            Assert.Equal(new[] { true, false, true, false }, ArmedChanges);
            Assert.False(armed.Enabled);
        }

        [Fact]
        public void OneTriggerPressIsSeenByOneRead()
        {
            var sim = Start();
            Find<Button>("bnTrigger").PerformClick();
            sim.TimerTick();
            // The first read after the press is true and clears the latch; neither a second read
            // nor another tick brings it back.
            Assert.True(sim.TriggerLatch);
            Assert.False(sim.TriggerLatch);
            sim.TimerTick();
            Assert.False(sim.TriggerLatch);
        }

        [Fact]
        public void OnlyTheUsersCloseHidesTheSimulator()
        {
            var sim = Start();
            var fake = Parent.OwnedForms[0];
            fake.Close();
            // A close by the user only hides the window, and ShowDialog shows it again.
            Assert.False(fake.Visible);
            sim.ShowDialog();
            Assert.True(fake.Visible);

            // Raised as the owner's close raises it on .NET; Mono raises none.
            var e = new FormClosingEventArgs(CloseReason.FormOwnerClosing, false);
            typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fake, new object[] { e });
            // A close caused by the owner is not cancelled.
            Assert.False(e.Cancel);
        }
    }
}
