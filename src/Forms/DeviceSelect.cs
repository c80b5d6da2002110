// SKELETON: to be replaced
using System.Windows.Forms;
namespace QuadSequencer.Forms
{
    public partial class DeviceSelect : Form
    {
        public string SelectedPort;
        public bool NeedToShowDialog;
    }
}
