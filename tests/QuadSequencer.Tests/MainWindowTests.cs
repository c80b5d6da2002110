using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class MainWindowTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static object Call(Form1 form, string method, params object[] args)
        {
            return typeof(Form1).GetMethod(method, Private).Invoke(form, args);
        }

        /// <summary>
        /// Form1 joined to an armed simulator as Form1_Shown joins it, with one step of a second
        /// loaded and running. The form is not shown, so no device dialog comes up. The run
        /// thread is made a background thread, so a run that never ends can not hold the tests.
        /// </summary>
        static Thread StartRun(Form1 form, bool waitForTrigger, out CheckBox armed)
        {
            IntPtr handle = form.Handle;
            var sim = new Sim430(form);
            Call(form, "New430", sim);
            sim.Open();
            ((CheckBox)form.OwnedForms[0].Controls.Find("cbInterlock", true)[0]).Checked = true;
            armed = (CheckBox)form.OwnedForms[0].Controls.Find("cbArmed", true)[0];
            armed.Checked = true;
            sim.TimerTick();

            var q = new QHVS();
            q.Program.Add(new QHVS.ProgramStep { Name = "A", Duration = 1, WaitForTrigger = waitForTrigger });
            ((ProgramEditor)form.Controls.Find("programEditor1", true)[0]).NewData(q);
            Call(form, "RunProgram");
            var run = (Thread)typeof(Form1).GetField("RunThread", Private).GetValue(form);
            run.IsBackground = true;
            return run;
        }

        static void Close(Form1 form, FormClosingEventArgs e, DialogResult answer)
        {
            // Answers the save prompt; disposed with the call, so it can answer no later box.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, a) =>
                {
                    foreach (Form f in Application.OpenForms)
                        if (f.Modal)
                        {
                            f.DialogResult = answer;
                            return;
                        }
                };
                timer.Start();
                Call(form, "Form1_FormClosing", form, e);
            }
        }

        [Fact]
        public void StopWhileTheRunWaitsForTheWindowEndsTheRun()
        {
            bool stopped = false;
            var ui = new Thread(() =>
            {
                using (var form = new Form1())
                {
                    Thread run = StartRun(form, false, out _);
                    // This thread handles no messages here, so the run thread waits in Invoke to
                    // start step A.
                    Thread.Sleep(300);
                    Call(form, "StopRun");
                    stopped = !run.IsAlive;
                    foreach (var f in form.OwnedForms)
                        f.Dispose();
                }
            }) { IsBackground = true };
            ui.Start();
            Assert.True(ui.Join(10000));
            Assert.True(stopped);
        }

        [Fact]
        public void CancelAtTheSavePromptKeepsTheDeviceAndClosingStopsTheRun()
        {
            using (var form = new Form1())
            {
                Thread run = StartRun(form, true, out CheckBox armed);
                ((ProgramEditor)form.Controls.Find("programEditor1", true)[0]).Dirty = true;

                var e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                Close(form, e, DialogResult.Cancel);
                Assert.True(e.Cancel);
                Assert.True(armed.Checked);
                Assert.True(run.IsAlive);

                e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                Close(form, e, DialogResult.No);
                Assert.False(e.Cancel);
                Assert.False(armed.Checked);
                Assert.False(run.IsAlive);
                foreach (var f in form.OwnedForms)
                    f.Dispose();
            }
        }
    }
}
