// SKELETON: to be replaced
using System.Windows.Forms;
using QuadSequencer.HW;
namespace QuadSequencer.Forms
{
    public partial class StateEditor : UserControl
    {
        public delegate void ResultChanged(StateEditor sender, QHVS.State result);
        public ResultChanged OnResultChanged;
        public QHVS.State Result { get { return new QHVS.State(); } }
        public void SelectCombo(int n) { }
        public void SelectIO(int n) { }
        public void AllFloat() { }
        public void LoadFrom(QHVS.State state) { }
    }
}
