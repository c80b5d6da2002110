using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// A DataGridView that paints double buffered, so it does not flicker while a run updates it.
    /// </summary>
    public class DblBuffDataGridView : DataGridView
    {
        public DblBuffDataGridView()
        {
            DoubleBuffered = true;
        }
    }
}
