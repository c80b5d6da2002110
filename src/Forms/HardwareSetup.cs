using System;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    public partial class HardwareSetup : Form
    {
        readonly QHVS.HardwareSettings HWSettings;
        readonly ComboBox[] RangeCombos;

        /// <summary>
        /// OK writes the choices back into hws; Cancel leaves it as it was.
        /// </summary>
        public HardwareSetup(QHVS.HardwareSettings hws)
        {
            InitializeComponent();
            HWSettings = hws;
            RangeCombos = new ComboBox[] { cbRange1, cbRange2, cbRange3, cbRange4 };

            cbDigitalTTL.Checked = hws.DigitalTTL;
            cbFrontPanelLights.Checked = hws.FrontPanelLights;
            cbLinearPlate.Checked = hws.LinearPlate;
            cbFloatAndOpenAtEnd.Checked = hws.FloatAndOpenAtEnd;
            cbDisarmAtEnd.Checked = hws.DisarmAtEnd;
            for (int i = 0; i < 4; i++)
            {
                RangeCombos[i].Items.AddRange(QHVS.HardwareSettings.RangeNames);
                RangeCombos[i].SelectedIndex = hws.CurrentRangeIndex[i];
            }
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            HWSettings.DigitalTTL = cbDigitalTTL.Checked;
            HWSettings.FrontPanelLights = cbFrontPanelLights.Checked;
            HWSettings.LinearPlate = cbLinearPlate.Checked;
            HWSettings.FloatAndOpenAtEnd = cbFloatAndOpenAtEnd.Checked;
            HWSettings.DisarmAtEnd = cbDisarmAtEnd.Checked;
            for (int i = 0; i < 4; i++)
                HWSettings.CurrentRangeIndex[i] = RangeCombos[i].SelectedIndex;
        }
    }
}
