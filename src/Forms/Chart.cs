// SKELETON: to be replaced
using System.IO;
using System.Windows.Forms;
using QuadSequencer.HW;
namespace QuadSequencer.Forms
{
    public partial class Chart : Form
    {
        public void NewStatus(I430 device) { }
        public bool SetOpenLog(string filename, FileMode mode, bool header, int runN) { return false; }
        public int GetLogRunN() { return 1; }
        public FileMode GetLogFileMode() { return FileMode.Create; }
        public bool GetLogHeader() { return true; }
        public void SaveLocAndSize() { }
    }
}
