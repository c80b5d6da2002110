// SKELETON: to be replaced
using System.Windows.Forms;
using QuadSequencer.HW;
namespace QuadSequencer.Forms
{
    public partial class CrossPlate : UserControl
    {
        public enum NearWhat { Output, DigitalIO };
        public delegate void ClickedNearDel(NearWhat what, int number);
        public ClickedNearDel ClickedNear;
        public bool Linear { get; set; }
        public void NewStatus(I430 device) { }
    }
}
