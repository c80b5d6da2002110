/*
 * Draws four electrodes, either on a cross or in a row depending on Linear, plus four control
 * marks at the right, and reports which of these a mouse click lands in. NewStatus stores the
 * latest device and repaints. Painting and clicks both take their rectangles from Rects, computed
 * from the current client size, so they always agree. Until a device is given, only the layout is
 * drawn; after that, the armed and interlock state, each control's digital state and each output's
 * mode or set voltage with its reading are added.
 */
using System.Drawing;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    public partial class CrossPlate : UserControl
    {
        public enum NearWhat { Output, DigitalIO };

        public delegate void ClickedNearDel(NearWhat what, int number);

        /// <summary>
        /// Set by the owner; while it is null, clicks do nothing.
        /// </summary>
        public ClickedNearDel ClickedNear;

        /// <summary>
        /// True places the electrodes in a row across the top, false on a cross; both Rects and
        /// painting read it.
        /// </summary>
        public bool Linear { get; set; }

        /// <summary>
        /// The colours of the Output 1..4 headers in the grid's cross mode.
        /// </summary>
        private static readonly Brush[] Fills = { Brushes.LightBlue, Brushes.LightCoral, Brushes.LightGoldenrodYellow, Brushes.DarkGray };

        /// <summary>
        /// Cross arms for outputs 1..4: up, right, down, left.
        /// </summary>
        private static readonly int[] ArmX = { 0, 1, 0, -1 };
        /// <summary>
        /// Negative y is up because screen y grows downward.
        /// </summary>
        private static readonly int[] ArmY = { -1, 0, 1, 0 };

        /// <summary>
        /// Diameter of each electrode circle in pixels, which is also the height of the text box
        /// beside it on the cross.
        /// </summary>
        private const int ElectrodeSize = 36;

        /// <summary>
        /// Null until the first NewStatus; painting then skips all device text.
        /// </summary>
        private I430 Device;

        public CrossPlate()
        {
            InitializeComponent();
            ResizeRedraw = true;
        }

        public void NewStatus(I430 device)
        {
            Device = device;
            Invalidate();
        }

        /// <summary>
        /// Electrodes 1..4, then the control marks 1..4, in client coordinates. Painting and
        /// clicks both use these. The plate keeps 170 px clear on the left for the device's
        /// state and on the right for the controls.
        /// </summary>
        private Rectangle[] Rects()
        {
            // Indices 0..3 hold the electrodes and 4..7 the control marks.
            Rectangle[] r = new Rectangle[8];
            int w = ClientSize.Width, h = ClientSize.Height, e = ElectrodeSize;
            for (int i = 0; i < 4; i++)
            {
                Point c;
                // Row: the width between the 170 px margins is split into four cells, with each
                // electrode centred in its cell; at width 984 the centres fall at 250, 411, 572
                // and 733.
                if (Linear)
                    c = new Point(170 + (w - 340) * (2 * i + 1) / 8, e / 2 + 8);
                else
                {
                    // Keeps the outer circles 4 px inside the top and bottom edges: height 200
                    // gives 100 - 18 - 4 = 78.
                    int arm = h / 2 - e / 2 - 4;
                    c = new Point(w / 2 + arm * ArmX[i], h / 2 + arm * ArmY[i]);
                }
                r[i] = new Rectangle(c.X - e / 2, c.Y - e / 2, e, e);
                // Control marks are stacked 22 px apart, 160 px in from the right edge.
                r[i + 4] = new Rectangle(w - 160, 8 + 22 * i, 150, 18);
            }
            return r;
        }

        private static Point Centre(Rectangle r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        private void CrossPlate_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle[] r = Rects();
            using (Pen channel = new Pen(Color.Silver, 8))
            {
                // A row gets one channel from the first electrode to the last; a cross gets 1 to 3
                // vertically and 2 to 4 horizontally.
                g.DrawLine(channel, Centre(r[0]), Centre(r[Linear ? 3 : 2]));
                if (!Linear)
                    g.DrawLine(channel, Centre(r[1]), Centre(r[3]));
            }
            StringFormat centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            for (int i = 0; i < 4; i++)
            {
                g.FillEllipse(Fills[i], r[i]);
                g.DrawEllipse(Pens.Black, r[i]);
                g.DrawString((i + 1).ToString(), Font, Brushes.Black, r[i], centred);
                // Empty box outline; it is filled below when the control reads LowClosed.
                g.DrawRectangle(Pens.Black, r[i + 4].X, r[i + 4].Y + 2, 14, 14);
            }
            if (Device == null)
                return;

            g.DrawString(Device.Armed ? "Armed" : "Not armed", Font, Device.Armed ? Brushes.Red : Brushes.Black, 8, 8);
            g.DrawString(Device.Interlock ? "Interlock closed" : "Interlock open", Font, Brushes.Black, 8, 26);
            // Label names depend on the DigitalTTL setting and are indexed by each control's IO
            // value.
            string[] names = QHVS.DigitalNames(Device.HWSettings.DigitalTTL);
            QHVS.State s = Device.State;
            for (int i = 0; i < 4; i++)
            {
                if (s.Digital[i] == QHVS.IO.LowClosed)
                    g.FillRectangle(Brushes.Black, r[i + 4].X, r[i + 4].Y + 2, 14, 14);
                g.DrawString("Control " + (i + 1) + ": " + names[(int)s.Digital[i]], Font, Brushes.Black, r[i + 4].X + 20, r[i + 4].Y + 2);

                I430.Reading reading = Device.Readings[i];
                // First line: the set voltage when applying a voltage, otherwise the mode name;
                // second line: the measured voltage and the current to two decimals.
                string text = (s.Output[i] == QHVS.Mode.ApplyV ? s.Voltage[i] + " V" : QHVS.ModeName(s.Output[i]))
                    + "\n" + reading.Voltage + " V  " + reading.Current.ToString("F2") + " µA";
                // Below the electrode in a row; beside it on the cross, left of the left one.
                Rectangle box = new Rectangle(r[i].Right + 4, r[i].Y, 140, ElectrodeSize);
                StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center };
                if (Linear)
                {
                    // Row: a 140 px box centred under the electrode.
                    box = new Rectangle(Centre(r[i]).X - 70, r[i].Bottom + 2, 140, 32);
                    format.Alignment = StringAlignment.Center;
                }
                else if (i == 3)
                {
                    // The box ends 4 px before the left electrode, and right alignment keeps the
                    // text against it.
                    box.X = r[i].X - 144;
                    format.Alignment = StringAlignment.Far;
                }
                g.DrawString(text, Font, Brushes.Black, box, format);
            }
        }

        private void CrossPlate_MouseClick(object sender, MouseEventArgs e)
        {
            Rectangle[] r = Rects();
            for (int i = 0; i < 8; i++)
            {
                if (r[i].Contains(e.Location))
                {
                    // The first rectangle that contains the point wins; i % 4 gives the zero-based
                    // number within its kind, so i = 6 is DigitalIO 2, shown as Control 3.
                    ClickedNear?.Invoke(i < 4 ? NearWhat.Output : NearWhat.DigitalIO, i % 4);
                    return;
                }
            }
        }
    }
}
