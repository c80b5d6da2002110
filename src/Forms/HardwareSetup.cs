// SKELETON: to be replaced
using System.Windows.Forms;
using QuadSequencer.HW;
namespace QuadSequencer.Forms
{
    public partial class HardwareSetup : Form
    {
        public HardwareSetup(QHVS.HardwareSettings hws) { }
    }
}
