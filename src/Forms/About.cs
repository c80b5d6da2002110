/*
 * Shows the program's name and replaces the version label's text with Program.VerString once the
 * designer controls exist.
 */
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            lblVersion.Text = Program.VerString();
        }
    }
}
