// SKELETON: to be replaced
using System.Windows.Forms;
using QuadSequencer.HW;
namespace QuadSequencer.Forms
{
    public partial class Fake430 : Form
    {
        public bool Interlock;
        public bool Armed;
        public bool TriggerLatch;
        public I430.Reading[] Readings = new I430.Reading[4];
        public void Apply(QHVS.State state) { }
        public void Apply(QHVS.HardwareSettings hws) { }
        public void Disarm() { }
        public int GetV(int n) { return 0; }
        public double GetI(int n) { return 0; }
    }
}
