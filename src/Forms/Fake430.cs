using System;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// Front panel of the simulated ER430, which Sim430 sets and reads.
    /// </summary>
    public partial class Fake430 : Form
    {
        private readonly Label[] OutputLabels;
        private readonly NumericUpDown[] LoadBoxes;
        private readonly Label[] ReadingLabels;

        private QHVS.State State = new QHVS.State();
        private QHVS.HardwareSettings HWSettings = new QHVS.HardwareSettings();
        private bool _TriggerLatch;

        public I430.Reading[] Readings = new I430.Reading[4];

        public Fake430()
        {
            InitializeComponent();

            OutputLabels = new Label[] { lblOut1, lblOut2, lblOut3, lblOut4 };
            LoadBoxes = new NumericUpDown[] { nudLoad1, nudLoad2, nudLoad3, nudLoad4 };
            ReadingLabels = new Label[] { lblRead1, lblRead2, lblRead3, lblRead4 };
            for (int i = 0; i < 4; i++)
                Readings[i] = new I430.Reading();
            ShowState();
        }

        public bool Interlock { get { return cbInterlock.Checked; } }

        public bool Armed { get { return cbArmed.Checked; } }

        /// <summary>
        /// Reading returns the latch and clears it, so one press is seen by one read.
        /// </summary>
        public bool TriggerLatch { get { var v = _TriggerLatch; _TriggerLatch = false; return v; } }

        public void Apply(QHVS.State state)
        {
            // A copy, so later edits to the caller's state do not reach the outputs.
            State = new QHVS.State(state);
            ShowState();
        }

        public void Apply(QHVS.HardwareSettings hws)
        {
            HWSettings = hws;
            ShowState();
        }

        public void Disarm()
        {
            cbArmed.Checked = false;
        }

        public int GetV(int n)
        {
            return Readings[n].Voltage;
        }

        public double GetI(int n)
        {
            return Readings[n].Current;
        }

        /// <summary>
        /// Works out the readings from the state and the loads, and shows them with the state and
        /// the settings.
        /// </summary>
        private void ShowState()
        {
            lblSettings.Text = "Front panel lights: " + (HWSettings.FrontPanelLights ? "On" : "Off") + ", TTL pull-up: " + (HWSettings.DigitalTTL ? "On" : "Off");
            string[] digitalNames = QHVS.DigitalNames(HWSettings.DigitalTTL);

            for (int i = 0; i < 4; i++)
            {
                bool applyV = State.Output[i] == QHVS.Mode.ApplyV;
                Readings[i].Voltage = applyV ? State.Voltage[i] : 0;
                // Volts over megohms gives microamps.
                Readings[i].Current = Readings[i].Voltage / (double)LoadBoxes[i].Value;

                string output = applyV ? State.Voltage[i] + " V" : QHVS.ModeName(State.Output[i]);
                OutputLabels[i].Text = (i + 1) + ": " + output + ", " + digitalNames[(int)State.Digital[i]] + ", range " + QHVS.HardwareSettings.RangeNames[HWSettings.CurrentRangeIndex[i]];
                ReadingLabels[i].Text = Readings[i].Voltage + " V, " + Readings[i].Current.ToString("F1") + " µA";
            }
        }

        private void cbInterlock_CheckedChanged(object sender, EventArgs e)
        {
            // Armed can only be set while the interlock is closed, and opening it disarms.
            cbArmed.Enabled = cbInterlock.Checked;
            if (!cbInterlock.Checked)
                cbArmed.Checked = false;
        }

        private void bnTrigger_Click(object sender, EventArgs e)
        {
            _TriggerLatch = true;
        }

        private void nudLoad_ValueChanged(object sender, EventArgs e)
        {
            ShowState();
        }

        private void Fake430_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The user's close only hides the window, so Sim430 can show it again. Any other close,
            // such as the main window's, goes through, or the program could not exit.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
