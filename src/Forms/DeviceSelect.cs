using System.IO.Ports;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    public partial class DeviceSelect : Form
    {
        const string SimulatedName = "Simulated ER430";

        /// <summary>
        /// False without a serial port: the simulated device is then the only choice.
        /// </summary>
        public readonly bool NeedToShowDialog;

        public DeviceSelect()
        {
            InitializeComponent();

            cbDevice.Items.AddRange(SerialPort.GetPortNames());
            NeedToShowDialog = cbDevice.Items.Count > 0;
            cbDevice.Items.Add(SimulatedName);
            cbDevice.SelectedIndex = 0;
        }

        /// <summary>
        /// null for the simulated device.
        /// </summary>
        public string SelectedPort
        {
            get { return cbDevice.Text == SimulatedName ? null : cbDevice.Text; }
        }
    }
}
