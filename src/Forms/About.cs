// SKELETON: to be replaced
using System.Windows.Forms;
namespace QuadSequencer.Forms
{
    public partial class About : Form
    {
    }
}
