using System.Drawing;
using System.Windows.Forms;

namespace QuadSequencer.Forms
{
    public static class OnScreen
    {
        /// <summary>
        /// True when part of the rectangle lies on one of the screens.
        /// </summary>
        public static bool IsOnScreen(Rectangle r)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(r))
                    return true;
            }
            return false;
        }
    }
}
