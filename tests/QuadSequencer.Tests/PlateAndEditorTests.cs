/*
 * Drives StateEditor, ProgramEditor and CrossPlate on their own, with no main window, and checks
 * what they give through Result, OnResultChanged, grid cell validation and ClickedNear. Validation
 * is raised by calling the protected OnValidating through reflection, as leaving the control would
 * raise it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuadSequencer.Forms;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    [Collection("App")]
    public class PlateAndEditorTests
    {
        [Fact]
        public void LoadFromShowsTheStateAndAllFloatFloatsOnlyTheOutputs()
        {
            using (var editor = new StateEditor())
            {
                var state = new QHVS.State
                {
                    Output = new[] { QHVS.Mode.ApplyV, QHVS.Mode.Ground, QHVS.Mode.MeasureV, QHVS.Mode.ApplyV },
                    Voltage = new[] { 1500, 0, 0, -250 },
                    Digital = new[] { QHVS.IO.LowClosed, QHVS.IO.HighOpen, QHVS.IO.LowClosed, QHVS.IO.HighOpen }
                };
                QHVS.State raised = null;
                // raised holds the result passed by the latest event.
                editor.OnResultChanged += (sender, result) => raised = result;

                editor.LoadFrom(state);
                Assert.True(editor.Result.SameAs(state));
                Assert.True(raised.SameAs(state));

                // Only the Output array goes to the enum's default value (new QHVS.Mode[4] holds
                // four of them); Digital stays as loaded, and the change is raised again.
                editor.AllFloat();
                Assert.Equal(new QHVS.Mode[4], editor.Result.Output);
                Assert.Equal(state.Digital, editor.Result.Digital);
                Assert.Equal(new QHVS.Mode[4], raised.Output);
            }
        }

        /// <summary>
        /// Each row types a text into output 2 and gives the text shown after validation and the
        /// mode and voltage kept: 5000 is held to 3000, -50 is moved to -100, and 0 becomes Ground.
        /// </summary>
        [Theory]
        [InlineData("5000", "3000", QHVS.Mode.ApplyV, 3000)]
        [InlineData("-50", "-100", QHVS.Mode.ApplyV, -100)]
        [InlineData("0", "Ground", QHVS.Mode.Ground, 0)]
        public void TypedVoltageIsKeptInLimits(string typed, string shown, QHVS.Mode mode, int voltage)
        {
            using (var editor = new StateEditor())
            {
                var combo = (ComboBox)editor.Controls.Find("cbOutput2", true)[0];
                combo.Text = typed;
                // Result holds the limited value as soon as the text is set, before any
                // validation.
                Assert.Equal(mode, editor.Result.Output[1]);
                Assert.Equal(voltage, editor.Result.Voltage[1]);

                typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(combo, new object[] { new CancelEventArgs() });
                Assert.Equal(shown, combo.Text);
            }
        }

        [Fact]
        public void GridOutputTakesAModeFromTheListAndRefusesOtherText()
        {
            using (var parent = new Form())
            {
                var editor = new ProgramEditor { Dock = DockStyle.Fill };
                parent.Controls.Add(editor);
                parent.Show();
                editor.SetDevice(new Sim430(parent));
                editor.AddBlankRow();
                var grid = (DataGridView)editor.Controls.Find("dgvGrid", true)[0];
                // Mono makes the grid's BindingContext on its first use, in BeginEdit here, and ends
                // that edit; made first, the edit stays open as it does after a click.
                Assert.NotNull(grid.BindingContext);
                editor.GotoOutput(1);
                grid.BeginEdit(true);
                var combo = (ComboBox)grid.EditingControl;

                foreach (string text in new[] { "Ground", "<Enter V>", "12a" })
                {
                    combo.Text = text;
                    var e = new CancelEventArgs();
                    typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { e });
                    // Of the three texts only "Ground" is accepted; "<Enter V>" and "12a" cancel
                    // the validation.
                    Assert.Equal(text != "Ground", e.Cancel);
                }
                foreach (var f in parent.OwnedForms)
                    f.Dispose();
            }
        }

        /// <summary>
        /// Makes the protected OnMouseClick callable, so a left click at a chosen point is sent
        /// without a mouse.
        /// </summary>
        class ClickPlate : CrossPlate
        {
            public void ClickAt(Point p)
            {
                OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            }
        }

        [Theory]
        [InlineData(false, 200)]
        [InlineData(true, 120)]
        public void ClickOnEachElectrodeAndMarkRaisesClickedNear(bool linear, int height)
        {
            // Both layouts are tried at the same width: the non-linear one 200 high and the linear
            // one 120 high.
            using (var plate = new ClickPlate { Linear = linear, Size = new Size(984, height) })
            {
                var clicked = new List<string>();
                plate.ClickedNear += (what, n) => clicked.Add(what + " " + n);
                // Rects is private, so it is read by reflection; each rectangle must lie inside
                // the client area and gets a click at its centre.
                var rects = (Rectangle[])typeof(CrossPlate).GetMethod("Rects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plate, null);

                foreach (Rectangle r in rects)
                {
                    Assert.True(plate.ClientRectangle.Contains(r));
                    plate.ClickAt(new Point(r.X + r.Width / 2, r.Y + r.Height / 2));
                }
                plate.ClickAt(new Point(2, height - 2));

                // Every ClickedNear raised by the clicks above, in order, as its kind and index:
                // the four outputs, then the four digital lines.
                Assert.Equal(new[] { "Output 0", "Output 1", "Output 2", "Output 3", "DigitalIO 0", "DigitalIO 1", "DigitalIO 2", "DigitalIO 3" }, clicked);
            }
        }
    }
}
