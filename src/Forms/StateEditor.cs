using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    public partial class StateEditor : UserControl
    {
        public delegate void ResultChanged(StateEditor sender, QHVS.State result);

        public ResultChanged OnResultChanged;

        private readonly ComboBox[] Outputs;
        private readonly ComboBox[] IOs;

        public StateEditor()
        {
            InitializeComponent();
            Outputs = new ComboBox[] { cbOutput1, cbOutput2, cbOutput3, cbOutput4 };
            IOs = new ComboBox[] { cbIO1, cbIO2, cbIO3, cbIO4 };
            for (int i = 0; i < 4; i++)
            {
                Outputs[i].Items.AddRange(new object[] {
                    QHVS.ModeName(QHVS.Mode.Float),
                    QHVS.ModeName(QHVS.Mode.Ground),
                    QHVS.ModeName(QHVS.Mode.MeasureV)
                });
                Outputs[i].SelectedIndex = 0;
                IOs[i].Items.AddRange(QHVS.DigitalNames(Program.Settings.DigitalTTL));
                IOs[i].SelectedIndex = 0;
            }
        }

        public QHVS.State Result
        {
            get
            {
                QHVS.State state = new QHVS.State();
                for (int i = 0; i < 4; i++)
                {
                    state.Output[i] = ModeFor(Outputs[i].Text, out state.Voltage[i]);
                    state.Digital[i] = QHVS.IOFor(IOs[i].Text);
                }
                return state;
            }
        }

        /// <summary>
        /// As the grid does it: 0 is Ground, other whole numbers are pulled into
        /// ±MinVoltage..±MaxVoltage.
        /// </summary>
        private static QHVS.Mode ModeFor(string s, out int voltage)
        {
            QHVS.Mode mode = QHVS.ModeAndVoltageFor(s, out voltage);
            if (mode != QHVS.Mode.ApplyV)
                return mode;
            if (voltage == 0)
                return QHVS.Mode.Ground;
            voltage = I430.LimitVoltage(voltage);
            return mode;
        }

        /// <summary>
        /// Mono raises only SelectedIndexChanged when the text becomes an item, and nothing when
        /// that item is still selected from before a voltage was typed. Clearing the selection
        /// first makes every change raise one of the two.
        /// </summary>
        private static void SetText(ComboBox cb, QHVS.Mode mode, int voltage)
        {
            cb.SelectedIndex = -1;
            cb.Text = mode == QHVS.Mode.ApplyV ? voltage.ToString() : QHVS.ModeName(mode);
        }

        public void SelectCombo(int n)
        {
            Outputs[n].Select();
        }

        public void SelectIO(int n)
        {
            IOs[n].Select();
        }

        public void AllFloat()
        {
            foreach (ComboBox cb in Outputs)
                SetText(cb, QHVS.Mode.Float, 0);
        }

        public void LoadFrom(QHVS.State state)
        {
            for (int i = 0; i < 4; i++)
            {
                SetText(Outputs[i], state.Output[i], state.Voltage[i]);
                IOs[i].SelectedIndex = (int)state.Digital[i];
            }
        }

        private void cb_Changed(object sender, EventArgs e)
        {
            OnResultChanged?.Invoke(this, Result);
        }

        /// <summary>
        /// Shows a typed value as it will be applied: a limited voltage, Ground for 0, and Float
        /// for anything that is neither a number nor a mode name.
        /// </summary>
        private void cbOutput_Validating(object sender, CancelEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            int v;
            QHVS.Mode mode = ModeFor(cb.Text, out v);
            SetText(cb, mode, v);
        }
    }
}
